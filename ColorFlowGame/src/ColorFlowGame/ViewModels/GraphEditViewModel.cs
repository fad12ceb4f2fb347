/*
 * Turns touch input on a flow graph's nodes and edges into edits of that graph. The constructor
 * wires touch commands to private handlers. Touching a node or edge selects it, and touching the
 * same kind again within 15 frames removes the touched item. A node drag either moves the selected
 * node to TouchPosition or links the selected node to the node under the finger. Ending a touch
 * recomputes bridges and raises a FlowGraph change notification.
 */
using System;
using UnityEngine;

namespace ColorFlowGame.ViewModels {
    using ColorFlowGame.Model;
    using ColorFlowGame.Behaviour;
    using ColorFlowGame.Views.Command;
    public class GraphEditViewModel : BaseViewModel, IGraphViewModel
    {
        FlowGraph mFlowGraph;
        FlowNode mSelectedNode;
        
        public GameStatus GameStatus { get; set; }
        public Boolean Deactivated { get; set; }

        public FlowGraph FlowGraph
        {
            get {
                return mFlowGraph;
            }
            protected set
            {
                // The reference check skips the notification when the same graph is assigned
                // again.
                if (mFlowGraph != value)
                {
                    Debug.Log("*******************************Changing Graph***********************************");
                    mFlowGraph = value;
                    NotifyPropertyChanged("FlowGraph");
                }
            }
        }


        public Boolean MoveNodes { get; set; }

        Vector2 mTouchPosition;
        public Vector2 TouchPosition
        {
            get { return mTouchPosition; }
            set {
                if (SnapToGrid)
                {
                    // Coordinates snap to the nearest multiple of 10: x = 37 gives 3.7, which
                    // rounds to 4, so x becomes 40. Math.Round rounds halves to even by default,
                    // so x = 25 gives 20.
                    float gridFraction = 10;
                    Debug.Log("Snapping " + value.x);
                    float xval = (float)Math.Round(value.x / gridFraction, 0) * gridFraction;
                    float yval = (float)Math.Round(value.y / gridFraction, 0) * gridFraction;
                    Debug.Log("to " + xval);

                    mTouchPosition = new Vector2(xval, yval);
                }
                else {
                    mTouchPosition = value;
                }
            }
        }

        public bool SnapToGrid { get; set; }

        /// <summary>
        /// These hold the frame of the last node touch and the last edge touch. Both start at 0, so
        /// a first touch within the game's first 15 frames also counts as a repeat.
        /// </summary>
        int nodeFc, edgeFc = 0;

        public FlowNode SelectedNode
        {
            get { return mSelectedNode; }
            set
            {
                // The old node's flag is cleared before the new one is set, so a change of
                // selection never leaves two nodes flagged by this setter.
                if (mSelectedNode != value) {
                    if (mSelectedNode != null)
                    {
                        mSelectedNode.IsSelected = false;
                    }
                    mSelectedNode = value;
                    if (mSelectedNode != null)
                    {
                        mSelectedNode.IsSelected = true;
                    }
                }
            }
        }
        public FlowEdge SelectedEdge { get; set; }

        public ICommand NodeTouchStarted { get; private set; }
        public ICommand NodeTouchMoved { get; private set; }
        public ICommand EdgeTouchStarted { get; private set; }
        public ICommand EdgeTouchMoved { get; private set; }
        public ICommand TouchEnded { get; private set; }
        public ICommand UndoMove { get; private set; }
        public ICommand RestartLevel { get; private set; }
        public GraphEditViewModel(FlowGraph graph) {
            this.FlowGraph = graph;
            NodeTouchStarted = new RelayCommand<FlowNode>(nodeTouchStarted);
            NodeTouchMoved = new RelayCommand<FlowNode>(nodeTouchMoved);
            EdgeTouchStarted = new RelayCommand<FlowEdge>(edgeTouchStarted);
            // The second delegate returns false for every edge.
            EdgeTouchMoved = new RelayCommand<FlowEdge>((e) => { SelectedEdge = e; }, (e) => { return false; });
            TouchEnded = new RelayCommand<object>((p) => { touchEnded(); });
        }

        private void nodeTouchStarted(FlowNode node)
        {
            Debug.Log(String.Format("Touching node: {0} at ({1},{2})", node.Tag, Math.Round(node.Position.x,0), Math.Round(node.Position.y, 0)));
            SelectedNode = node;
            // If the last node touch was at frame 100 and this one is at frame 110, the gap of 10
            // is under 15, so the node is deleted.
            if (Time.frameCount - nodeFc < 15) {
                Debug.Log("Removing edge");
                
                FlowGraph.RemoveNode(node);

                NotifyPropertyChanged("FlowGraph");
                // The node is gone, so the selection is cleared rather than left pointing at it.
                SelectedNode = null;
            }
            // This updates even after a deletion, so a third quick touch is measured from this
            // frame.
            nodeFc = Time.frameCount;
        }

        private void nodeTouchMoved(FlowNode node)
        {
            if (MoveNodes)
            {
                SelectedNode = node;
                // This relies on TouchPosition being set before the command fires. Bridges are
                // recomputed on every move step.
                SelectedNode.Position = TouchPosition;
                ColorFlowGame.Model.Generator.GraphPositioning.ComputeBridges(FlowGraph);
            }
            else if (node != null && SelectedNode != null && node != SelectedNode && node.GetEdge(SelectedNode) == null)
            {
                // This branch is reached only when nodes aren't being moved, both nodes exist,
                // they differ, and no edge joins them yet. The touched node then becomes the
                // selection, so dragging over A, B and C chains the edges A–B and B–C.
                Debug.Log(String.Format("Adding edge {0} {1}", SelectedNode, node));
                ColorFlowGame.Model.Generator.ColorGraphGenerator.CreateEdge(FlowGraph, SelectedNode, node);
                NotifyPropertyChanged("FlowGraph");
                SelectedNode = node;
            }
        }

        private void edgeTouchStarted(FlowEdge edge)
        {
            
            SelectedEdge = edge;
            // Edges use the same 15-frame rule as nodes, with their own frame counter.
            if (Time.frameCount - edgeFc < 15) {
                Debug.Log("Removing edge");

                FlowGraph.RemoveEdge(edge);
                NotifyPropertyChanged("FlowGraph");

                SelectedEdge = null;
            }
            edgeFc = Time.frameCount;
        }

        public void NotifyChanged() {
            NotifyPropertyChanged("FlowGraph");
                
        }
        private void touchEnded()
        {
            // Bridges are recomputed before the notification, so listeners see the updated graph.
            ColorFlowGame.Model.Generator.GraphPositioning.ComputeBridges(FlowGraph);
            NotifyChanged();
        }
    }
}
