using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace ColorFlowGame.Model
{
	/// <summary>
	/// The board: points (Nodes) joined by undirected pipes (Edges), the par number of strokes
	/// (Best) and the strokes played so far (Moves).
	/// </summary>
	public class FlowGraph
	{
		public FlowGraph()
		{
			Nodes = new List<FlowNode>();
			Edges = new List<FlowEdge>();
			Name = string.Empty;
		}

		public FlowGraph(int best) : this()
		{
			Best = best;
		}

		#region Properties

		/// <summary>
		/// Par number of strokes, saved as "B".
		/// </summary>
		public int Best { get; set; }

		/// <summary>
		/// Level title; not part of the JSON, the pack definition gives it.
		/// </summary>
		public string Name { get; set; }

		public List<FlowNode> Nodes { get; private set; }

		public List<FlowEdge> Edges { get; private set; }

		/// <summary>
		/// The stroke being dragged, or null between strokes.
		/// </summary>
		public ActiveFlow CurrentFlow { get; set; }

		/// <summary>
		/// Strokes played since the level started.
		/// </summary>
		public int Moves { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Null when no node has the tag.
		/// </summary>
		public FlowNode GetNode(string tag)
		{
			return Nodes.FirstOrDefault(n => n.Tag == tag);
		}

		/// <summary>
		/// Removes the node and every edge that touches it, from the graph and from the neighbours.
		/// </summary>
		public void RemoveNode(FlowNode node)
		{
			if (node == null)
				return;

			node.Edges.ToList().ForEach(RemoveEdge);
			Nodes.Remove(node);
		}

		public void RemoveEdge(FlowEdge edge)
		{
			if (edge == null)
				return;

			edge.U.Edges.Remove(edge);
			edge.V.Edges.Remove(edge);
			Edges.Remove(edge);
		}

		/// <summary>
		/// Removes the edge joining a and b, in either direction, if there is one.
		/// </summary>
		public void RemoveEdge(FlowNode a, FlowNode b)
		{
			RemoveEdge(Edges.FirstOrDefault(e => e.IsEdge(a, b)));
		}

		/// <summary>
		/// Deep copy of name, par, nodes, edges and bridges, with start, current and goal colours.
		/// Moves and the current stroke are not copied.
		/// </summary>
		public FlowGraph Clone()
		{
			FlowGraph graph = new FlowGraph(Best);
			graph.Name = Name;

			Dictionary<FlowNode, FlowNode> copies = new Dictionary<FlowNode, FlowNode>();
			foreach (FlowNode node in Nodes)
			{
				FlowNode copy = new FlowNode(node.Tag, node.Position, cloneColor(node.Color));
				copies.Add(node, copy);
				graph.Nodes.Add(copy);
			}

			foreach (FlowEdge edge in Edges)
			{
				FlowEdge copy = new FlowEdge(copies[edge.U], copies[edge.V], cloneColor(edge.Color));
				copy.U.Edges.Add(copy);
				copy.V.Edges.Add(copy);
				graph.Edges.Add(copy);
				foreach (BridgeDescriptor bridge in edge.Bridges)
				{
					copy.Bridges.Add(new BridgeDescriptor { LineT = bridge.LineT, IntersectAngle = bridge.IntersectAngle });
				}
			}

			return graph;
		}

		/// <summary>
		/// Puts every node and edge back to its start colour and forgets the strokes played.
		/// </summary>
		public void Restore()
		{
			CurrentFlow = null;
			Moves = 0;
			Nodes.ForEach(n => { n.IsSelected = false; n.Color.Restore(); });
			Edges.ForEach(e => e.Color.Restore());
		}

		/// <summary>
		/// Makes the colours on the board the ones Restore returns to.
		/// </summary>
		public void SetCurrentStateAsInitialState()
		{
			Nodes.ForEach(n => n.Color.StartColor = n.Color.CurrentColor);
			Edges.ForEach(e => e.Color.StartColor = e.Color.CurrentColor);
		}

		/// <summary>
		/// {"B":best,"N":[nodes],"E":[edges]}, ready for Json.Serialize.
		/// </summary>
		public object GetJson()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("B", Best);
			result.Add("N", Nodes.Select(n => n.GetJson()).ToList());
			result.Add("E", Edges.Select(e => e.GetJson()).ToList());
			return result;
		}

		/// <summary>
		/// Reads "B", then the nodes, then the edges (edges name their nodes by tag, so nodes come
		/// first). Entries missing their keys are skipped.
		/// </summary>
		public static FlowGraph FromJson(JSONNode node)
		{
			FlowGraph graph = new FlowGraph(node["B"] != null ? node["B"].AsInt : 0);

			if (node["N"] != null && node["N"].AsArray != null)
			{
				foreach (JSONNode n in node["N"].AsArray.Childs.Where(FlowNode.IsValidJson))
				{
					graph.Nodes.Add(FlowNode.FromJson(n));
				}
			}

			if (node["E"] != null && node["E"].AsArray != null)
			{
				foreach (JSONNode e in node["E"].AsArray.Childs.Where(FlowEdge.IsValidJson))
				{
					FlowEdge.FromJson(graph, e);
				}
			}

			return graph;
		}

		public override string ToString()
		{
			return string.Format("Graph({0}, B={1}, moves={2})", Name, Best, Moves);
		}

		#endregion

		#region Private methods

		private static FlowColorState cloneColor(FlowColorState color)
		{
			FlowColorState copy = new FlowColorState(color.StartColor, color.GoalColor);
			copy.CurrentColor = color.CurrentColor;
			return copy;
		}

		#endregion
	}
}
