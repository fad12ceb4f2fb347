using ColorFlowGame.Model;

namespace ColorFlowGame.Behaviour
{
	/// <summary>
	/// Move rules the graph view model drives: a stroke starts on a node, continues node by node
	/// while the finger moves and ends when it lifts.
	/// </summary>
	public interface IFlowBehaviour
	{
		bool IsFlowStarted { get; }

		bool CanStartFlow(FlowNode node);

		bool StartFlow(FlowNode node);

		bool CanContinueWithNode(FlowNode node);

		void ContinueWithNode(FlowNode node);

		void EndFlow();

		void Undo();

		void Restart();
	}
}
