// Stand-in helper (not a Futile API): prints the visible display tree as text, for the host and tests.
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One line per shown node, indented by depth: type name, stage position rounded, then the label text
/// in quotes or the sprite's element name in brackets; a button shows its label text and hides its parts.
/// </summary>
public static class FStagePrinter
{
	public static string Print(FContainer root)
	{
		var sb = new StringBuilder();
		if (root != null) PrintNode(sb, root, 0);
		return sb.ToString();
	}

	/// <summary>True when the node and its ancestors are visible and not fully transparent.</summary>
	public static bool IsShown(FNode node)
	{
		return node.IsAncestryVisible() && node.concatenatedAlpha > 0.01f;
	}

	private static void PrintNode(StringBuilder sb, FNode node, int depth)
	{
		if (!node.isVisible || node.alpha <= 0.01f) return;
		var pos = node.LocalToGlobal(Vector2.zero);
		sb.Append(' ', depth * 2).Append(node.GetType().Name)
			.Append(string.Format(CultureInfo.InvariantCulture, " ({0},{1})", Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)));
		if (node is FButton button)
		{
			if (button.label != null) sb.Append(" \"").Append(button.label.text.Replace("\n", "\\n")).Append('"');
			else if (button.sprite != null && button.sprite.element != null) sb.Append(" [").Append(button.sprite.element.name).Append(']');
			if (!button.isEnabled) sb.Append(" disabled");
		}
		else if (node is FLabel label)
		{
			sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		}
		else if (node is FSprite sprite && sprite.element != null)
		{
			sb.Append(" [").Append(sprite.element.name).Append(']');
		}
		if (node.concatenatedAlpha < 0.99f) sb.Append(string.Format(CultureInfo.InvariantCulture, " a={0:0.00}", node.concatenatedAlpha));
		sb.Append('\n');
		if (node is FContainer container && !(node is FButton))
		{
			foreach (var child in container.children.ToArray()) PrintNode(sb, child, depth + 1);
		}
	}
}
