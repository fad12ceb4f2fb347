// Stand-in for Futile's FNode: scene-graph node with real transform math, stage events, touch and update registration.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the display tree. Futile's rotation is clockwise in degrees; the stage has y up.
/// </summary>
public class FNode
{
	protected float _x;
	protected float _y;
	protected float _scaleX = 1f;
	protected float _scaleY = 1f;
	protected float _rotation;
	protected float _alpha = 1f;
	protected bool _isVisible = true;
	protected FContainer _container;
	protected FStage _stage;
	protected bool _isOnStage;

	private bool mWantsSingleTouch;
	private bool mWantsMultiTouch;
	private FTouchManager mSingleTouchManager;
	private FTouchManager mMultiTouchManager;
	private readonly List<Action> mUpdateHandlers = new List<Action>();
	private bool mUpdatesHooked;
	private Futile.FutileUpdateDelegate mUpdateRelay;

	/// <summary>Depth-first draw index in the stage (later drawn = higher), refreshed by FContainer.UpdateDepth.</summary>
	internal int depthIndex;

	public FNode()
	{
	}

	public virtual float x { get { return _x; } set { _x = value; } }
	public virtual float y { get { return _y; } set { _y = value; } }
	public virtual float scaleX { get { return _scaleX; } set { _scaleX = value; } }
	public virtual float scaleY { get { return _scaleY; } set { _scaleY = value; } }
	public virtual float rotation { get { return _rotation; } set { _rotation = value; } }
	public virtual float alpha { get { return _alpha; } set { _alpha = Math.Max(0f, Math.Min(1f, value)); } }
	public virtual bool isVisible { get { return _isVisible; } set { _isVisible = value; } }

	public virtual float scale
	{
		get { return _scaleX; }
		set
		{
			scaleX = value;
			scaleY = value;
		}
	}

	public FContainer container { get { return _container; } }
	public FStage stage { get { return _stage; } }
	public bool isOnStage { get { return _isOnStage; } }

	/// <summary>Alpha multiplied through the ancestors.</summary>
	public float concatenatedAlpha
	{
		get
		{
			float a = _alpha;
			for (var c = _container; c != null; c = c._container) a *= c._alpha;
			return a;
		}
	}

	/// <summary>True when this node and every ancestor are visible.</summary>
	public bool IsAncestryVisible()
	{
		for (FNode n = this; n != null; n = n._container)
		{
			if (!n._isVisible) return false;
		}
		return true;
	}

	public void SetPosition(float newX, float newY)
	{
		x = newX;
		y = newY;
	}

	public void SetPosition(Vector2 position)
	{
		x = position.x;
		y = position.y;
	}

	public Vector2 GetPosition()
	{
		return new Vector2(x, y);
	}

	/// <summary>Maps a point of this node's space into its container's space.</summary>
	public Vector2 LocalToParent(Vector2 p)
	{
		float sx = p.x * _scaleX;
		float sy = p.y * _scaleY;
		float rad = _rotation * Mathf.Deg2Rad;
		float cos = (float)Math.Cos(rad);
		float sin = (float)Math.Sin(rad);
		return new Vector2(_x + sx * cos + sy * sin, _y - sx * sin + sy * cos);
	}

	/// <summary>Maps a point of the container's space into this node's space.</summary>
	public Vector2 ParentToLocal(Vector2 p)
	{
		float dx = p.x - _x;
		float dy = p.y - _y;
		float rad = _rotation * Mathf.Deg2Rad;
		float cos = (float)Math.Cos(rad);
		float sin = (float)Math.Sin(rad);
		float rx = dx * cos - dy * sin;
		float ry = dx * sin + dy * cos;
		return new Vector2(_scaleX == 0f ? 0f : rx / _scaleX, _scaleY == 0f ? 0f : ry / _scaleY);
	}

	/// <summary>Maps a local point to stage (global) coordinates.</summary>
	public Vector2 LocalToGlobal(Vector2 localVector)
	{
		var p = localVector;
		for (FNode n = this; n != null; n = n._container) p = n.LocalToParent(p);
		return p;
	}

	/// <summary>Maps a stage (global) point to this node's coordinates.</summary>
	public Vector2 GlobalToLocal(Vector2 globalVector)
	{
		var chain = new List<FNode>();
		for (FNode n = this; n != null; n = n._container) chain.Add(n);
		var p = globalVector;
		for (int i = chain.Count - 1; i >= 0; i--) p = chain[i].ParentToLocal(p);
		return p;
	}

	public Vector2 LocalToStage(Vector2 localVector) { return LocalToGlobal(localVector); }
	public Vector2 StageToLocal(Vector2 globalVector) { return GlobalToLocal(globalVector); }

	/// <summary>Maps a screen pixel position (origin bottom-left) to this node's coordinates.</summary>
	public Vector2 ScreenToLocal(Vector2 screenVector)
	{
		return GlobalToLocal(Futile.screen.PixelToStage(screenVector));
	}

	public void MoveToFront()
	{
		if (_container != null) _container.AddChild(this);
	}

	public void MoveToBack()
	{
		if (_container != null) _container.AddChildAtIndex(this, 0);
	}

	public void RemoveFromContainer()
	{
		if (_container != null) _container.RemoveChild(this);
	}

	public virtual void HandleAddedToStage()
	{
	}

	public virtual void HandleRemovedFromStage()
	{
	}

	public virtual void HandleAddedToContainer(FContainer container)
	{
	}

	public virtual void HandleRemovedFromContainer()
	{
	}

	internal void SetContainer(FContainer newContainer)
	{
		_container = newContainer;
	}

	/// <summary>Puts this subtree on or off the stage, keeping registrations in step and raising the Handle* events.</summary>
	internal void SetOnStage(FStage newStage, bool onStage)
	{
		if (_isOnStage == onStage) return;
		_isOnStage = onStage;
		_stage = onStage ? newStage : null;
		if (onStage)
		{
			RegisterAll();
			HandleAddedToStage();
		}
		else
		{
			UnregisterAll();
			HandleRemovedFromStage();
		}
		if (this is FContainer c) c.SetChildrenOnStage(newStage, onStage);
	}

	/// <summary>The touch manager this node registers with: the nearest ancestor's child manager, else Futile's.</summary>
	protected FTouchManager ResolveTouchManager()
	{
		for (var c = _container; c != null; c = c.container)
		{
			var m = c.ChildTouchManager;
			if (m != null) return m;
		}
		return Futile.touchManager;
	}

	private void RegisterAll()
	{
		if (mWantsSingleTouch) RegisterSingle();
		if (mWantsMultiTouch) RegisterMulti();
		if (mUpdateHandlers.Count > 0) HookUpdates();
	}

	private void UnregisterAll()
	{
		UnregisterSingle();
		UnregisterMulti();
		UnhookUpdates();
	}

	private void RegisterSingle()
	{
		if (mSingleTouchManager != null || !(this is FSingleTouchableInterface target)) return;
		mSingleTouchManager = ResolveTouchManager();
		if (mSingleTouchManager != null) mSingleTouchManager.AddSingleTouchTarget(target);
	}

	private void UnregisterSingle()
	{
		if (mSingleTouchManager == null) return;
		mSingleTouchManager.RemoveSingleTouchTarget(this as FSingleTouchableInterface);
		mSingleTouchManager = null;
	}

	private void RegisterMulti()
	{
		if (mMultiTouchManager != null || !(this is FMultiTouchableInterface target)) return;
		mMultiTouchManager = ResolveTouchManager();
		if (mMultiTouchManager != null) mMultiTouchManager.AddMultiTouchTarget(target);
	}

	private void UnregisterMulti()
	{
		if (mMultiTouchManager == null) return;
		mMultiTouchManager.RemoveMultiTouchTarget(this as FMultiTouchableInterface);
		mMultiTouchManager = null;
	}

	public void EnableSingleTouch()
	{
		mWantsSingleTouch = true;
		if (_isOnStage) RegisterSingle();
	}

	public void DisableSingleTouch()
	{
		mWantsSingleTouch = false;
		UnregisterSingle();
	}

	public void EnableMultiTouch()
	{
		mWantsMultiTouch = true;
		if (_isOnStage) RegisterMulti();
	}

	public void DisableMultiTouch()
	{
		mWantsMultiTouch = false;
		UnregisterMulti();
	}

	/// <summary>Runs the handler every frame while this node is on the stage.</summary>
	public void ListenForUpdate(Action handler)
	{
		if (mUpdateHandlers.Contains(handler)) return;
		mUpdateHandlers.Add(handler);
		if (_isOnStage) HookUpdates();
	}

	public void RemoveListenForUpdate()
	{
		UnhookUpdates();
		mUpdateHandlers.Clear();
	}

	private void HookUpdates()
	{
		if (mUpdatesHooked || Futile.instance == null) return;
		mUpdatesHooked = true;
		if (mUpdateRelay == null) mUpdateRelay = RelayUpdate;
		Futile.instance.SignalUpdate += mUpdateRelay;
	}

	private void UnhookUpdates()
	{
		if (!mUpdatesHooked) return;
		mUpdatesHooked = false;
		if (Futile.instance != null) Futile.instance.SignalUpdate -= mUpdateRelay;
	}

	/// <summary>Runs the handlers; a node taken off the stage earlier in the same frame is skipped.</summary>
	private void RelayUpdate()
	{
		foreach (var h in mUpdateHandlers.ToArray())
		{
			if (!mUpdatesHooked) return;
			h();
		}
	}

	/// <summary>True when this node and all ancestors take touches (no FContainer on the way has IsEnabled off).</summary>
	internal bool IsTouchEnabled()
	{
		for (FNode n = this; n != null; n = n._container)
		{
			if (n is FContainer c && !c.IsEnabled) return false;
		}
		return true;
	}
}
