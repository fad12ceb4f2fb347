/*
 * Implements a flow behaviour for a two-node toggle. Dragging from the off node to the on node
 * copies the off node's color onto the on node and onto the on node's first edge. Starting on the
 * on node clears both. The toggle counts as activated while both nodes share a color. Every flow
 * registers the off node in the graph's current flow, so EndFlow only has to clear that flow.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using System.Linq;
using ColorFlowGame.SmartDebug;
using UnityEngine;

namespace ColorFlowGame.Behaviour
{
	public class ToggleButtonBehaviour : IFlowBehaviour
	{
		FlowGraph mGraph;
		FlowNode mOffNode;
		FlowNode mOnNode;
		bool mIsReversingFlow;
		LinkedList<KeyValuePair<FlowNode, FlowNode>> mMovesHistory;

		public ToggleButtonBehaviour (FlowGraph graph, FlowNode offNode, FlowNode onNode)
		{
			mGraph = graph;
			mOffNode = offNode;
			mOnNode = onNode;
		}

		public bool IsActivated {
			get {
				// True when the on node has taken the off node's color. Two null colors also
				// compare equal.
				return this.mOnNode.Color.CurrentColor == this.mOffNode.Color.CurrentColor;
			}
		}

		public bool IsReversingFlow {
			get {
				return mIsReversingFlow;
			}
		}

		public bool IsFlowStarted {
			get {
				return mGraph.CurrentFlow != null;
			}
		}

		public bool CanStartFlow (FlowNode newNode) {
			// Any node with a color can start a flow, not only the two toggle nodes.
			return newNode.Color.CurrentColor != null;
		}

		public bool StartFlow (FlowNode newNode) {
			Debug.Log("Starting Flow");
			if (CanStartFlow(newNode)) {
				// A flow that begins on the on node is a reversing flow. It un-toggles rather than
				// toggles.
				mIsReversingFlow = newNode == mOnNode;
				ActiveFlow flow = new ActiveFlow(mGraph);
				// The flow is always anchored at the off node, whichever node the touch began on.
				flow.Nodes.Add(mOffNode);
				mGraph.CurrentFlow = flow;
				mOffNode.IsSelected = true;

				if (mIsReversingFlow)
				{
					// Reversing clears the on node and its first edge straight away, before any
					// move is made.
					mOnNode.Color.CurrentColor = null;
					(mOnNode.Edges.FirstOrDefault().Color).CurrentColor = null;
				}
				return true;
			}

			return false;

		}

		/// <summary>
		/// A forward flow may only move onto the on node. A reversing flow may only move back onto
		/// the off node.
		/// </summary>
		public bool CanContinueWithNode (FlowNode nextNode) {

			if (!IsFlowStarted) return false;

			if (mIsReversingFlow)
				return nextNode == mOffNode;

			return nextNode == mOnNode;
		}

		public void ContinueWithNode (FlowNode nextNode) {
			Debug.Log("Continuing Flow");

			if (!IsFlowStarted || !this.CanContinueWithNode(nextNode)) 
			{
				return;
			}

			// Only a forward flow paints anything here. A reversing flow has already been cleared
			// in StartFlow.
			if (!mIsReversingFlow)
			{
				mOnNode.Color.CurrentColor = mOffNode.Color.CurrentColor;
				(mOnNode.Edges.FirstOrDefault().Color).CurrentColor = mOffNode.Color.CurrentColor;
			}
		}

		public void EndFlow()
		{
			Debug.Log("Ending Flow " + mGraph.CurrentFlow);
			if (IsFlowStarted) 
			{
				mGraph.CurrentFlow = null;
			}
		}

		public void Undo ()
		{
		}

		public void Restart ()
		{
		}
		
		/// <summary>
		/// The toggle records no moves, so an empty sequence is returned.
		/// </summary>
		public List<List<string>> GetMoveSequence ()
		{
			return new List<List<string>>();
		}


	}
}
