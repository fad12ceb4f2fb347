using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Behaviour
{
	/// <summary>
	/// The paint rules. A stroke starts on any coloured node and carries that node's colour along
	/// edges. Each node it enters takes FlowColors.Combine of the carried colour and its own, and
	/// the stroke carries on with the result (blue through yellow goes on green). Colours that do
	/// not mix cancel: the node is cleared and the stroke, having no colour left, can go no
	/// further. Nodes may be entered again, also by stepping back. A stroke that left its start
	/// node counts as one move.
	/// </summary>
	public class ColorFlowBehaviour : IFlowBehaviour
	{
		FlowGraph mGraph;
		GameStatus mGameStatus;
		BoardState mStrokeStart;
		Stack<BoardState> mHistory = new Stack<BoardState>();
		List<List<string>> mMoveSequence = new List<List<string>>();

		public ColorFlowBehaviour(FlowGraph graph, GameStatus status)
		{
			mGraph = graph;
			mGameStatus = status;
		}

		public bool IsFlowStarted
		{
			get { return mGraph.CurrentFlow != null; }
		}

		public bool CanStartFlow(FlowNode node)
		{
			return node != null && node.Color.CurrentColor != null && !isPaused;
		}

		public bool StartFlow(FlowNode node)
		{
			if (!CanStartFlow(node))
				return false;

			if (IsFlowStarted)
				EndFlow();

			mStrokeStart = new BoardState(mGraph);
			ActiveFlow flow = new ActiveFlow(mGraph);
			flow.Nodes.Add(node);
			mGraph.CurrentFlow = flow;
			node.IsSelected = true;
			return true;
		}

		/// <summary>
		/// Only along an edge from the head of the stroke, and only while the head still holds a
		/// colour.
		/// </summary>
		public bool CanContinueWithNode(FlowNode node)
		{
			if (!IsFlowStarted || node == null || isPaused)
				return false;

			FlowNode head = mGraph.CurrentFlow.FirstNode;
			return head.Color.CurrentColor != null && head.GetEdge(node) != null;
		}

		public void ContinueWithNode(FlowNode node)
		{
			if (!CanContinueWithNode(node))
				return;

			ActiveFlow flow = mGraph.CurrentFlow;
			FlowNode head = flow.FirstNode;
			ColorCode? carried = head.Color.CurrentColor;
			ColorCode? previous = node.Color.CurrentColor;
			ColorCode? result = FlowColors.Combine(carried, previous);

			head.IsSelected = false;
			// The node changes before the edge, so a cleared edge fades out from the cleared node.
			node.Color.CurrentColor = result;
			head.GetEdge(node).Color.CurrentColor = result != null ? carried : null;
			node.IsSelected = result != null;
			flow.Nodes.Add(node);

			if (result != null)
				SoundManager.PlayDrop((flow.Nodes.Count - 2) / (float)SoundManager.dropCount);
			else
				SoundManager.PlayNodeClear();

			// The first time play shows a rule, the matching "aha" suggestion is asked for: a
			// composite keeping its colour over one of its primaries, or two colours cancelling.
			if (result == null)
				suggest(SuggestionType.AhaSpartaa, node);
			else if (previous != null && previous != carried && (result == carried || result == previous))
				suggest(SuggestionType.AhaGreenBeatsYellowAndBlue, node);
		}

		public void EndFlow()
		{
			ActiveFlow flow = mGraph.CurrentFlow;
			if (flow == null)
				return;

			if (flow.Nodes.Count > 1)
			{
				mHistory.Push(mStrokeStart);
				mMoveSequence.Add(flow.Nodes.Select(n => n.Tag).ToList());
				mGraph.Moves++;
			}

			flow.Nodes.ForEach(n => n.IsSelected = false);
			mGraph.CurrentFlow = null;
		}

		/// <summary>
		/// Takes back the last stroke, colours and move count included.
		/// </summary>
		public void Undo()
		{
			if (IsFlowStarted)
				EndFlow();

			if (mHistory.Count == 0)
				return;

			mHistory.Pop().Apply(mGraph);
			mMoveSequence.RemoveAt(mMoveSequence.Count - 1);
		}

		public void Restart()
		{
			mGraph.Restore();
			mHistory.Clear();
			mMoveSequence.Clear();
		}

		/// <summary>
		/// The strokes played so far as node tags, in the shape of Hint.MoveSequence.
		/// </summary>
		public List<List<string>> GetMoveSequence()
		{
			return mMoveSequence.Select(m => m.ToList()).ToList();
		}

		void suggest(SuggestionType suggestion, FlowNode node)
		{
			if (mGameStatus != null && mGameStatus.GameMode == GameMode.FreePlay)
				mGameStatus.SuggestionsManager.SuggestionRequired(suggestion, node);
		}

		bool isPaused
		{
			get { return mGameStatus != null && mGameStatus.IsPaused; }
		}

		/// <summary>
		/// Node and edge colours and the move count at one moment.
		/// </summary>
		class BoardState
		{
			List<ColorCode?> mNodeColors;
			List<ColorCode?> mEdgeColors;
			int mMoves;

			public BoardState(FlowGraph graph)
			{
				mNodeColors = graph.Nodes.Select(n => n.Color.CurrentColor).ToList();
				mEdgeColors = graph.Edges.Select(e => e.Color.CurrentColor).ToList();
				mMoves = graph.Moves;
			}

			public void Apply(FlowGraph graph)
			{
				for (int i = 0; i < mNodeColors.Count; i++)
					graph.Nodes[i].Color.CurrentColor = mNodeColors[i];
				for (int i = 0; i < mEdgeColors.Count; i++)
					graph.Edges[i].Color.CurrentColor = mEdgeColors[i];
				graph.Moves = mMoves;
			}
		}
	}
}
