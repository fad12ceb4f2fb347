using ColorFlowGame.Behaviour;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace ColorFlowGame.ViewModels {
    /// <summary>
    /// View model for the button variant of the board: it routes touches to the flow behaviour like
    /// the main board, but sets up no undo or restart and plays a click on release.
    /// </summary>
    public class GraphButtonViewModel : BaseViewModel, IGraphViewModel {

        #region Private fields
        private IFlowBehaviour mFlowBehaviour;        
        #endregion        
        
        #region Constructor
        /// <summary>
        /// Starts game and sets up commands
        /// </summary>
        public GraphButtonViewModel(FlowGraph graph, IFlowBehaviour flowBehaviour, GraphButton graphButton) {
            FlowGraph = graph;
            mFlowBehaviour = flowBehaviour;

            // Define commands for callback from view
            NodeTouchStarted = new RelayCommand<FlowNode>(
                n => mFlowBehaviour.StartFlow(n),
                n => mFlowBehaviour.CanStartFlow(n));
            NodeTouchMoved = new RelayCommand<FlowNode>(
                n => mFlowBehaviour.ContinueWithNode(n),
                n => mFlowBehaviour.CanContinueWithNode(n));
            // The can-execute check always returns false, so a touch that starts on an edge never
            // runs this command's action.
            EdgeTouchStarted = new RelayCommand<FlowEdge>(
                n => { },
                n => false);
            // An edge only counts while a flow is running and the edge touches that flow's first
            // node; the node on the other end must then be one the flow may continue with.
            EdgeTouchMoved = new RelayCommand<FlowEdge>(
                e => { },
                e => mFlowBehaviour.IsFlowStarted && e.HasNode(FlowGraph.CurrentFlow.FirstNode) && mFlowBehaviour.CanContinueWithNode(e.OtherNode(FlowGraph.CurrentFlow.FirstNode)));
            // The click plays after the flow has ended, on every release, even when no flow was
            // started.
            TouchEnded = new RelayCommand<object>(p => {
                mFlowBehaviour.EndFlow();
                // The sound is looked up by this name, so it must match an entry known to the
                // sound manager.
                SoundManager.PlaySound("ClickSound");
                });

        }
        #endregion

        #region Properties

        /// <summary>
        /// Indicates if graph if activated - undimmed or deactivated - dimmed
        /// </summary>
        public bool Deactivated { get; set; }

        public IFlowBehaviour Behaviour {
            get { return mFlowBehaviour; }
        }

        public FlowGraph FlowGraph { get; protected set; }
        public GameStatus GameStatus { get; set; }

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

    }
}
