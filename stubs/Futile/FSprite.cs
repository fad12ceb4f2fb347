// Stand-in for Futile's FSprite: shows an atlas element; sizes come from the element, nothing is drawn.
using UnityEngine;

/// <summary>A node showing one atlas element, centred on its anchor.</summary>
public class FSprite : FNode
{
	protected FAtlasElement _element;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;

	protected FSprite()
	{
	}

	public FSprite(string elementName)
	{
		SetElementByName(elementName);
	}

	public FSprite(FAtlasElement element)
	{
		this.element = element;
	}

	/// <summary>Stand-in for when Futile was not initialised: a blank element of the default size.</summary>
	protected static FAtlasElement FindElement(string elementName)
	{
		return Futile.atlasManager != null
			? Futile.atlasManager.GetElementWithName(elementName)
			: new FAtlasElement(elementName, FAtlasElement.DefaultSize, FAtlasElement.DefaultSize);
	}

	public void SetElementByName(string elementName)
	{
		element = FindElement(elementName);
	}

	public virtual FAtlasElement element
	{
		get { return _element; }
		set { _element = value; }
	}

	public virtual Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; } }

	public void SetAnchor(float newX, float newY)
	{
		_anchorX = newX;
		_anchorY = newY;
	}

	/// <summary>The element's rectangle in local coordinates (never zero-sized).</summary>
	public virtual Rect textureRect
	{
		get
		{
			float w = _element != null && _element.sourceSize.x > 0f ? _element.sourceSize.x : FAtlasElement.DefaultSize;
			float h = _element != null && _element.sourceSize.y > 0f ? _element.sourceSize.y : FAtlasElement.DefaultSize;
			return new Rect(-_anchorX * w, -_anchorY * h, w, h);
		}
	}

	public virtual Rect localRect { get { return textureRect; } }

	public virtual float width
	{
		get { return _scaleX * textureRect.width; }
		set { _scaleX = value / textureRect.width; }
	}

	public virtual float height
	{
		get { return _scaleY * textureRect.height; }
		set { _scaleY = value / textureRect.height; }
	}
}
