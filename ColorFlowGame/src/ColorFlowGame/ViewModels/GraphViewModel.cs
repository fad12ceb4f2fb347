using ColorFlowGame.Behaviour;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using UnityEngine;

namespace ColorFlowGame.ViewModels {
	/// <summary>
	/// The main view model controlling this view. Normalizes model into screen elements,
	/// as well as callback for UI interactions.
	/// </summary>
    public class GraphViewModel : BaseViewModel, IGraphViewModel {

		#region Private fields
        private IFlowBehaviour mFlowBehaviour;        
		#endregion        
		
		#region Constructor
		/// <summary>
		/// Starts game and sets up commands
		/// </summary>
		public GraphViewModel(FlowGraph graph, IFlowBehaviour flowBehaviour, GameStatus gameStatus) {
            FlowGraph = graph;
            mFlowBehaviour = flowBehaviour;
            GameStatus = gameStatus;			

			// Define commands for callback from view
            NodeTouchStarted = new RelayCommand<FlowNode>(
                nodeTouchStarted,
                n => mFlowBehaviour.CanStartFlow(n));
			NodeTouchMoved = new RelayCommand<FlowNode>(
                n => mFlowBehaviour.ContinueWithNode(n), 
                n => mFlowBehaviour.CanContinueWithNode(n));
            // The can-execute check always returns false, so starting a touch on an edge never
            // does anything.
            EdgeTouchStarted = new RelayCommand<FlowEdge>(
                n => { },
                n => false);
			// An edge is accepted only when a flow is running, one end is the current flow's first
			// node, and the flow may continue to the node on the other end.
			EdgeTouchMoved = new RelayCommand<FlowEdge>(
                e => { },
                e => mFlowBehaviour.IsFlowStarted && e.HasNode(FlowGraph.CurrentFlow.FirstNode) &&  mFlowBehaviour.CanContinueWithNode(e.OtherNode(FlowGraph.CurrentFlow.FirstNode)));
			TouchEnded = new RelayCommand<object>(p => {
                touchEnded();
			});

            UndoMove = new RelayCommand<object>(p => {
                undoMove();
            });

            RestartLevel = new RelayCommand<object>(p => {
                restartLevel();
            });
        }
		#endregion

		#region Properties

        /// <summary>
        /// Indicates if graph if activated - undimmed or deactivated - dimmed
        /// </summary>
        public bool Deactivated { get; set; }

        public FlowGraph FlowGraph { get; protected set; }

        public IFlowBehaviour Behaviour {
            get { return mFlowBehaviour; }
        }

        public GameStatus GameStatus { get; protected set; }
	
		/// <summary>
		/// The current position of the cursor on the graph
		/// </summary>
		public Vector2 TouchPosition { get; set; }

		public bool SnapToGrid { get; set; }

		#endregion

		#region Commands

		/// <summary>
		/// For shared canvas, this command is used when a node is touched
		/// </summary>
		public ICommand NodeTouchStarted { get; private set; }
		/// <summary>
		/// For shared canvas, this command is used when a node is touched while another is pressed
		/// </summary>
		public ICommand NodeTouchMoved { get; private set; }
        /// <summary>
        /// For shared canvas, this command is used when a edge is touched
        /// </summary>
        public ICommand EdgeTouchStarted { get; private set; }
		/// <summary>
		/// For shared canvas, this command is used when a edge is touched while another is pressed
		/// </summary>
		public ICommand EdgeTouchMoved { get; set; }
		/// <summary>
		/// For shared canvas, this command is used when the entry is released
		/// </summary>
		public ICommand TouchEnded { get; private set; }

        /// <summary>
        /// This command undoes last move.
        /// </summary>
        public ICommand UndoMove { get; private set; }

        /// <summary>
        /// This command restarts game by reseting current solution.
        /// </summary>
        public ICommand RestartLevel { get; private set; }

        #endregion

        #region Private methods

        private void nodeTouchStarted(FlowNode n) {
            // Touching a node that already has a color means the user is changing the board by
            // hand, so any hint shown so far no longer applies and is cleared. A dimmed board or
            // one without a game status keeps its hints.
            if (!Deactivated && n.Color.CurrentColor != null && GameStatus != null) //hint was used and color is changed by user, hint can not be used any more
            {
                GameStatus.SuggestionsManager.ClearSuggestions(false);
            }
            // The flow starts whether or not hints were cleared.
            mFlowBehaviour.StartFlow(n);
        }

        /// <summary>
        /// The goal is checked only after the flow has ended, so the last connection is counted.
        /// </summary>
        private void touchEnded() {
            mFlowBehaviour.EndFlow();
            checkGameGoalAchieved();
        }

        /// <summary>
        /// Pauses the game before ending the level so no further input changes the board once the
        /// goal is reached. Nothing happens without a game status.
        /// </summary>
        private void checkGameGoalAchieved() {
			if (GameStatus != null && GameStatus.GameGoalAchieved) {
				GameStatus.IsPaused = true;

				GameStatus.EndLevel();

			}
        }

        private void undoMove() {
            // Input stays paused while the behaviour rewinds, and the goal is checked again
            // because the board after undo may meet it.
            GameStatus.IsPaused = true;

            mFlowBehaviour.Undo();
            checkGameGoalAchieved();

            GameStatus.IsPaused = false;
        }

        /// <summary>
        /// Pauses input while the behaviour resets the solution, then resumes play.
        /// </summary>
        private void restartLevel() {
            GameStatus.IsPaused = true;

            mFlowBehaviour.Restart();

            GameStatus.IsPaused = false;
			
        }

        #endregion



    }
}
