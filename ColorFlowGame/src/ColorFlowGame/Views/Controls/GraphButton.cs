/*
 * Makes a toggle switch out of a tiny two-node flow graph. An off node holds the colour and an on
 * node wants it as its goal, so dragging colour from off to on switches the button on. A
 * ColorGraphView with its own view model handles touches. After each touch ends, HandleUpdate
 * compares the on node with its goal and flips Activated. Releasing the button, or calling
 * SimulateClick, plays the on or off move sequence as an AnimatedHint. The graph view ignores
 * input scaling while that hint runs. Every change of Activated swaps the visible label, recolours
 * the graph and raises SignalActivatedChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model;
using ColorFlowGame.Views;
using ColorFlowGame.Views.Command;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Behaviour;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Views.Controls
{
	public class GraphButton : FScrollButton
	{
		private ColorGraphView mGraphView;
		private List<ActiveFlow> mActivateMoveSequence;
		private List<ActiveFlow> mDeactivateMoveSequence;
		private FlowNode mOffNode;
		/// <summary>
		/// Set in addGraph; its current colour matching its goal colour is what makes the button
		/// count as on.
		/// </summary>
		public FlowNode mOnNode;
		
		private Label mOffLabel;
		private Label mOnLabel;
		
		private bool mActivated = false;
		
		private AnimatedHint mActivateAnimation;
		
		public event FButton.ButtonSignalDelegate SignalActivatedChanged;
		
		public GraphButton(string text, ColorCode color) : this (text, color, 140f, 40f) {
		}
		
		public GraphButton(string text, ColorCode color, float graphWidth, float graphHeight) : base("btn", "btn", "btn") {			
			
			sprite.isVisible = false;
			addGraph(graphWidth, graphHeight, color);			
						
			AddLabel(Theme.Instance.RootkitFont, text, Theme.Instance.TextColor);
						
			mOffLabel = new Label(Theme.Instance.RootkitFont, string.Empty);
			mOffLabel.color = Color.white;
			mOffLabel.x = mOffNode.Position.x;
			mOffLabel.y = mOffNode.Position.y;
			AddChild(mOffLabel);			
			
			mOnLabel = new Label(Theme.Instance.RootkitFont, string.Empty);
			mOnLabel.color = Color.white;
			mOnLabel.x = mOnNode.Position.x;
			mOnLabel.y = mOnNode.Position.y;
			AddChild(mOnLabel);			
			
			// The hit area is widened by one node size so that both end nodes fit; with 140 by 40
			// it spans x -90 to 90 and y -20 to 20.
			hitRect = new Rect(-(graphWidth+graphHeight)/2, -graphHeight/2, graphWidth+graphHeight, graphHeight);
			
			SignalRelease += this.GraphButton_SignalRelease;
		}

		public bool Activated { 
			get 
			{ 				
				return mActivated; 
			} 
			
			set 
			{
				// The check makes setting the same value a no-op, so the event only fires on real
				// changes.
				if (mActivated != value)
				{
					mActivated = value;
					Debug.Log("Button Status: " + mActivated);
					RaiseSignalActivatedChanged();
					
					mOffLabel.isVisible = !mActivated;
					mOnLabel.isVisible = mActivated;
					
					// When on, the single edge and the on node take the off node's colour, which
					// draws the graph as filled; when off, both are cleared to null.
					mOffNode.Edges.FirstOrDefault().Color.CurrentColor = (mActivated?mOffNode.Color.CurrentColor:null);
					mOnNode.Color.CurrentColor = (mActivated?mOffNode.Color.CurrentColor:null);
				}
			}
		}
		
		public string OffLabel
		{
			get 
			{
				return mOffLabel.text;
			}
			
			set 
			{
				mOffLabel.text = value;
				mOffLabel.isVisible = !mActivated;
			}
		}
		
		public string OnLabel
		{
			get 
			{
				return mOnLabel.text;
			}
			
			set 
			{
				mOnLabel.text = value;
				mOnLabel.isVisible = mActivated;
			}
		}

		public void SimulateClick()
		{
			GraphButton_SignalRelease(this);
		}

		protected override void HandleUpdate()
		{
			base.HandleUpdate();
			
			// Only a finished touch is checked, so a drag in progress does not toggle the button;
			// the state flips when the on node's colour and goal disagree with Activated.
			if (mGraphView.TouchEnded)
        	{
        		if ((!Activated && mOnNode.Color.CurrentColor == mOnNode.Color.GoalColor) || 
	        		(Activated && mOnNode.Color.CurrentColor != mOnNode.Color.GoalColor))
	        	{
	        		Activated = !Activated;
	        	}
        	}
        	
        	// Input scaling stays disabled until the last hint finishes.
        	if (mActivateAnimation != null && mActivateAnimation.AnimationComplete)
			{
	        	mGraphView.DontScaleInput = false;
			}
		}
		
		private void GraphButton_SignalRelease (FButton button)
		{
			Debug.Log("Button Released");
			
			// Releases during a running hint are ignored, so a second tap cannot start an
			// overlapping animation.
			if (mActivateAnimation != null && !mActivateAnimation.AnimationComplete) {
				return;
			}
			
			if (mActivateAnimation != null )
			{
				mActivateAnimation.End();
				mActivateAnimation.RemoveFromContainer();				
			}
			
			mGraphView.DontScaleInput = true;			
			// When already on, the reverse sequence is played, which moves colour from the on node
			// back to the off node.
			mActivateAnimation = new AnimatedHint(mGraphView, (Activated?mDeactivateMoveSequence:mActivateMoveSequence), 0.15f);
			mActivateAnimation.DontPauseBetweenMoves = true;
        	mActivateAnimation.Start();
        	AddChild(mActivateAnimation);
		}
		
		private void RaiseSignalActivatedChanged()
		{
			// copy to a temporary variable to be thread-safe.
		    FButton.ButtonSignalDelegate signalHandler = SignalActivatedChanged;
		    if(signalHandler != null)
		        signalHandler(this);
		}
		
		private void addGraph(float width, float height, ColorCode color)
		{
			FlowGraph graph = new FlowGraph();
			
			// Off node: current colour set, no goal. On node: no current colour, goal set to that
			// colour.
			mOffNode = new FlowNode("1", new Vector2(-width/2, 0), new FlowColorState(color, null));
			mOnNode = new FlowNode("2", new Vector2(width/2, 0), new FlowColorState(null, color));
			
			graph.Nodes.Add(mOffNode);
			graph.Nodes.Add(mOnNode);			
			ColorGraphGenerator.CreateEdge(graph, mOffNode, mOnNode, new FlowColorState());
			
			mActivateMoveSequence = new List<ActiveFlow>(new [] {
				new ActiveFlow(graph)
				{
					Nodes = new List<FlowNode>() {mOffNode, mOnNode}
				}
			});
			
			mDeactivateMoveSequence = new List<ActiveFlow>(new [] {
				new ActiveFlow(graph)
				{
					Nodes = new List<FlowNode>() {mOnNode, mOffNode}
				}
			});
			
			mGraphView = new ColorGraphView();
			mGraphView.NodeSize = height;
			// Nodes are as large as the graph height and the edge half that, so with height 40 the
			// nodes are 40 and the edge 20.
			mGraphView.EdgeSize = height / 2;
			mGraphView.ClearAnimationDuration = 0.19f;
			mGraphView.StopLineAtNode = true;						
					
			mGraphView.Start();
			
			mGraphView.mCursor.isVisible = false;
			
			GraphButtonViewModel viewModel = new GraphButtonViewModel(graph, new ToggleButtonBehaviour(graph, mOffNode, mOnNode), this);
			// Edge drags are replaced with a command that does nothing but always allows
			// execution.
			viewModel.EdgeTouchMoved = new RelayCommand<FlowEdge>(e => {}, e => true);
			
			mGraphView.ViewModel = viewModel;					
			
			AddChild(mGraphView);
		}
	}
}
