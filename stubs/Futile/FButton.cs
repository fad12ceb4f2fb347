// Stand-in for Futile's FButton: a sprite (and optional label) that claims touches inside its hitRect and signals press and release.
using UnityEngine;

/// <summary>
/// A touch that begins inside hitRect (in the sprite's coordinates) is claimed and raises SignalPress;
/// ending inside (hitRect grown by expansionAmount) plays the click sound and raises SignalRelease,
/// ending outside raises SignalReleaseOutside, a cancel raises nothing.
/// </summary>
public class FButton : FContainer, FSingleTouchableInterface
{
	public delegate void ButtonSignalDelegate(FButton button);

	public event ButtonSignalDelegate SignalPress;
	public event ButtonSignalDelegate SignalRelease;
	public event ButtonSignalDelegate SignalReleaseOutside;

	protected FSprite _sprite;
	protected FLabel _label;
	protected FAtlasElement _upElement;
	protected FAtlasElement _downElement;
	protected FAtlasElement _overElement;
	protected string _clickSoundName;
	protected Rect _hitRect;
	protected bool _isEnabled = true;
	protected bool _isTouchDown;

	public float expansionAmount = 10f;

	public FButton(string upElementName, string downElementName = null, string overElementName = null, string clickSoundName = null)
	{
		_sprite = new FSprite(upElementName);
		_upElement = _sprite.element;
		_downElement = downElementName != null ? FindElement(downElementName) : _upElement;
		_overElement = overElementName != null ? FindElement(overElementName) : _upElement;
		_clickSoundName = clickSoundName;
		AddChild(_sprite);
		_hitRect = _sprite.textureRect;
		EnableSingleTouch();
		ListenForUpdate(HandleUpdate);
	}

	private static FAtlasElement FindElement(string name)
	{
		// Before Futile is initialised, this stub makes a blank element of the default size,
		// whereas Futile always looks the name up in its atlas manager and so fails there.
		return Futile.atlasManager != null ? Futile.atlasManager.GetElementWithName(name) : new FAtlasElement(name, FAtlasElement.DefaultSize, FAtlasElement.DefaultSize);
	}

	public FSprite sprite { get { return _sprite; } }
	public FLabel label { get { return _label; } }
	public FAtlasElement upElement { get { return _upElement; } }
	public FAtlasElement downElement { get { return _downElement; } }
	public Rect hitRect { get { return _hitRect; } set { _hitRect = value; } }
	public bool isTouchDown { get { return _isTouchDown; } }

	public bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			if (!value && _isTouchDown)
			{
				_isTouchDown = false;
				_sprite.element = _upElement;
			}
		}
	}

	public FLabel AddLabel(string fontName, string text, Color color)
	{
		if (_label != null) RemoveChild(_label);
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	/// <summary>Runs every frame while the button is on the stage.</summary>
	protected virtual void HandleUpdate()
	{
	}

	private bool Inside(FTouch touch, float expansion)
	{
		var p = _sprite.GlobalToLocal(touch.position);
		var r = _hitRect;
		return p.x >= r.xMin - expansion && p.x <= r.xMax + expansion && p.y >= r.yMin - expansion && p.y <= r.yMax + expansion;
	}

	public virtual bool HandleSingleTouchBegan(FTouch touch)
	{
		_isTouchDown = false;
		if (!_isEnabled || !IsAncestryVisible()) return false;
		if (!Inside(touch, 0f)) return false;
		_isTouchDown = true;
		_sprite.element = _downElement;
		SignalPress?.Invoke(this);
		return true;
	}

	public virtual void HandleSingleTouchMoved(FTouch touch)
	{
		_sprite.element = Inside(touch, expansionAmount) ? _downElement : _upElement;
	}

	public virtual void HandleSingleTouchEnded(FTouch touch)
	{
		_isTouchDown = false;
		_sprite.element = _upElement;
		if (Inside(touch, expansionAmount))
		{
			if (_clickSoundName != null) FSoundManager.PlaySound(_clickSoundName);
			SignalRelease?.Invoke(this);
		}
		else
		{
			SignalReleaseOutside?.Invoke(this);
		}
	}

	public virtual void HandleSingleTouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		_sprite.element = _upElement;
	}
}
