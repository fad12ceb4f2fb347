using System.ComponentModel;
using UnityEngine;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// A <see cref="ColorFlowGame.Views.BaseViewElement"/> that renders a visual representation of a <see cref="ColorFlowGame.Model.FlowEdge"/>
	/// </summary>
	public class ColorEdgeView : BaseViewElement, ITouchebleElement
	{
		#region Constant Properties

		/// <summary>
		/// Length of the Edge Snap area that grows the width of the edge for easier tapping
		/// </summary>
		public static readonly float cEdgeSnap = 25;

		/// <summary>
		/// Size of the edge drop shadow
		/// </summary>
		public static readonly float cEdgeShadowSize = 6;

		/// <summary>
		/// Angle of the edge drop shadow
		/// </summary>
		public static readonly float cEdgeShadowAngle = 90;

		#endregion

		#region Fields

		private FContainer mEdgeLayer;
		private EdgeEmptyState mEdgeEmptyState;
		private EdgeCurrentState mEdgeCurrentState;
		private EdgeActiveState mEdgeActiveState;

		private float mTouchHandledTime;

		private bool mInitialized;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorFlowGame.Views.ColorEdgeView"/> class.
		/// </summary>
		/// <param name="edgeLayer">The edge layer container.</param>
		public ColorEdgeView(FContainer edgeLayer)
		{
			// Set Default Settings
			ClearAnimationDuration = 0.7f;
			EdgeSize = Theme.Instance.EdgeSize;

			mEdgeLayer = edgeLayer;

			ListenForUpdate(HandleUpdate);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the edge view model.
		/// </summary>
		/// <value>The edge.</value>
		public Model.FlowEdge Edge
		{
			get
			{
				return ViewModel as Model.FlowEdge;
			}
		}

		public Model.GameStatus GameStatus { get; set; }

		/// <summary>
		/// Gets or sets the size of the edge nodes.
		/// </summary>
		/// <value>The size of the edge.</value>
		public float EdgeSize { get; set; }

		/// <summary>
		/// Gets or sets the duration in seconds for the clear animation to complete its run
		/// </summary>
		public float ClearAnimationDuration { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to stop the active line at the node's center as opposed to the node's edge.
		/// </summary>
		/// <value><c>true</c> if stop line at node; otherwise, <c>false</c>.</value>
		public bool StopLineAtNode { get; set; }

		#endregion

		#region ITouchableElement Implementation

		/// <summary>
		/// Gets or sets the touch started command.
		/// </summary>
		/// <value>The touch started.</value>
		public Command.ICommand TouchStarted { get; set; }

		/// <summary>
		/// Gets or sets the touch moved command.
		/// </summary>
		/// <value>The touch moved.</value>
		public Command.ICommand TouchMoved { get; set; }

		/// <summary>
		/// Gets or sets the touch ended command.
		/// </summary>
		/// <value>The touch ended.</value>
		public Command.ICommand TouchEnded { get; set; }

		#endregion

		#region Public Methods

		public override void Start()
		{
			base.Start();

			mEdgeEmptyState = new EdgeEmptyState(EdgeSize);
			mEdgeCurrentState = new EdgeCurrentState(EdgeSize)
			{
				StopLineAtNode = StopLineAtNode
			};
			mEdgeActiveState = new EdgeActiveState(EdgeSize)
			{
				ClearAnimationDuration = ClearAnimationDuration
			};

			// Add All Layers
			mEdgeLayer.AddChild(mEdgeEmptyState);
			// Children are added in this order, so the active state draws above the current state,
			// which draws above the empty state.
			mEdgeLayer.AddChild(mEdgeCurrentState);
			mEdgeLayer.AddChild(mEdgeActiveState);

			repositionEdge();

			mInitialized = true;
		}

		/// <summary>
		/// Handles the update of the view
		/// </summary>
		protected void HandleUpdate()
		{
			if (Edge != null )
			{
				// Setup the CurrentState to reflect the ColorCode of the Edge
				mEdgeCurrentState.SetColor(Edge.Color.CurrentColor);

				// If the ActiveState was just used to handle input, leave it.
				// Otherwise clear it.
				if (Time.time - mTouchHandledTime > 0.1F)
				{
					mEdgeActiveState.ClearLine();
				}
			}
		}

		/// <summary>
		/// Handlers must be removed with the same method targets used in Bind, or a reused view
		/// keeps reacting to the old edge's nodes.
		/// </summary>
		protected override void UnBind ()
		{
			// Call Base Unbind
			base.UnBind ();

			Model.FlowEdge edge = Edge;
			if (edge != null)
			{
				edge.Color.PropertyChanged -= new PropertyChangedEventHandler(EdgeColorPropertyChanged);
				edge.U.PropertyChanged -= new PropertyChangedEventHandler(EdgeNodePropertyChanged);
				edge.V.PropertyChanged -= new PropertyChangedEventHandler(EdgeNodePropertyChanged);
			}
		}

		protected override void Bind ()
		{
			// Call Base Bindings
			base.Bind ();

			Model.FlowEdge edge = Edge;
			if (edge != null)
			{
				// Before Start the state layers do not exist yet; Start repositions once it has
				// created them.
				if (mInitialized)
				{
					repositionEdge();
				}

				edge.Color.PropertyChanged += new PropertyChangedEventHandler(EdgeColorPropertyChanged);
				edge.U.PropertyChanged += new PropertyChangedEventHandler(EdgeNodePropertyChanged);
				edge.V.PropertyChanged += new PropertyChangedEventHandler(EdgeNodePropertyChanged);
			}
		}

		protected override void ViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
		}

		protected void EdgeColorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) {
			case "CurrentColor":
			{
				// Color changed, reflect remove the color from the CurrentState if the ViewModel no longer has a CurrentColor
				Model.ColorCode? oldColor = mEdgeCurrentState.ColorCode;

				// Update CurrentState
				mEdgeCurrentState.SetColor(Edge.Color.CurrentColor);

				// Runs only when the edge has just lost its color, which is when the clear
				// animation should play, using the color captured before the update.
				if (!Edge.Color.CurrentColor.HasValue && oldColor.HasValue)
				{
					// Check if we are currently on a GameScreen, we don't want to play the clear animation while paused
					if (GameStatus == null || !GameStatus.IsPaused)
					{
						mEdgeActiveState.SetColor(oldColor);

						// Both sides compare against a null CurrentColor here, so the branch picks
						// the end whose node also has no color and animates from that side.
						if (Edge.Color.CurrentColor == Edge.V.Color.CurrentColor)
						{
							mEdgeActiveState.ClearColorAnimation(1);
						}
						else if (Edge.Color.CurrentColor == Edge.U.Color.CurrentColor)
						{
							mEdgeActiveState.ClearColorAnimation(0);
						}
					}
				}

				break;
			}
			}
		}

		protected void EdgeNodePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) {
			case "Position":
			{
				// Node position has changed, so try to repoint the edge
				if (e.PropertyName == "Position")
				{
					repositionEdge();
				}
				break;
			}
			}
		}

		/// <summary>
		/// Handles the node being removed from its container
		/// </summary>
		public override void HandleRemovedFromContainer()
		{
			base.HandleRemovedFromContainer();

			// Remove Child Elements
			mEdgeEmptyState.RemoveFromContainer();
			mEdgeCurrentState.RemoveFromContainer();
			mEdgeActiveState.RemoveFromContainer();
		}

		/// <summary>
		/// Check to see if the element was touched by the touch object
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		/// <param name="touchMode">Mode the touch is in.</param>
		/// <returns><c>true</c> if is touched the specified touch; otherwise, <c>false</c>.</returns>
		public bool IsTouched(FTouch touch, TouchMode touchMode)
		{
			// A command that refuses this edge makes the edge untouchable for that mode, so
			// routing falls through to other candidates.
			if (touchMode == TouchMode.Started && TouchStarted != null && !TouchStarted.CanExecute(Edge))
			{
				return false;
			}

			if (touchMode == TouchMode.Moved && TouchMoved != null && !TouchMoved.CanExecute(Edge))
			{
				return false;
			}

			// The hit band is half the edge size plus the line size plus the snap margin, so a
			// touch counts as on the edge well before it is over the drawn line.
			return (GetTouchDistance(touch) / 10f < Theme.Instance.EdgeLineSize + Theme.Instance.EdgeSize / 2 + cEdgeSnap);
		}

		public float GetTouchDistance(FTouch touch)
		{
			// U is the start of the edge and V its end, so the projection below is measured from U
			// toward V.
			Vector2 startToTouch = (touch.position - Edge.U.Position);
			Vector2 startToEnd = (Edge.V.Position - Edge.U.Position);

			// Reject touches whose projection falls outside the length of the edge
			float projectionPoint = Vector2.Dot(startToTouch, startToEnd) / Vector2.Dot(startToEnd, startToEnd);
			// A projection of 0 lands on U and 1 on V; anything outside means the touch lies
			// beyond an end, so a large sentinel keeps this edge out of range and last in any
			// nearest pick.
			if (projectionPoint < 0 || projectionPoint > 1)
				return 9999;

			// Scaled distance from the touch to its projection on the edge
			return 10f * (startToTouch - projectionPoint * startToEnd).magnitude;
		}

		/// <summary>
		/// Touch Started with this element
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void OnTouchStarted(FTouch touch)
		{
			TouchStarted.RelayExecute(Edge);
		}

		/// <summary>
		/// Touch Moved with this element
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void OnTouchMoved(FTouch touch)
		{
			HandleTouch(touch);

			TouchMoved.RelayExecute(Edge);
		}

		/// <summary>
		/// Touch Ended with this element
		/// </summary>
		/// <param name="touch">FTouch object as seen by Futile</param>
		public void OnTouchEnded(FTouch touch)
		{
			// Execute Command
			TouchEnded.RelayExecute(Edge);
		}

		public void HandleTouch(FTouch touch)
		{
			// Without a selected node there is no color to draw, so the active line is left
			// untouched.
			if (Edge.SelectedNode == null)
				return;

			Vector2 startToTouch = (touch.position - Edge.U.Position);
			Vector2 startToEnd = (Edge.V.Position - Edge.U.Position);

			mEdgeActiveState.SetColor(Edge.SelectedNode.Color.CurrentColor);

			// The projection is 0 at U and 1 at V; for a touch three quarters of the way from U,
			// LineT is 0.75 when U is selected and -0.75 otherwise, so the sign tells the active
			// state which end the line grows from.
			float projectionPoint = Vector2.Dot(startToTouch, startToEnd) / Vector2.Dot(startToEnd, startToEnd);
			if (Edge.U == Edge.SelectedNode)
			{
				mEdgeActiveState.LineT = projectionPoint;
			}
			else
			{
				mEdgeActiveState.LineT = -projectionPoint;
			}

			// HandleUpdate compares against this time stamp, so the active line survives only
			// while moves keep arriving within 0.1 seconds.
			mTouchHandledTime = Time.time;
		}

		/// <summary>
		/// Triggers a redraw of the edge
		/// </summary>
		public void Redraw()
		{
		}

		/// <summary>
		/// Stops any animations running on the view.
		/// </summary>
		public void StopAnimations()
		{
			mEdgeActiveState.StopAnimations();
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Repositions the edge if its nodes have changed.
		/// </summary>
		private void repositionEdge()
		{
			if (Edge != null)
			{
				mEdgeEmptyState.SetPosition(Edge.U.Position, Edge.V.Position);
				mEdgeCurrentState.SetPosition(Edge.U.Position, Edge.V.Position);
				mEdgeActiveState.SetPosition(Edge.U.Position, Edge.V.Position);

				// Bridges are added on every reposition, with no removal of earlier ones.
				Edge.Bridges.ForEach((Model.BridgeDescriptor b) => { mEdgeEmptyState.AddBridge(b); });
			}
		}

		#endregion
	}
}
