// Stand-in for Futile's FAtlasManager, FAtlasElement and FFont: every element name answers a blank element with a default size.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named image region; blank elements are DefaultSize points square.</summary>
public class FAtlasElement
{
	public const float DefaultSize = 32f;

	public string name;
	public Vector2 sourceSize;
	public Rect sourceRect;
	public Texture texture;

	public FAtlasElement(string name, float width, float height)
	{
		this.name = name;
		sourceSize = new Vector2(width, height);
		sourceRect = new Rect(0f, 0f, width, height);
	}
}

/// <summary>A loaded font: deterministic glyph metrics derived from its name.</summary>
public class FFont
{
	public string name;
	public string elementName;
	public float offsetX;
	public float offsetY;
	/// <summary>Width of every glyph, in points.</summary>
	public float glyphWidth;
	/// <summary>Height of one line, in points.</summary>
	public float lineHeight;

	public FFont(string name, string elementName, float offsetX, float offsetY)
	{
		this.name = name;
		this.elementName = elementName;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		string lower = (name ?? "").ToLowerInvariant();
		float factor = lower.Contains("xxl") ? 2.5f : lower.Contains("big") ? 1.5f : 1f;
		glyphWidth = 8f * factor;
		lineHeight = 16f * factor;
	}
}

/// <summary>Raised by Futile for a missing element or font.</summary>
public class FutileException : Exception
{
	public FutileException(string message) : base(message)
	{
	}
}

/// <summary>
/// Keeps the loaded atlas, image and font names. The atlases' contents are unknown here, so any element
/// name is answered with a cached blank element, except a URL (a name with "://"): such an element exists
/// only once loaded with LoadAtlasFromTexture, and asking for it before throws FutileException as Futile does.
/// </summary>
public class FAtlasManager
{
	private readonly List<string> mAtlases = new List<string>();
	private readonly Dictionary<string, FAtlasElement> mElements = new Dictionary<string, FAtlasElement>();
	private readonly Dictionary<string, FFont> mFonts = new Dictionary<string, FFont>();

	public void LoadAtlas(string atlasPath)
	{
		if (!mAtlases.Contains(atlasPath)) mAtlases.Add(atlasPath);
	}

	public void LoadImage(string imagePath)
	{
		if (!mElements.ContainsKey(imagePath)) mElements[imagePath] = new FAtlasElement(imagePath, FAtlasElement.DefaultSize, FAtlasElement.DefaultSize);
	}

	public void LoadAtlasFromTexture(string name, Texture texture)
	{
		var element = new FAtlasElement(name, texture != null && texture.width > 0 ? texture.width : FAtlasElement.DefaultSize,
			texture != null && texture.height > 0 ? texture.height : FAtlasElement.DefaultSize);
		element.texture = texture;
		mElements[name] = element;
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
	{
		mFonts[name] = new FFont(name, elementName, offsetX, offsetY);
	}

	public bool DoesContainAtlas(string name) { return mAtlases.Contains(name); }

	public bool DoesContainElementWithName(string elementName) { return mElements.ContainsKey(elementName); }

	public bool DoesContainFontWithName(string fontName) { return mFonts.ContainsKey(fontName); }

	public FAtlasElement GetElementWithName(string elementName)
	{
		if (elementName == null) elementName = "";
		if (!mElements.TryGetValue(elementName, out var element))
		{
			if (elementName.Contains("://")) throw new FutileException("Couldn't find element named '" + elementName + "'");
			element = new FAtlasElement(elementName, FAtlasElement.DefaultSize, FAtlasElement.DefaultSize);
			mElements[elementName] = element;
		}
		return element;
	}

	public FFont GetFontWithName(string fontName)
	{
		if (fontName == null) fontName = "";
		if (!mFonts.TryGetValue(fontName, out var font))
		{
			font = new FFont(fontName, fontName, 0f, 0f);
			mFonts[fontName] = font;
		}
		return font;
	}
}
