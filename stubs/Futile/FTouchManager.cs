// Stand-in for Futile's touch types and touch manager (project fork: public virtual Update, protected _theSingleTouchable).
using System.Collections.Generic;
using UnityEngine;

public enum FTouchPhase
{
	Began = 0,
	Moved = 1,
	Stationary = 2,
	Ended = 3,
	Canceled = 4,
}

/// <summary>A touch in stage coordinates.</summary>
public class FTouch
{
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int tapCount;
	public FTouchPhase phase;

	public FTouch Copy()
	{
		return (FTouch)MemberwiseClone();
	}
}

public interface FSingleTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}

public interface FMultiTouchableInterface
{
	void HandleMultiTouch(FTouch[] touches);
}

/// <summary>
/// Reads Input touches each Update, converts them to stage coordinates, sends them to every multi-touchable
/// and gives a began touch to the topmost single-touchable that accepts it; that one then gets the rest of it.
/// </summary>
public class FTouchManager
{
	protected FSingleTouchableInterface _theSingleTouchable;
	protected int _theSingleTouchFingerId = -1;
	protected List<FSingleTouchableInterface> _singleTouchables = new List<FSingleTouchableInterface>();
	protected List<FMultiTouchableInterface> _multiTouchables = new List<FMultiTouchableInterface>();

	public FTouchManager()
	{
	}

	public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		if (!_singleTouchables.Contains(touchable)) _singleTouchables.Add(touchable);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		_singleTouchables.Remove(touchable);
		if (_theSingleTouchable == touchable) _theSingleTouchable = null;
	}

	public void AddMultiTouchTarget(FMultiTouchableInterface touchable)
	{
		if (!_multiTouchables.Contains(touchable)) _multiTouchables.Add(touchable);
	}

	public void RemoveMultiTouchTarget(FMultiTouchableInterface touchable)
	{
		_multiTouchables.Remove(touchable);
	}

	public virtual void Update()
	{
		int count = Input.touchCount;
		if (count == 0) return;
		var touches = new FTouch[count];
		for (int i = 0; i < count; i++) touches[i] = ToFTouch(Input.GetTouch(i));
		SendMultiTouch(touches);
		foreach (var touch in touches) SendSingleTouch(touch);
	}

	protected static FTouch ToFTouch(Touch touch)
	{
		var screen = Futile.screen;
		return new FTouch
		{
			fingerId = touch.fingerId,
			position = screen != null ? screen.PixelToStage(touch.position) : touch.position,
			deltaPosition = screen != null ? touch.deltaPosition / screen.displayScale : touch.deltaPosition,
			deltaTime = touch.deltaTime,
			tapCount = touch.tapCount,
			phase = (FTouchPhase)(int)touch.phase,
		};
	}

	protected virtual void SendMultiTouch(FTouch[] touches)
	{
		foreach (var target in _multiTouchables.ToArray())
		{
			if (!_multiTouchables.Contains(target) || !Accepts(target)) continue;
			var copies = new FTouch[touches.Length];
			for (int i = 0; i < touches.Length; i++) copies[i] = touches[i].Copy();
			target.HandleMultiTouch(copies);
		}
	}

	protected virtual void SendSingleTouch(FTouch touch)
	{
		if (touch.phase == FTouchPhase.Began)
		{
			if (_theSingleTouchable != null) return;
			foreach (var target in SortedTopmostFirst())
			{
				if (!_singleTouchables.Contains(target) || !Accepts(target)) continue;
				if (target.HandleSingleTouchBegan(touch.Copy()))
				{
					_theSingleTouchable = target;
					_theSingleTouchFingerId = touch.fingerId;
					break;
				}
			}
			return;
		}
		if (_theSingleTouchable == null || touch.fingerId != _theSingleTouchFingerId) return;
		var owner = _theSingleTouchable;
		switch (touch.phase)
		{
			case FTouchPhase.Moved:
			case FTouchPhase.Stationary:
				owner.HandleSingleTouchMoved(touch.Copy());
				break;
			case FTouchPhase.Ended:
				_theSingleTouchable = null;
				owner.HandleSingleTouchEnded(touch.Copy());
				break;
			case FTouchPhase.Canceled:
				_theSingleTouchable = null;
				owner.HandleSingleTouchCanceled(touch.Copy());
				break;
		}
	}

	/// <summary>Targets that are nodes must be on stage, visible and not under a disabled container.</summary>
	protected static bool Accepts(object target)
	{
		var node = target as FNode;
		if (node == null) return true;
		return node.isOnStage && node.IsAncestryVisible() && node.IsTouchEnabled();
	}

	/// <summary>Single-touchables ordered by draw order, the last drawn first.</summary>
	protected List<FSingleTouchableInterface> SortedTopmostFirst()
	{
		if (Futile.stage != null)
		{
			int index = 0;
			Futile.stage.UpdateDepth(ref index);
		}
		var list = new List<FSingleTouchableInterface>(_singleTouchables);
		var order = new Dictionary<FSingleTouchableInterface, int>();
		for (int i = 0; i < list.Count; i++) order[list[i]] = i;
		list.Sort((a, b) =>
		{
			int da = a is FNode na ? na.depthIndex : -1;
			int db = b is FNode nb ? nb.depthIndex : -1;
			if (da != db) return db.CompareTo(da);
			return order[b].CompareTo(order[a]);
		});
		return list;
	}
}
