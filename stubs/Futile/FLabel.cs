// Stand-in for Futile's FLabel, FTextParams and FLabelAlignment: text with deterministic metrics (fixed glyph width and line height per font).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum FLabelAlignment
{
	Center,
	Left,
	Right,
}

/// <summary>Spacing options of a label; LineWidth (fork addition) word-wraps when above zero.</summary>
public class FTextParams
{
	public float kerningOffset;
	public float lineHeightOffset;
	public float LineWidth;
}

/// <summary>A text node; textRect is glyph count times glyph width by line count times line height.</summary>
public class FLabel : FNode
{
	protected string _fontName;
	protected string _text;
	protected FTextParams _textParams;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;
	protected FLabelAlignment _alignment = FLabelAlignment.Center;
	protected string[] _lines = new string[0];

	public FLabel(string fontName, string text) : this(fontName, text, new FTextParams())
	{
	}

	public FLabel(string fontName, string text, FTextParams textParams)
	{
		_fontName = fontName;
		_textParams = textParams ?? new FTextParams();
		this.text = text;
	}

	public string fontName { get { return _fontName; } }

	public FFont font
	{
		get { return Futile.atlasManager != null ? Futile.atlasManager.GetFontWithName(_fontName) : new FFont(_fontName, _fontName, 0f, 0f); }
	}

	public virtual string text
	{
		get { return _text; }
		set
		{
			_text = value ?? "";
			_lines = WrapLines();
		}
	}

	/// <summary>The text as shown, one entry per line after wrapping.</summary>
	public string[] lines { get { return _lines; } }

	public virtual Color color { get { return _color; } set { _color = value; } }

	public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; } }

	/// <summary>Alignment moves the horizontal anchor: Left 0, Center 0.5, Right 1.</summary>
	public FLabelAlignment alignment
	{
		get { return _alignment; }
		set
		{
			_alignment = value;
			_anchorX = value == FLabelAlignment.Left ? 0f : value == FLabelAlignment.Right ? 1f : 0.5f;
		}
	}

	private float GlyphAdvance { get { return font.glyphWidth + _textParams.kerningOffset; } }
	private float LineAdvance { get { return font.lineHeight + _textParams.lineHeightOffset; } }

	private float LineWidthOf(string line)
	{
		return line.Length == 0 ? 0f : line.Length * font.glyphWidth + (line.Length - 1) * _textParams.kerningOffset;
	}

	private string[] WrapLines()
	{
		var result = new List<string>();
		foreach (var raw in _text.Replace("\r", "").Split('\n'))
		{
			if (_textParams.LineWidth <= 0f)
			{
				result.Add(raw);
				continue;
			}
			var current = new StringBuilder();
			foreach (var word in raw.Split(' '))
			{
				string candidate = current.Length == 0 ? word : current + " " + word;
				if (current.Length > 0 && LineWidthOf(candidate) > _textParams.LineWidth)
				{
					result.Add(current.ToString());
					current.Clear().Append(word);
				}
				else
				{
					current.Clear().Append(candidate);
				}
			}
			result.Add(current.ToString());
		}
		return result.ToArray();
	}

	/// <summary>The text's rectangle in local coordinates (never zero-sized).</summary>
	public Rect textRect
	{
		get
		{
			float w = font.glyphWidth;
			foreach (var line in _lines) w = Math.Max(w, LineWidthOf(line));
			float h = Math.Max(1, _lines.Length) * LineAdvance;
			if (h <= 0f) h = font.lineHeight;
			return new Rect(-_anchorX * w, -_anchorY * h, w, h);
		}
	}

	public Rect localRect { get { return textRect; } }
}
