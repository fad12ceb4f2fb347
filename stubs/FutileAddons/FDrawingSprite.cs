// Stand-in for the FDrawingSprite add-on: a sprite that records lines and rectangles (nothing is rasterised here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>How two line segments are joined.</summary>
public enum FTDrawingJointStyle
{
	MITER
}

/// <summary>
/// A sprite drawn with pen commands. The current line colour, thickness and joint style apply to
/// the shapes recorded after them; Clear forgets every shape.
/// </summary>
public class FDrawingSprite : FSprite
{
	enum ShapeKind { Line, Rect, FillRect }

	struct Shape
	{
		public ShapeKind kind;
		public Vector2 from;
		public Vector2 to;
		public Color color;
		public float thickness;
		public FTDrawingJointStyle joint;
	}

	readonly List<Shape> _shapes = new List<Shape>();
	Color _lineColor = Color.white;
	float _lineThickness = 1f;
	FTDrawingJointStyle _jointStyle = FTDrawingJointStyle.MITER;
	Vector2 _pen;

	public FDrawingSprite(string elementName) : base(elementName)
	{
	}

	public void Clear()
	{
		_shapes.Clear();
		_pen = Vector2.zero;
	}

	public void SetLineColor(Color color)
	{
		_lineColor = color;
	}

	public void SetLineThickness(float thickness)
	{
		_lineThickness = thickness;
	}

	public void SetLineJointStyle(FTDrawingJointStyle style)
	{
		_jointStyle = style;
	}

	/// <summary>Outline of the rectangle whose top-left corner is topLeft (y up, so it extends
	/// downwards).</summary>
	public void DrawRect(Vector2 topLeft, Vector2 size)
	{
		Record(ShapeKind.Rect, topLeft, new Vector2(topLeft.x + size.x, topLeft.y - size.y));
	}

	/// <summary>The rectangle filled with the line colour.</summary>
	public void DrawFillRect(Vector2 topLeft, Vector2 size)
	{
		Record(ShapeKind.FillRect, topLeft, new Vector2(topLeft.x + size.x, topLeft.y - size.y));
	}

	public void MoveTo(float x, float y)
	{
		_pen = new Vector2(x, y);
	}

	public void LineTo(float x, float y)
	{
		Vector2 to = new Vector2(x, y);
		Record(ShapeKind.Line, _pen, to);
		_pen = to;
	}

	void Record(ShapeKind kind, Vector2 from, Vector2 to)
	{
		_shapes.Add(new Shape { kind = kind, from = from, to = to, color = _lineColor, thickness = _lineThickness, joint = _jointStyle });
	}
}
