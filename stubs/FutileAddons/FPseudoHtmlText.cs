// Stand-in for the FPseudoHtmlText add-on: text with <style text-color='#hex'> runs, laid out as wrapped FLabel lines.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public enum PseudoHtmlTextAlign
{
	left,
	center,
	right
}

/// <summary>
/// Builds one FLabel per run of same-coloured text on each line, wrapping words at maxWidth. The
/// block is centred on the container's origin; lineHeight scales the line spacing. Tags other than
/// style are dropped, their text kept.
/// </summary>
public class FPseudoHtmlText : FContainer
{
	static readonly Regex sTag = new Regex("<(/?)([a-zA-Z]+)([^>]*)>");
	static readonly Regex sTextColor = new Regex("text-color\\s*=\\s*['\"]?#([0-9a-fA-F]+)");

	class Piece
	{
		public string text;
		public Color? color;
		public bool lineBreak;
	}

	readonly string _font;
	readonly FTextParams _textParams;

	public FPseudoHtmlText(string fontName, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign align, float lineHeight, object actionsTarget)
	{
		_font = fontName;
		// Lines are wrapped here, so the labels themselves do not wrap.
		_textParams = new FTextParams();
		if (textParams != null)
		{
			_textParams.kerningOffset = textParams.kerningOffset;
			_textParams.lineHeightOffset = textParams.lineHeightOffset;
		}

		List<List<Piece>> lines = Wrap(Split(text), maxWidth);
		List<List<FLabel>> lineLabels = new List<List<FLabel>>();
		float lineStep = 0f;
		foreach (List<Piece> line in lines)
		{
			List<FLabel> labels = new List<FLabel>();
			int i = 0;
			while (i < line.Count)
			{
				string run = line[i].text;
				Color? color = line[i].color;
				for (i++; i < line.Count && line[i].color == color; i++)
				{
					run += line[i].text;
				}
				FLabel label = NewLabel(run);
				if (color.HasValue)
				{
					label.color = color.Value;
				}
				labels.Add(label);
			}
			lineStep = Math.Max(lineStep, NewLabel("A").textRect.height * lineHeight);
			lineLabels.Add(labels);
		}

		float top = lineStep * lineLabels.Count / 2f;
		for (int l = 0; l < lineLabels.Count; l++)
		{
			float width = 0f;
			foreach (FLabel label in lineLabels[l])
			{
				width += label.textRect.width;
			}
			float x = align == PseudoHtmlTextAlign.left ? -maxWidth / 2f
				: align == PseudoHtmlTextAlign.right ? maxWidth / 2f - width
				: -width / 2f;
			foreach (FLabel label in lineLabels[l])
			{
				label.alignment = FLabelAlignment.Left;
				label.x = x;
				label.y = top - lineStep * (l + 0.5f);
				AddChild(label);
				x += label.textRect.width;
			}
		}
	}

	FLabel NewLabel(string text)
	{
		return new FLabel(_font, text, _textParams);
	}

	/// <summary>Words (each with its trailing spaces) and line breaks, with the colour of their
	/// style tag.</summary>
	static List<Piece> Split(string markup)
	{
		List<Piece> pieces = new List<Piece>();
		Stack<Color?> colors = new Stack<Color?>();
		Color? color = null;
		int at = 0;
		foreach (Match tag in sTag.Matches(markup))
		{
			AddWords(pieces, markup.Substring(at, tag.Index - at), color);
			at = tag.Index + tag.Length;
			if (!tag.Groups[2].Value.Equals("style", StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			if (tag.Groups[1].Value == "/")
			{
				color = colors.Count > 0 ? colors.Pop() : null;
				continue;
			}
			colors.Push(color);
			Match hex = sTextColor.Match(tag.Groups[3].Value);
			if (hex.Success)
			{
				color = ParseColor(hex.Groups[1].Value);
			}
		}
		AddWords(pieces, markup.Substring(at), color);
		return pieces;
	}

	static void AddWords(List<Piece> pieces, string text, Color? color)
	{
		string[] lines = text.Split('\n');
		for (int l = 0; l < lines.Length; l++)
		{
			if (l > 0)
			{
				pieces.Add(new Piece { lineBreak = true });
			}
			foreach (Match word in Regex.Matches(lines[l], "\\S*\\s*"))
			{
				if (word.Length > 0)
				{
					pieces.Add(new Piece { text = word.Value, color = color });
				}
			}
		}
	}

	/// <summary>#RRGGBB as a number (so leading zeros may be missing), or #RRGGBBAA.</summary>
	static Color ParseColor(string hex)
	{
		uint value = Convert.ToUInt32(hex, 16);
		float alpha = 1f;
		if (hex.Length > 6)
		{
			alpha = (value & 0xff) / 255f;
			value >>= 8;
		}
		return new Color(((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f, alpha);
	}

	/// <summary>Breaks lines between words only: pieces not ending in a space stay with the
	/// next one.</summary>
	List<List<Piece>> Wrap(List<Piece> pieces, float maxWidth)
	{
		List<List<Piece>> lines = new List<List<Piece>>();
		List<Piece> line = new List<Piece>();
		List<Piece> word = new List<Piece>();
		float width = 0f;
		for (int i = 0; i <= pieces.Count; i++)
		{
			Piece piece = i < pieces.Count ? pieces[i] : null;
			if (piece != null && !piece.lineBreak)
			{
				word.Add(piece);
				if (!char.IsWhiteSpace(piece.text[piece.text.Length - 1]) && i + 1 < pieces.Count)
				{
					continue;
				}
			}
			if (word.Count > 0)
			{
				string text = string.Concat(word.ConvertAll(w => w.text));
				if (line.Count > 0 && width + NewLabel(text.TrimEnd()).textRect.width > maxWidth)
				{
					lines.Add(line);
					line = new List<Piece>();
					width = 0f;
				}
				line.AddRange(word);
				width += NewLabel(text).textRect.width;
				word.Clear();
			}
			if (piece == null || piece.lineBreak)
			{
				lines.Add(line);
				line = new List<Piece>();
				width = 0f;
			}
		}
		return lines;
	}
}
