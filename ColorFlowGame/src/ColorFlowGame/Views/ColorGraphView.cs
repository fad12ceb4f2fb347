using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.ViewModels;
using UnityEngine;


namespace ColorFlowGame.Views
{
	/// <summary>
	/// Turns single touches on the board into commands on the node and edge views, and keeps the
	/// drag cursor and hints drawn on top of the board.
	/// </summary>
	public class ColorGraphView : BaseView, FSingleTouchableInterface
	{
		// Fields
		private ITouchebleElement mTouchedElement;

		private List<ColorNodeView> mNodeViews = new List<ColorNodeView>();
		private List<ColorEdgeView> mEdgeViews = new List<ColorEdgeView>();

		private FContainer mGraphDrawing;
		private FContainer mNodeStateLayer;
		private FContainer mEdgeLayer;
		private FContainer mNodeEmptyLayer;
		private ColorFlowGame.Views.Controls.GraphSuggestion mSuggestions;

		public GraphCursor mCursor;
		public bool suggestionVisible;
		private Controls.GraphSuggestion mSuggestion;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorFlowGame.Views.ColorGraphView"/> class.
		/// </summary>
		public ColorGraphView ()
		{
			ClearAnimationDuration = 0.7F;
			TouchEnded = true;
			NodeSize = ColorNodeView.cNodeSize;
			EdgeSize = Theme.Instance.EdgeSize;

			EnableSingleTouch();
		}

		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>The model.</value>
		public IGraphViewModel GraphViewModel
		{
			get
			{
				return ViewModel as IGraphViewModel;
			}
		}

		/// <summary>
		/// Gets or sets the size of the node and edge.
		/// </summary>
		/// <value>The size of the node.</value>
		public float NodeSize { get; set; }

		/// <summary>
		/// Gets or sets the size of the edge.
		/// </summary>
		/// <value>The size of the edge.</value>
		public float EdgeSize { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the current touch has ended.
		/// </summary>
		/// <value><c>true</c> if the touch has ended; otherwise, <c>false</c>.</value>
		public bool TouchEnded { get; set; }

		public List<ColorEdgeView> EdgeViews { get { return mEdgeViews; } }

		/// <summary>
		/// Gets or sets a value indicating whether not to scale input to local coordinates when dealing with touch or drag input.
		/// </summary>
		/// <value><c>true</c> if don't scale input; otherwise, <c>false</c>.</value>
		public bool DontScaleInput { get; set; }

		/// <summary>
		/// Gets or sets the duration in seconds for the clear animation to complete its run
		/// </summary>
		public float ClearAnimationDuration { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to stop the line at the node.
		/// </summary>
		/// <value><c>true</c> if stop line at node; otherwise, <c>false</c>.</value>
		public bool StopLineAtNode { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether input should be handled by the view.
		/// </summary>
		/// <value><c>true</c> if ignore touch input; otherwise, <c>false</c>.</value>
		public bool IgnoreTouchInput { get; set; }

		/// <summary>
		/// Gets the cursor for this graph view.
		/// </summary>
		/// <value>The cursor.</value>
		public GraphCursor Cursor { get { return mCursor; } }

		#region Public Methods

		/// <summary>
		/// Start the draw system this view uses
		/// </summary>
		public override void Start() 
		{
			base.Start();

			mGraphDrawing = new FContainer();
			AddChild(mGraphDrawing);

			mNodeEmptyLayer = new FContainer();
			mEdgeLayer = new FContainer();
			mNodeStateLayer = new FContainer();

			// Layers are added back to front: empty nodes, then edges, then node states, so lines
			// show over empty dots but under colored ones.
			mGraphDrawing.AddChild(mNodeEmptyLayer);
			mGraphDrawing.AddChild(mEdgeLayer);
			mGraphDrawing.AddChild(mNodeStateLayer);

			mCursor = new GraphCursor();
			mCursor.Hide();
			// The cursor is added after the graph drawing so it is drawn above every layer.
			AddChild(mCursor);
		}

		protected override void Bind ()
		{
			base.Bind ();

			rebindGraph ();
		}

		protected override void ViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.ViewModelPropertyChanged (sender, e);

			switch (e.PropertyName) {
			case "FlowGraph":
			{
				rebindGraph();
				break;
			}
			}
		}

		/// <summary>
		/// Show suggestion and register with Suggestions Manager
		/// </summary>
		/// <param name="suggestionType"> suggestion type enum</param>
		/// <param name="target"> suggestion target Node or Edge</param>
		public void ShowSuggestion(SuggestionType suggestionType, object target)
		{
			// Only one suggestion is shown at a time; a call while one is visible is ignored.
			if(suggestionVisible)
				return;
			
			//Create instance of suggestion type
			mSuggestion = ColorFlowGame.Views.Controls.GraphSuggestion.GetSuggestion(this, suggestionType, target);
			//Register Suggestion
			Debug.Log("Registering suggestion: "+ mSuggestion );
			// The suggestion is shown only if the manager accepts it; a refused suggestion is
			// created but never added.
			if(GraphViewModel.GameStatus.SuggestionsManager.RegisterSuggestion(suggestionType, mSuggestion))
			{
				//Add suggestion to container for Graph View
				Debug.Log ("Starting suggestion");
				AddChild(mSuggestion);
				//Start suggestion
				mSuggestion.Start();
				suggestionVisible = true;
			}
		}

		public void RemoveSuggestion()
		{
			if (mSuggestion != null) {
				mSuggestion.RemoveFromContainer ();
				suggestionVisible = false;
			}
		}

		public void RedrawGraph()
		{
			EdgeViews.ForEach(ev => ev.Redraw());
		}

		public void StopAnimations()
		{
			// Stop all animations
			mNodeViews.ForEach((ColorNodeView nv) => { nv.StopAnimations(); });
			
			// Handle the bridges nodes
			mEdgeViews.ForEach((ColorEdgeView ev) => { ev.StopAnimations(); });
		}

		#endregion

		public override void HandleResize(bool wasOrientationChange)
		{
			RedrawGraph();
		}

		public override void HandleUpdate()
		{

		}
		/// <summary>
		/// Handles the single touch beginning
		/// </summary>
		/// <returns><c>true</c>, if touch got handled, <c>false</c> otherwise.</returns>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public bool InternalSingleTouchBegan(FTouch touch)
		{
			if (!DontScaleInput)
			{
				// Touches arrive in global coordinates while node and edge positions are local, so
				// distance tests are only correct after this conversion unless DontScaleInput is
				// set.
				touch.position = GlobalToLocal(touch.position);
			}
			GraphViewModel.TouchPosition = touch.position;

			// Clear touch ended
			TouchEnded = false;
			Debug.Log("Touch Started");

			ITouchebleElement touchedElement = routeTouch(touch, TouchMode.Started);
			if (touchedElement != null)
			{
				mCursor.Show();

				if (touchedElement is ColorNodeView)
				{
					updateCursor(touch, (touchedElement as ColorNodeView).Node);
					// Touching an uncolored node starts no drag, so the cursor shown just above is
					// hidden again.
					if (!(touchedElement as ColorNodeView).Node.Color.CurrentColor.HasValue)
					{
						mCursor.Hide();
					}
				}

				touchedElement.OnTouchStarted(touch);
				mTouchedElement = touchedElement;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Handles the single touch move
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void InternalSingleTouchMoved(FTouch touch)
		{
			if (!DontScaleInput)
			{
				touch.position = GlobalToLocal(touch.position);
			}

			GraphViewModel.TouchPosition = touch.position;
			TouchEnded = false;

			mCursor.Show();
			ITouchebleElement touchedElement = routeTouch(touch, TouchMode.Moved);
			// A move over an edge or over nothing still moves the cursor, falling back to the
			// first node of the current flow for its color.
			updateCursor(touch, (touchedElement is ColorNodeView ? (touchedElement as ColorNodeView).Node : null));

			if (touchedElement != null)
			{

				touchedElement.OnTouchMoved(touch);
				// The last element hit is remembered so the end of the touch goes to it even if
				// the finger lifts over empty space.
				mTouchedElement = touchedElement;

			}
		}

		/// <summary>
		/// Handles the single touch ending
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void InternalSingleTouchEnded(FTouch touch)
		{
			if (!DontScaleInput)
			{
				touch.position = GlobalToLocal(touch.position);
			}

			GraphViewModel.TouchPosition = touch.position;
			TouchEnded = true;
			Debug.Log("Touch Ended");

			mCursor.Hide();

			if (mTouchedElement != null)
			{
				// Just pass this to the Touched Element
				mTouchedElement.OnTouchEnded(touch);

				mTouchedElement = null;
			}
		}

		/// <summary>
		/// Handles the single touch cancel
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void InternalSingleTouchCanceled (FTouch touch)
		{
			if (!DontScaleInput)
			{
				touch.position = GlobalToLocal(touch.position);
			}

			GraphViewModel.TouchPosition = touch.position;
			TouchEnded = true;

			// A cancel is handled like an end so the touched element always gets its ending
			// command.
			mCursor.Hide();

			if (mTouchedElement != null)
			{
				// Just pass this to the Touched Element
				mTouchedElement.OnTouchEnded(touch);

				mTouchedElement = null;
			}

		}

		public bool HandleSingleTouchBegan(FTouch touch)
		{
			// Returning false while input is ignored lets Futile pass the touch to other
			// listeners.
			return (!IgnoreTouchInput && InternalSingleTouchBegan(touch));
		}

		public void HandleSingleTouchMoved(FTouch touch)
		{
			if (!IgnoreTouchInput)
			{
				InternalSingleTouchMoved(touch);
			}
		}

		public void HandleSingleTouchEnded(FTouch touch)
		{
			if (!IgnoreTouchInput)
			{
				InternalSingleTouchEnded(touch);
			}
		}

		public void HandleSingleTouchCanceled(FTouch touch)
		{
			if (!IgnoreTouchInput)
			{
				InternalSingleTouchCanceled(touch);
			}
		}

		#region Private Methods

		/// <summary>
		/// Routes the touch to the correct child element
		/// </summary>
		/// <returns>The touch.</returns>
		/// <param name="touch">FTouch object as seen by Futile</param>
		private ITouchebleElement routeTouch(FTouch touch, TouchMode touchMode)
		{
			// Look for a selected node and check if anything is being touched
			ColorNodeView selectedNodeView = mNodeViews.FirstOrDefault(nv => nv.Node.IsSelected);
			if (selectedNodeView != null)
			{
				IEnumerable<ITouchebleElement> selectedNodeConnections = new List<ITouchebleElement>();
				// When the selected node itself is hit, neighbouring nodes are not considered, but
				// its edges still are.
				if (selectedNodeView.IsTouched(touch, touchMode) == true) {
					
				} else {
					selectedNodeConnections = mNodeViews
						.Where(nv => nv.Node.GetEdge(selectedNodeView.Node) != null)
						.Select(nv => nv as ITouchebleElement)
						.Where(nv => nv.IsTouched(touch, touchMode));
				}

				IEnumerable<ITouchebleElement> selectEgdeConnections = mEdgeViews.Where(ev => ev.Edge.HasNode(selectedNodeView.Node))
					.Select(nv => nv as ITouchebleElement)
					.Where(ev => ev.IsTouched(touch, touchMode));

				ITouchebleElement nodeOrEdgeFound = pickTouchedObject(touch, selectedNodeConnections.Union(selectEgdeConnections));
				if (nodeOrEdgeFound != null)
				{
					return nodeOrEdgeFound;
				}
			}

			// Nothing was found, just look for any object
			IEnumerable<ITouchebleElement> possibleNodes = mNodeViews
				.Select(nv => nv as ITouchebleElement)
				.Where(nv => nv.IsTouched(touch, touchMode));

			IEnumerable<ITouchebleElement> possibleEdges = mEdgeViews
				.Select(ev => ev as ITouchebleElement)
				.Where(ev => ev.IsTouched(touch, touchMode));

			// With nothing selected, or no neighbour hit, every node and edge competes and the
			// nearest wins.
			return pickTouchedObject(touch, possibleNodes.Union(possibleEdges));
		}

		/// <summary>
		/// Routes the touch to the correct child object from a group of touchable objects based on which one the touch is closest to
		/// </summary>
		/// <returns>The touch.</returns>
		/// <param name="touch">FTouch object as seen by Futile</param>
		/// <param name="touchableObjects">Enumerable list of touchable objects that will start a drag when touched</param>
		private ITouchebleElement pickTouchedObject(FTouch touch, IEnumerable<ITouchebleElement> touchableObjects)
		{
			// Now we need to shift through all possible elements and find the closest:
			ITouchebleElement closestElement = null;
			float closestDistance = 0;

			foreach (ITouchebleElement element in touchableObjects)
			{
				float distance = element.GetTouchDistance(touch);
				// The first candidate always wins until a strictly smaller distance appears, so
				// ties go to the earlier element; an empty set returns null.
				if (closestElement == null || distance < closestDistance)
				{
					closestDistance = distance;
					closestElement = element;
				}
			}
			return closestElement;
		}

		/// <summary>
		/// Update the drawing of the grid
		/// </summary>
		private void rebindGraph()
		{
			if (GraphViewModel == null)
			{
				return;
			}

			// Old views are removed before the lists are cleared, or they would stay drawn with no
			// way to reach them.
			mNodeViews.ForEach(n => mGraphDrawing.RemoveChild(n));
			mEdgeViews.ForEach(e => mGraphDrawing.RemoveChild(e));
			mNodeViews.Clear();
			mEdgeViews.Clear();

			if (GraphViewModel.FlowGraph == null)
			{
				return;
			}

			FlowGraph graph = GraphViewModel.FlowGraph;

			// Creating Edges
			foreach (FlowEdge edge in graph.Edges)
			{
				ColorEdgeView edgeView = new ColorEdgeView(mEdgeLayer)
				{
					ViewModel = edge,
					EdgeSize = EdgeSize,
					GameStatus = GraphViewModel.GameStatus,
					ClearAnimationDuration = ClearAnimationDuration,
					StopLineAtNode = StopLineAtNode,
				};
				edgeView.Start();
				mEdgeViews.Add(edgeView);
				mGraphDrawing.AddChild(edgeView);

				// Dispatch Edge Input
				edgeView.TouchStarted = GraphViewModel.EdgeTouchStarted;
				edgeView.TouchMoved = GraphViewModel.EdgeTouchMoved;
				edgeView.TouchEnded = GraphViewModel.TouchEnded;
				edgeView.IsEnabled = IsEnabled;
			}

			// Put them all back to the back in the same order!
			foreach (ColorEdgeView edgeView in EdgeViews)
			{
				edgeView.MoveToBack();
			}

			// Stop Glow Pulse Effect before generating graph nodes
			UniformOuterGlowPulse.Instance.Stop();

			// Creating Nodes
			foreach (FlowNode node in graph.Nodes)
			{
				ColorNodeView nodeView = new ColorNodeView(mNodeEmptyLayer, mNodeStateLayer)
				{
					ViewModel = node,
					GameStatus = GraphViewModel.GameStatus,
					NodeSize = NodeSize,
					ClearAnimationDuration = ClearAnimationDuration,
				};
				nodeView.Start();
				mNodeViews.Add(nodeView);
				mGraphDrawing.AddChild(nodeView);

				// Dispatch Node Input
				nodeView.TouchStarted = GraphViewModel.NodeTouchStarted;
				nodeView.TouchMoved = GraphViewModel.NodeTouchMoved;
				nodeView.TouchEnded = GraphViewModel.TouchEnded;
				nodeView.IsEnabled = IsEnabled;
			}

			// Re-Start Glow Pulse Effect
			UniformOuterGlowPulse.Instance.Start();
		}

		/// <summary>
		/// Updates the cursor.
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		/// <param name="node">Node.</param>
		private void updateCursor(FTouch touch, FlowNode node)
		{
			// Use first node in flow if no node specified
			if (node == null && GraphViewModel.FlowGraph.CurrentFlow != null)
			{
				node = GraphViewModel.FlowGraph.CurrentFlow.FirstNode;
			}

			if (node != null)
			{
				// Cursor color is current flow color
				if (node.Color.CurrentColor != null)
				{
					mCursor.SetColor(node.Color.CurrentColor.Value.GetColor());
					mCursor.Move(touch.position);
				}
			}
			
		}
		
		#endregion
	}
}
