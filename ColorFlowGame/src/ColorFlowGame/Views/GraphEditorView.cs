/*
 * Provides a level designer screen. It draws a background grid and canvas border lines, hosts a
 * ColorGraphView for the graph being edited, and lays out a top and a bottom row of command
 * buttons. Touches are scaled into graph coordinates and passed to the view model as TouchPosition
 * followed by a touch command, and the keyboard can zoom all nodes or nudge the selected one.
 * Start must build every control before repositionButtons and Bind run, and property change
 * notifications later keep the graph view and the grid's visibility in step with the view model.
 */
using System;
using System.Linq;

using UnityEngine;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views
{
    public class GraphEditorView : BaseView, FSingleTouchableInterface
    {
        /// <summary>
        /// Local toggle for the move mode button's label. It is flipped each time the button is
        /// released and is never read back from the view model.
        /// </summary>
        private bool mode;

        public GraphEditorView ()
        {
            // Registers the view for single touch, so the touch handlers below receive every touch
            // that lands on it.
            EnableSingleTouch();
        }

        public GraphEditorViewModel GraphEditorViewModel
        {
            get { return ViewModel as GraphEditorViewModel;}
        }

        public override void Start ()
        {
            base.Start();

            addGrid();

            mButtonsContainer = new FContainer();

            mGraphView = new ColorGraphView();
            // The graph view is started explicitly before it is bound, and its cursor is hidden in
            // the editor.
            mGraphView.Start();
            mGraphView.mCursor.isVisible = false;
            AddChild(mGraphView);

            AddPageTitle("Designer");

            // Setting the scale to zero collapses the title underline, because the canvas
            // delimiters drawn below take its place.
            mHline.scale = 0;
            AddBackButton();

            mBackButton.SignalRelease += (b)=>GraphEditorViewModel.Back.RelayExecute();
            AddChild(mBackButton);

            addCanvasDelimiters();

            var sendLevelButton = new LabelButton("SendLevel");
            sendLevelButton.y = Futile.screen.halfHeight - 85f;
            // Scaling by target size over texture size gives a fixed on-screen size whatever the
            // texture is, so a texture 60 tall gets scaleY 0.5 and ends up 30 tall.
            sendLevelButton.sprite.scaleY = 30f / sendLevelButton.sprite.textureRect.height;
            sendLevelButton.sprite.scaleX = 120f / sendLevelButton.sprite.textureRect.width;
            sendLevelButton.SignalRelease += (b)=>GraphEditorViewModel.SendLevel.RelayExecute();
            mButtonsContainer.AddChild(sendLevelButton);

            mToggleGrid = new LabelButton("TG");
            // Sharing the back button's x puts this button in the same column as the back button,
            // in the top button row.
            mToggleGrid.x = mBackButton.x;
            mToggleGrid.y = Futile.screen.halfHeight - 85f;
            mToggleGrid.scaleY = 30f / mToggleGrid.sprite.textureRect.height;
            mToggleGrid.scaleX = 50f / mToggleGrid.sprite.textureRect.width;
            mToggleGrid.label.scale = 2;
            mToggleGrid.SignalRelease += (b)=>GraphEditorViewModel.ToggleGrid.RelayExecute();
            mButtonsContainer.AddChild(mToggleGrid);
            mSaveButton = new LabelButton("S");
            mSaveButton.scaleY = 30f / mSaveButton.sprite.textureRect.height;
            mSaveButton.scaleX = 50f / mSaveButton.sprite.textureRect.width;
            mSaveButton.label.scale = 2;
            mSaveButton.SignalRelease += (b)=>GraphEditorViewModel.Save.RelayExecute();
            mButtonsContainer.AddChild(mSaveButton);
            mDeleteButton = new LabelButton("D");
            mDeleteButton.scaleY = 30f / mDeleteButton.sprite.textureRect.height;
            mDeleteButton.scaleX = 50f / mDeleteButton.sprite.textureRect.width;
            mDeleteButton.label.scale = 2;
            mDeleteButton.SignalRelease += (b)=>GraphEditorViewModel.Delete.RelayExecute();
            mButtonsContainer.AddChild(mDeleteButton);

            mSnapToGridButton = new LabelButton(string.Empty);
            mSnapToGridButton.scaleY = 30f / mSnapToGridButton.sprite.textureRect.height;
            mSnapToGridButton.scaleX = 40f / mSnapToGridButton.sprite.textureRect.width;
            mSnapToGridButton.label.scale = 2;
            // Flips the snap flag on the editor view model, then shows "#" on the label while
            // snapping is on and an empty label while it is off.
            mSnapToGridButton.SignalRelease += (b)=>{GraphEditorViewModel.GraphEditViewModel.SnapToGrid = !GraphEditorViewModel.GraphEditViewModel.SnapToGrid
                ; mSnapToGridButton.label.text = !GraphEditorViewModel.GraphEditViewModel.SnapToGrid ? string.Empty : "#";};
            mButtonsContainer.AddChild(mSnapToGridButton);

            mTitleLabel = new Label(Theme.Instance.NixieOneFont, string.Empty);
            mTitleLabel.scale = 1.3f;
            mTitleLabel.y = Futile.screen.halfHeight - 20f;
            mButtonsContainer.AddChild(mTitleLabel);

            mRefreshButton = new FButton("refresh");
            mRefreshButton.hitRect = new Rect(-20f, -20f, 40f, 40f);
            mRefreshButton.SignalRelease += (b)=>GraphEditorViewModel.RefreshEditor.RelayExecute();
            mButtonsContainer.AddChild(mRefreshButton);
            mMoveModeButton = new LabelButton("*");
            mMoveModeButton.scaleY = 30f / mMoveModeButton.sprite.textureRect.height;
            mMoveModeButton.scaleX = 40f / mMoveModeButton.sprite.textureRect.width;
            mMoveModeButton.label.scale = 2;
            mMoveModeButton.SignalRelease += MoveModeButtonSignalRelease;
            mButtonsContainer.AddChild(mMoveModeButton);
            mCurrentColorButton = new LabelButton("C");
            mCurrentColorButton.scaleY = 30f / mCurrentColorButton.sprite.textureRect.height;
            mCurrentColorButton.scaleX = 40f / mCurrentColorButton.sprite.textureRect.width;
            mCurrentColorButton.label.scale = 2;
            mCurrentColorButton.SignalRelease += (b)=>GraphEditorViewModel.ToggleStartColor.RelayExecute();
            mButtonsContainer.AddChild(mCurrentColorButton);
            mGoalColorButton = new LabelButton("G");
            mGoalColorButton.scaleY = 30f / mGoalColorButton.sprite.textureRect.height;
            mGoalColorButton.scaleX = 40f / mGoalColorButton.sprite.textureRect.width;
            mGoalColorButton.label.scale = 2;
            mGoalColorButton.SignalRelease += (b)=>GraphEditorViewModel.ToggleGoalColor.RelayExecute();
            mButtonsContainer.AddChild(mGoalColorButton);
            mPlayButton = new FButton("next");
            mPlayButton.hitRect = new Rect(-20f, -20f, 40f, 40f);
            mPlayButton.SignalRelease += (b)=>GraphEditorViewModel.Play.RelayExecute();
            mButtonsContainer.AddChild(mPlayButton);
            AddChild(mButtonsContainer);


            // Positions depend on screen size, so they are set here once every button exists and
            // again on every resize.
            repositionButtons();
        
            // Bind runs last because it needs mGraphView to exist before it can hand the graph
            // view its view model.
            Bind();
        }

        private void MoveModeButtonSignalRelease(FButton button)
        {
            GraphEditorViewModel.MoveMode.RelayExecute();
            // The label follows this local flag rather than the view model, so the two stay in
            // step only while every change of mode goes through this button.
            mode = !mode;

            mMoveModeButton.label.text = !mode? "*" : "M";
        }

        public override void HandleResize (bool wasResizedDueToOrientationChange)
        {
            repositionButtons();
        }

        /// <summary>
        /// Each branch checks IsActive on its own, and GetKeyDown fires once per key press, not on
        /// every frame the key is held.
        /// </summary>
        public override void HandleUpdate ()
        {
            if (IsActive && Input.GetKeyDown(KeyCode.Escape))
                GraphEditorViewModel.Back.RelayExecute();
            if (IsActive && Input.GetKeyDown(KeyCode.Minus))
                GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.ForEach(n=>n.Position *= 0.98f);
            if (IsActive && Input.GetKeyDown(KeyCode.Alpha0))
                GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.ForEach(n=>n.Position /= 0.98f);
            if (IsActive && Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Only the first selected node is moved, by half a unit per key press.
                var node = GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.FirstOrDefault(n=>n.IsSelected);
                if (node != null)
                    node.Position = new Vector2(node.Position.x, node.Position.y + 0.5f);
            }
            if (IsActive && Input.GetKeyDown(KeyCode.DownArrow))
            {
                var node = GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.FirstOrDefault(n=>n.IsSelected);
                if (node != null)
                    node.Position = new Vector2(node.Position.x, node.Position.y - 0.5f);
            }
            if (IsActive && Input.GetKeyDown(KeyCode.LeftArrow))
            {
                var node = GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.FirstOrDefault(n=>n.IsSelected);
                if (node != null)
                    node.Position = new Vector2(node.Position.x - 0.5f, node.Position.y);
            }
            if (IsActive && Input.GetKeyDown(KeyCode.RightArrow))
            {
                var node = GraphEditorViewModel.GraphEditViewModel.FlowGraph.Nodes.FirstOrDefault(n=>n.IsSelected);
                if (node != null)
                    node.Position = new Vector2(node.Position.x + 0.5f, node.Position.y);
            }
        }

        /// <summary>
        /// Returning true claims the touch, so its later move, end and cancel events come to this
        /// view.
        /// </summary>
        public bool HandleSingleTouchBegan (FTouch touch)
        {
            Debug.Log("Touch Started");
            // Dividing by the graph view's scale turns screen coordinates into graph coordinates:
            // with a scale of 2, a touch at (100, 40) becomes (50, 20).
            GraphEditorViewModel.TouchPosition = touch.position / mGraphView.scale;
            GraphEditorViewModel.TouchStarted.RelayExecute();
            return true;
        }

        public void HandleSingleTouchMoved (FTouch touch)
        {
            GraphEditorViewModel.TouchPosition = touch.position / mGraphView.scale;
            GraphEditorViewModel.TouchMoved.RelayExecute();
        }

        public void HandleSingleTouchEnded (FTouch touch)
        {
            GraphEditorViewModel.TouchPosition = touch.position / mGraphView.scale;
            GraphEditorViewModel.TouchEnded.RelayExecute();
        }
        public void HandleSingleTouchCanceled (FTouch touch)
        {
            // A cancelled touch is reported as an ended touch, so the view model always receives
            // an end for each touch it started.
            GraphEditorViewModel.TouchPosition = touch.position / mGraphView.scale;
            GraphEditorViewModel.TouchEnded.RelayExecute();
        }
        protected override void  Bind()
        {
            base.Bind();
            // The null checks let Bind be called before Start has created mGraphView, or before a
            // view model is set, without failing.
            if (mGraphView != null && ViewModel != null)
                mGraphView.ViewModel = GraphEditorViewModel.GraphEditViewModel;
        }

        protected override void ViewModelPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChanged (sender, e);

            // When the view model swaps in a new editor view model, the graph view is pointed at
            // the new one.
            if (e.PropertyName == "GraphEditViewModel")
                mGraphView.ViewModel = GraphEditorViewModel.GraphEditViewModel;
            if (e.PropertyName == "GridVisible")
                mGrid.isVisible = GraphEditorViewModel.GridVisible;
        }

        private void repositionButtons()
        {
            float row = Futile.screen.halfHeight - 85f;
            // The delete button is pinned 5 units from the right edge and the save button sits to
            // its left. Both spacings use the snap button's sprite width.
            mDeleteButton.x =  Futile.screen.halfWidth - mDeleteButton.scale * mSnapToGridButton.sprite.width / 2f - 5f;
            mDeleteButton.y = row;
            mSaveButton.x =  mDeleteButton.x - mSaveButton.scale * mSnapToGridButton.sprite.width - 5f;
            mSaveButton.y = row;

            float distance = 45;
            // The bottom row sits with the play button's lower edge 10 units above the bottom of
            // the screen.
            float bottomRow = -Futile.screen.halfHeight + mPlayButton.scale * mPlayButton.sprite.height / 2f + 10f;

            // The six bottom buttons are spaced 45 apart and centred on x = 0, at -112.5, -67.5,
            // -22.5, 22.5, 67.5 and 112.5.
            mRefreshButton.x = -2.5f * distance;
            mRefreshButton.y = bottomRow;
            mCurrentColorButton.x = -1.5f * distance;
            mCurrentColorButton.y = bottomRow;
            mGoalColorButton.x = -distance/2f;
            mGoalColorButton.y = bottomRow;
            mSnapToGridButton.x = distance/2f;
            mSnapToGridButton.y = bottomRow;
            mMoveModeButton.x = 1.5f * distance;
            mMoveModeButton.y = bottomRow;
            mPlayButton.x = 2.5f * distance;
            mPlayButton.y = bottomRow;
        }

        private void addGrid()
        {
            var grid = new FDrawingSprite("my-white");
            grid.Clear();
            grid.SetLineColor(FlowColors.GetRGBColor(255, 200, 200));

            // The grid fills the band between the lower canvas delimiter at the top and the bottom
            // delimiter at -halfHeight + 50.
            float top = Futile.screen.halfHeight - 103f;
            float bottom = -Futile.screen.halfHeight + 50f;
            float step = 20f;

            // A line is thick when its count is a multiple of 5. With a 20 unit step that makes
            // every 100 units a heavy line.
            Action<int> setThickness = count => grid.SetLineThickness(count % 5 == 0 ? 2f : 0.8f);

            // Horizontal lines are drawn from y = -25 outward in both directions, so the line at
            // -25 is drawn twice. With halfHeight 240 the upward loop draws nine lines, from -25
            // to 135, and the lines at -25 and 75 are thick.
            float lineY = -25f;
            int lineCount = 0;
            while (lineY < top)
            {
                setThickness(lineCount);
                grid.MoveTo(-Futile.screen.halfWidth, lineY);
                grid.LineTo(Futile.screen.halfWidth, lineY);
                lineY += step;
                lineCount++;
            }

            lineY = -25f;
            lineCount = 0;
            while (lineY > bottom)
            {
                setThickness(lineCount);
                grid.MoveTo(-Futile.screen.halfWidth, lineY);
                grid.LineTo(Futile.screen.halfWidth, lineY);
                lineY -= step;
                lineCount++;
            }

            float lineX = 0f;
            // The counter is not reset before the rightward loop, so which right-hand vertical
            // lines are thick depends on how many lines the downward loop drew.
            lineCount++;
            while (lineX < Futile.screen.halfWidth)
            {
                setThickness(lineCount);
                grid.MoveTo(lineX, top);
                grid.LineTo(lineX, bottom);
                lineX += step;
                lineCount++;
            }

            lineX = 0f;
            // The leftward loop restarts its count at 0, so the line at x = 0 (drawn by both
            // loops) is thick, as is every fifth line to the left of it.
            lineCount = 0;
            while (lineX > -Futile.screen.halfWidth)
            {
                setThickness(lineCount);
                grid.MoveTo(lineX, top);
                grid.LineTo(lineX, bottom);
                lineX -= step;
                lineCount++;
            }

            AddChild(grid);
            // The grid is kept so ViewModelPropertyChanged can show or hide it when GridVisible
            // changes.
            mGrid = grid;
        }

        private void addCanvasDelimiters()
        {
            var hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            // The first two lines frame the top button row, at halfHeight - 68 and halfHeight -
            // 102. The third line, at -halfHeight + 50, matches the grid's bottom edge.
            hline.y = Futile.screen.halfHeight - 70 + 2;
            AddChild(hline);

            hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            hline.y = Futile.screen.halfHeight - 100 - 2;
            AddChild(hline);

            hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            hline.y = - Futile.screen.halfHeight + 50;
            AddChild(hline);
        }

        private LabelButton mCurrentColorButton, mGoalColorButton;
        private LabelButton mSnapToGridButton, mSaveButton, mDeleteButton, mToggleGrid;
        /// <summary>
        /// mMoveModeButton is declared as FButton but holds a LabelButton, which is why its handler
        /// can set the label text.
        /// </summary>
        private FButton mMoveModeButton, mPlayButton, mRefreshButton;
        private FContainer mButtonsContainer;
        private FDrawingSprite mGrid;
        private ColorGraphView mGraphView;
    }
}
