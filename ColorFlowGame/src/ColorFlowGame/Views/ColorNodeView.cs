/*
 * Draws one graph node on two layers supplied by the caller: a background sprite on the empty
 * layer, and the current-colour state, goal state and two colour-blind symbol views on the state
 * layer. The constructor only stores the layers, and Start builds the sprites.
 * ViewModelPropertyChanged reacts to selection and position changes on the FlowNode.
 * NodeColorPropertyChanged reacts to current and goal colour changes on Node.Color, which Bind
 * subscribes to. Touches are tested in IsTouched and then handed to caller-supplied commands with
 * the node as argument. The children live on the external layers, so they are detached by hand
 * when the view leaves its container.
 */
using System.ComponentModel;
using UnityEngine;
using SmartLocalization;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views
{
	public class ColorNodeView : BaseViewElement, ITouchebleElement
	{
        # region Static properties
        /// <summary>
        /// Extra slack, in units, added to NodeSize when testing a touch. With the default size, a
        /// touch up to 34 units from the centre counts as a hit.
        /// </summary>
        public static readonly float cNodeSnap = 1f;
        /// <summary>
        /// Default NodeSize. The edge views use half of it as the node-circle radius when working
        /// out where an edge meets a node, and repositionNode uses it to place the goal symbol.
        /// </summary>
        public static readonly float cNodeSize = 33f;
        #endregion

        #region instance properties
        /// <summary>
        /// The view model cast to FlowNode. It is null when no view model is set or the view model
        /// is another type, which is why Bind, UnBind and bindInternal check it.
        /// </summary>
        public FlowNode Node { get{ return this.ViewModel as FlowNode; } }
        /// <summary>
        /// Optional. When it is null or the game is not paused, selection and colour changes
        /// animate; when paused, they are applied at once. IsTouched also needs it for the tutorial
        /// suggestion.
        /// </summary>
        public GameStatus GameStatus { get; set; }
        /// <summary>
        /// Width in units that the node sprite is scaled to. It is read once in Start, so changing
        /// it later doesn't resize an existing view.
        /// </summary>
        public float NodeSize { get; set; }
        /// <summary>
        /// Copied to NodeCurrentState in Start, so it must be set before Start to take effect.
        /// </summary>
        public float ClearAnimationDuration { get; set; }
        #endregion

        #region create/start/stop
		/// <summary>
		/// Only stores the layers. The sprite fields stay null and mInitialized stays false until
		/// Start runs.
		/// </summary>
		public ColorNodeView(FContainer nodeEmptyLayer, FContainer nodeStateLayer) {

            this.ClearAnimationDuration = 0.7f;
            this.NodeSize = cNodeSize;
            mNodeEmptyLayer = nodeEmptyLayer;
            mNodeStateLayer = nodeStateLayer;
		}

        /// <summary>
        /// Set at the end of Start. Bind checks it so that a view model attached before Start
        /// doesn't touch sprites that aren't built yet.
        /// </summary>
        private bool mInitialized;

        /// <summary>
        /// Factor that maps the background texture's width to NodeSize. For example, a 66-unit-wide
        /// texture with NodeSize 33 gives 0.5.
        /// </summary>
        private float mNodeScale;
        private FContainer mNodeEmptyLayer;
        private FContainer mNodeStateLayer;

        private FSprite mNodeEmptyState;
        private NodeCurrentState mNodeCurrentState;
        private NodeGoalState mNodeGoalState;
        
        private ColorSymbolView mCurrentColorSimbols;
        private ColorSymbolView mGoalColorSimbols;
        
        public override void Start() {
            base.Start();

            mNodeEmptyState = new FSprite("nod-shadow-plin");
            mNodeEmptyState.color = Theme.Instance.GraphBackgroundColor;
            mNodeScale = NodeSize / mNodeEmptyState.textureRect.width;
            mNodeEmptyState.scale = mNodeScale;
            
            // Both state containers get the same scale as the background, so their sprites match
            // its size.
            mNodeCurrentState = new NodeCurrentState(mNodeScale);
            mNodeCurrentState.ClearAnimationDuration = this.ClearAnimationDuration;
            mNodeGoalState = new NodeGoalState(mNodeScale, Node);

            mNodeEmptyLayer.AddChild(mNodeEmptyState);
            mNodeStateLayer.AddChild(mNodeCurrentState);
            mNodeStateLayer.AddChild(mNodeGoalState);

            // The symbol views are always created and kept up to date, but they are added to the
            // layer only in colour-blind mode, so with the mode off they are not drawn.
            mCurrentColorSimbols = new ColorSymbolView();
            mGoalColorSimbols = new ColorSymbolView();

            if(GameSettings.ColorBlindModeOn) {
                mNodeStateLayer.AddChild(mCurrentColorSimbols);
                mNodeStateLayer.AddChild(mGoalColorSimbols);
            }

            // Applies a view model that may already be set, since Bind skips this step until
            // mInitialized is true.
            this.bindInternal();

            mInitialized = true;
        }
        #endregion

        #region BaseViewElement event handling
        /// <summary>
        /// Detaches the colour handler added in Bind, so a previous FlowNode stops driving this
        /// view once the view model changes.
        /// </summary>
        protected override void UnBind()
        {
            base.UnBind();

            if(Node != null) {
                Node.Color.PropertyChanged -= NodeColorPropertyChanged;
            }
        }

        protected override void Bind()
        {
            base.Bind();

            // Clears the symbols first so that a view left without a node shows none. This is
            // skipped before Start because the symbol views don't exist yet.
            if(mInitialized) {
                mCurrentColorSimbols.SetColorCode(null);
                mGoalColorSimbols.SetColorCode(null);
            }

            if(Node != null) {
                if(mInitialized) {
                    this.bindInternal();
                }

                // The handler goes on the node's Color object, not the node itself, so colour
                // changes arrive through NodeColorPropertyChanged rather than
                // ViewModelPropertyChanged.
                Node.Color.PropertyChanged += NodeColorPropertyChanged;
            }
        }

        protected override void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsSelected") {
                // Selected nodes grow by 15%. The background's scale already includes mNodeScale,
                // so the factor is multiplied into it, while the state containers are scaled
                // around 1. For example, with mNodeScale 0.5 a selected node sets the background
                // to 0.575 and the containers to 1.15.
                float selectionScale = Node.IsSelected ? 1.15f : 1f;
                float emptyStateScale = mNodeScale * selectionScale;

                // Animates over 0.2 s unless the game is paused; the paused branch sets the same
                // end values instantly.
                if(this.GameStatus == null || !this.GameStatus.IsPaused) {
                    Go.to(mNodeEmptyState, 0.2f, new GoTweenConfig().floatProp("scale", emptyStateScale).setEaseType(GoEaseType.BounceOut));
                    Go.to(mNodeCurrentState, 0.2f, new GoTweenConfig().floatProp("scale", selectionScale).setEaseType(GoEaseType.BounceOut));
                    Go.to(mNodeGoalState, 0.2f, new GoTweenConfig().floatProp("scale", selectionScale).setEaseType(GoEaseType.BounceOut));
                }
                else {
                    mNodeEmptyState.scale = emptyStateScale;
                    mNodeCurrentState.scale = selectionScale;
                    mNodeGoalState.scale = selectionScale;
                }
            }

            if(e.PropertyName == "Position") {
                this.repositionNode();
            }
        }

        protected void NodeColorPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A current-colour change animates unless the game is paused, and then rechecks
            // whether the goal is now met.
            if(e.PropertyName == "CurrentColor") {
                mCurrentColorSimbols.SetColorCode(Node.Color.CurrentColor);
                mNodeCurrentState.SetColor(Node.Color.CurrentColor, (this.GameStatus == null || !this.GameStatus.IsPaused));

                this.checkGoalStateActive((this.GameStatus == null || !this.GameStatus.IsPaused));

                // A node that loses its current colour is deselected.
                if(Node.Color.CurrentColor == null) {
                    Node.IsSelected = false;
                }
            }

            if(e.PropertyName == "GoalColor") {
                mGoalColorSimbols.SetColorCode(Node.Color.GoalColor);
                mNodeGoalState.SetColor(Node.Color.GoalColor);

                // Goal-colour changes never animate the goal state.
                this.checkGoalStateActive(false);
            }
        }
        #endregion

        /// <summary>
        /// These sprites were added to the external layers, not to this element, so they have to be
        /// removed explicitly. This relies on Start having created them.
        /// </summary>
        public override void HandleRemovedFromContainer()
        {
            base.HandleRemovedFromContainer();

            mNodeEmptyState.RemoveFromContainer();
            mNodeCurrentState.RemoveFromContainer();
            mNodeGoalState.RemoveFromContainer();
            mCurrentColorSimbols.RemoveFromContainer();
            mGoalColorSimbols.RemoveFromContainer();
        }

        #region Animation
        /// <summary>
        /// Only the current-colour container has animations to stop.
        /// </summary>
        public void StopAnimations() {
            mNodeCurrentState.StopAnimations();
        }
        #endregion

        #region Touches
        public ICommand TouchStarted { get; set; }
        public ICommand TouchMoved { get; set; }
        public ICommand TouchEnded { get; set; }

        /// <summary>
        /// For Moved, a selected node within range counts as hit even if TouchMoved would refuse
        /// it; otherwise a refusing TouchMoved blocks the hit. For Started, a refusing TouchStarted
        /// always blocks the hit. Whatever gets through falls to the plain distance test at the
        /// end.
        /// </summary>
        public bool IsTouched(FTouch touch, TouchMode touchMode) {
            if(touchMode == TouchMode.Moved) {
                if(Node.IsSelected) {
                    if(testIsTouched((Node.Position - touch.position).magnitude)) {
                        return true;
                    }
                }

                if(TouchMoved != null && !TouchMoved.CanExecute(this.Node))
                    return false;
            }
            else if(touchMode == TouchMode.Started) {
                if(TouchStarted != null && !TouchStarted.CanExecute(this.Node)) {
                    // When the start is refused on an uncoloured node that has a goal, in levels
                    // 2, 3, 4, 6 or 8 of the pack with Id 1, a touch on the node asks the
                    // suggestions manager for a hint. It asks for NoDragObjective if that can
                    // still be shown, and otherwise for NoNoNoDragObjective.
                    if(GameStatus != null && Node.Color.CurrentColor == null &&
                       Node.Color.GoalColor != null && 1 < GameStatus.Level &&
                       GameStatus.Level < 10 && GameStatus.Pack.Id == 1 && GameStatus.Level != 9 && GameStatus.Level != 5 && GameStatus.Level != 7)
                    {
                        bool touched = testIsTouched((Node.Position - touch.position).magnitude);

                        if(touched)
                        {
                            if(this.GameStatus.SuggestionsManager.CanShowSuggestion(SuggestionType.NoDragObjective))
                            {
                                this.GameStatus.SuggestionsManager.SuggestionRequired(SuggestionType.NoDragObjective, Node);
                            }
                            else
                            {
                                this.GameStatus.SuggestionsManager.SuggestionRequired(SuggestionType.NoNoNoDragObjective, Node);
                            }
                        }
                    }

                    return false;
                }
            }

            float distance = (Node.Position - touch.position).magnitude;
            return testIsTouched(distance);
        }

        private bool testIsTouched(float distance) {
            // The centre distance is compared against the full NodeSize plus cNodeSnap.
            return distance <= (NodeSize + cNodeSnap);
        }

        /// <summary>
        /// The raw centre distance, without the NodeSize limit that IsTouched applies.
        /// </summary>
        public float GetTouchDistance(FTouch touch) {
            return (Node.Position - touch.position).magnitude;
        }

        /// <summary>
        /// The commands are not null-checked here, so each must be set before touches are
        /// delivered.
        /// </summary>
        public void OnTouchStarted(FTouch touch) {
            TouchStarted.RelayExecute(this.Node);
        }

        public void OnTouchMoved(FTouch touch) {
            TouchMoved.RelayExecute(this.Node);
        }

        public void OnTouchEnded(FTouch touch) {
            TouchEnded.RelayExecute(this.Node);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Pushes the whole node state to the sprites without animation. When no node is bound it
        /// returns early and leaves the sprites as they were.
        /// </summary>
        private void bindInternal()
        {
            if(this.Node == null)
                return;

            mCurrentColorSimbols.SetColorCode(Node.Color.CurrentColor);
            mGoalColorSimbols.SetColorCode(Node.Color.GoalColor);

            this.repositionNode();

            mNodeCurrentState.SetColor(Node.Color.CurrentColor, false);
            mNodeGoalState.SetColor(Node.Color.GoalColor);

            this.checkGoalStateActive(false);

        }

        /// <summary>
        /// Every part shares the node centre except the goal symbol, which is placed cNodeSize - 6
        /// = 27 units higher on y.
        /// </summary>
        private void repositionNode()
        {
            mNodeEmptyState.x = Node.Position.x;
            mNodeEmptyState.y = Node.Position.y;

            mNodeCurrentState.x = Node.Position.x;
            mNodeCurrentState.y = Node.Position.y;

            mNodeGoalState.x = Node.Position.x;
            mNodeGoalState.y = Node.Position.y;

            mCurrentColorSimbols.x = Node.Position.x;
            mCurrentColorSimbols.y = Node.Position.y;

            mGoalColorSimbols.x = Node.Position.x;
            mGoalColorSimbols.y = Node.Position.y + cNodeSize - 6f;
        }

        /// <summary>
        /// The goal state is shown only when the current colour matches a non-null goal, and the
        /// background and current state beneath it are then hidden; a mismatch reverses this. A
        /// node without a goal keeps its background and current state visible and leaves the goal
        /// state untouched.
        /// </summary>
        private void checkGoalStateActive(bool animate)
        {
            mNodeEmptyState.isVisible = true;
            mNodeCurrentState.isVisible = true;

            if(Node.Color.GoalColor != null) {
                if(Node.Color.GoalColor == Node.Color.CurrentColor) {
                    mNodeGoalState.Activate(animate);
                    mNodeEmptyState.isVisible = false;
                    mNodeCurrentState.isVisible = false;
                }
                else {
                    mNodeEmptyState.isVisible = true;
                    mNodeCurrentState.isVisible = true;

                    mNodeGoalState.Deactivate(animate);
                }
            }
        }
        #endregion
    }
}
