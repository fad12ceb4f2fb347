// Stand-in for the jalriNor FSpeechBubble add-on: a bordered box with a pointer, drawn with an FDrawingSprite behind its children.
using UnityEngine;

namespace jalriNor
{
	/// <summary>
	/// A box of the given size centred on the bubble, with a border and, when the pointer lies
	/// outside the box, a wedge from the nearest side to it. Children are drawn over it.
	/// </summary>
	public class FSpeechBubble : FContainer
	{
		readonly FDrawingSprite _drawing = new FDrawingSprite("my-white");
		Color _backgroundColor = Color.white;
		Color _borderColor = Color.black;
		float _borderThickness;
		float _width;
		float _height;
		Vector2 _pointer;

		public FSpeechBubble()
		{
			AddChild(_drawing);
		}

		public Color backgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				_backgroundColor = value;
				Redraw();
			}
		}

		public void SetSizeAndPointer(float width, float height, Vector2 pointer, float borderThickness, Color borderColor)
		{
			_width = width;
			_height = height;
			_pointer = pointer;
			_borderThickness = borderThickness;
			_borderColor = borderColor;
			Redraw();
		}

		void Redraw()
		{
			Vector2 topLeft = new Vector2(-_width / 2f, _height / 2f);
			Vector2 size = new Vector2(_width, _height);
			_drawing.Clear();
			_drawing.SetLineColor(_backgroundColor);
			_drawing.DrawFillRect(topLeft, size);
			_drawing.SetLineColor(_borderColor);
			_drawing.SetLineThickness(_borderThickness);
			_drawing.DrawRect(topLeft, size);

			if (Mathf.Abs(_pointer.x) <= _width / 2f && Mathf.Abs(_pointer.y) <= _height / 2f)
			{
				return;
			}
			// The wedge starts on the side the pointer is beyond, a quarter of that side wide.
			bool vertical = Mathf.Abs(_pointer.y) - _height / 2f >= Mathf.Abs(_pointer.x) - _width / 2f;
			if (vertical)
			{
				float y = Mathf.Sign(_pointer.y) * _height / 2f;
				float x = Mathf.Max(-_width / 2f, Mathf.Min(_width / 2f, _pointer.x));
				_drawing.MoveTo(x - _width / 8f, y);
				_drawing.LineTo(_pointer.x, _pointer.y);
				_drawing.LineTo(x + _width / 8f, y);
			}
			else
			{
				float x = Mathf.Sign(_pointer.x) * _width / 2f;
				float y = Mathf.Max(-_height / 2f, Mathf.Min(_height / 2f, _pointer.y));
				_drawing.MoveTo(x, y - _height / 8f);
				_drawing.LineTo(_pointer.x, _pointer.y);
				_drawing.LineTo(x, y + _height / 8f);
			}
		}
	}
}
