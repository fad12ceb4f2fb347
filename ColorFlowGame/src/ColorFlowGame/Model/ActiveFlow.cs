using System.Collections.Generic;
using System.Linq;

namespace ColorFlowGame.Model
{
	/// <summary>
	/// The points of one stroke, from where it started to where it is now. Hints and demos also
	/// build these by hand as scripted strokes.
	/// </summary>
	public class ActiveFlow
	{
		public ActiveFlow(FlowGraph graph)
		{
			Graph = graph;
			Nodes = new List<FlowNode>();
		}

		public FlowGraph Graph { get; private set; }

		public List<FlowNode> Nodes { get; set; }

		/// <summary>
		/// The head of the stroke: the point the finger is on, whose colour the stroke carries.
		/// The view model joins edges to it and the cursor takes its colour.
		/// </summary>
		public FlowNode FirstNode
		{
			get { return Nodes.LastOrDefault(); }
		}

		public override string ToString()
		{
			return string.Format("Flow({0})", string.Join(",", Nodes.Select(n => n.Tag).ToArray()));
		}
	}
}
