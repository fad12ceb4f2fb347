using System.Linq;
using UnityEngine;

namespace ColorFlowGame.Model.Generator
{
	/// <summary>
	/// Grid layout for the hand-built levels and board-wide geometry: centring and the bridges
	/// drawn where two pipes cross.
	/// </summary>
	public class GraphPositioning
	{
		/// <summary>
		/// Board width the columns share; the level files span about the same.
		/// </summary>
		public const float cBoardWidth = 240f;

		float mColumnSpacing;
		float mRowSpacing;
		int mColumns;

		/// <summary>
		/// Spacing comes from the column count alone: the width split in columns across, and
		/// the height (the width unless given) split in as many steps down.
		/// </summary>
		public GraphPositioning(int columns, float height = cBoardWidth)
		{
			mColumns = columns;
			mColumnSpacing = cBoardWidth / columns;
			mRowSpacing = height / columns;
		}

		/// <summary>
		/// Position of a grid point; columns are centred on x = 0 and the rows of each column on
		/// y = 0, row 0 at the top.
		/// </summary>
		public Vector2 GetPosition(int column, int row, int rowsInThisColumn)
		{
			return new Vector2((column - (mColumns - 1) / 2f) * mColumnSpacing,
				((rowsInThisColumn - 1) / 2f - row) * mRowSpacing);
		}

		/// <summary>
		/// Moves every node so the nodes' bounding box is centred on the origin.
		/// </summary>
		public static void CenterGraph(FlowGraph graph)
		{
			if (graph.Nodes.Count == 0)
				return;

			float minX = graph.Nodes.Min(n => n.Position.x);
			float maxX = graph.Nodes.Max(n => n.Position.x);
			float minY = graph.Nodes.Min(n => n.Position.y);
			float maxY = graph.Nodes.Max(n => n.Position.y);
			Vector2 shift = new Vector2((minX + maxX) / 2f, (minY + maxY) / 2f);

			graph.Nodes.ForEach(n => n.Position = n.Position - shift);
		}

		/// <summary>
		/// Replaces every edge's bridges. Where two edges with no common end cross, the later edge
		/// (drawn on top) gets a bridge. LineT is the crossing's fraction along that edge, measured
		/// from its end with the smaller x as the edge view draws it; IntersectAngle is the signed
		/// angle in degrees from that direction to the other edge's U to V direction.
		/// </summary>
		public static void ComputeBridges(FlowGraph graph)
		{
			graph.Edges.ForEach(e => e.Bridges.Clear());

			for (int j = 1; j < graph.Edges.Count; j++)
			{
				FlowEdge top = graph.Edges[j];
				Vector2 start = top.U.Position;
				Vector2 end = top.V.Position;
				if (start.x > end.x)
				{
					start = top.V.Position;
					end = top.U.Position;
				}
				Vector2 direction = end - start;

				for (int i = 0; i < j; i++)
				{
					FlowEdge under = graph.Edges[i];
					if (under.HasNode(top.U) || under.HasNode(top.V))
						continue;

					Vector2 otherStart = under.U.Position;
					Vector2 otherDirection = under.V.Position - otherStart;
					float denominator = cross(direction, otherDirection);
					if (Mathf.Abs(denominator) < 0.0001f)
						continue;

					Vector2 offset = otherStart - start;
					float t = cross(offset, otherDirection) / denominator;
					float s = cross(offset, direction) / denominator;
					if (t <= 0f || t >= 1f || s <= 0f || s >= 1f)
						continue;

					float angle = Mathf.Atan2(denominator, Vector2.Dot(direction, otherDirection)) * Mathf.Rad2Deg;
					top.Bridges.Add(new BridgeDescriptor { LineT = t, IntersectAngle = angle });
				}
			}
		}

		static float cross(Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}
	}
}
