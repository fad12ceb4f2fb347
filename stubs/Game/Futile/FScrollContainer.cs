// Stand-in for the FScrollContainer add-on: a view whose content is dragged and snapped to magnets; the controls inside get touches through its own FScrollTouchManager.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A width x height area centred on the container. A touch that begins inside it is taken from
/// Futile's touch manager; while the container holds it, the same touches are pumped each frame
/// into its own FScrollTouchManager, with which every node inside registers, so controls in the
/// content get them until a drag sets isScrolling (which cancels the control's touch). Once
/// released, the content glides to the closest magnet (a content position) and SignalMagnetReach
/// is raised when it settles. Subclasses override the touch handlers, Move, MagnetsMove and
/// SetClosestMagnet.
/// </summary>
public class FScrollContainer : FContainer, FSingleTouchableInterface
{
	public delegate void MagnetReachDelegate(FScrollContainer scrollContainer, int magnetIdx);

	/// <summary>Raised when the content has settled after a release or an animated move.</summary>
	public event MagnetReachDelegate SignalMagnetReach;

	protected FContainer _contentContainer;
	protected List<Vector2> _magnets = new List<Vector2>();
	/// <summary>Content movement applied by Move(); subclasses also read it as the fling direction.</summary>
	protected Vector2 _scrollingSpeed;
	/// <summary>The drag accumulated since the touch began.</summary>
	protected Vector2 _totalScroll;
	protected bool _isTouchDown;
	protected FScrollTouchManager _touchManager = new FScrollTouchManager();
	protected Vector2 _closestMagnet;
	protected int _closestMagnetIdx = -1;
	/// <summary>Fraction of the distance to the magnet covered per second by the base MagnetsMove.</summary>
	protected float _magnetsStrength = 10f;

	protected float _width;
	protected float _height;
	protected Vector2 _contentSize;

	bool _pumpTouches;
	bool _reachPending;
	bool _tweening;
	Vector2 _tweenFrom;
	Vector2 _tweenTo;
	float _tweenTime;
	float _tweenDuration;

	public FScrollContainer(float width, float height)
	{
		_width = width;
		_height = height;
		_contentSize = new Vector2(width, height);
		_contentContainer = new FContainer();
		AddChild(_contentContainer);
		EnableSingleTouch();
		ListenForUpdate(HandleScrollUpdate);
	}

	public FContainer contentContainer
	{
		get { return _contentContainer; }
	}

	/// <summary>Content positions the content snaps to.</summary>
	public List<Vector2> magnets
	{
		get { return _magnets; }
	}

	/// <summary>Nodes inside register their touches with the container's own manager.</summary>
	public override FTouchManager ChildTouchManager
	{
		get { return _touchManager; }
	}

	/// <summary>The content may move until its edges reach the container's edges.</summary>
	public void SetContentSize(float width, float height)
	{
		_contentSize = new Vector2(width, height);
		CheckContentBorders();
	}

	/// <summary>Moves the content to position, at once or eased over duration seconds. Returns
	/// whether the content was elsewhere.</summary>
	public virtual bool MoveContentTo(Vector2 position, float duration)
	{
		_scrollingSpeed = Vector2.zero;
		_totalScroll = Vector2.zero;
		bool moves = position != _contentContainer.GetPosition();
		if (duration <= 0f)
		{
			_tweening = false;
			_contentContainer.SetPosition(position);
			CheckContentBorders();
		}
		else
		{
			_tweening = true;
			_tweenFrom = _contentContainer.GetPosition();
			_tweenTo = position;
			_tweenTime = 0f;
			_tweenDuration = duration;
		}
		return moves;
	}

	/// <summary>Picks the magnet closest to the content (or to where an animated move ends).</summary>
	protected virtual void SetClosestMagnet()
	{
		Vector2 at = _tweening ? _tweenTo : _contentContainer.GetPosition();
		_closestMagnetIdx = -1;
		float best = float.MaxValue;
		for (int i = 0; i < _magnets.Count; i++)
		{
			float distance = (_magnets[i] - at).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				_closestMagnetIdx = i;
			}
		}
		if (_closestMagnetIdx >= 0)
		{
			_closestMagnet = _magnets[_closestMagnetIdx];
		}
	}

	/// <summary>Pulls the content towards the closest magnet; true while it still moves.</summary>
	protected virtual bool MagnetsMove()
	{
		if (_magnets.Count == 0)
		{
			return false;
		}
		if (_closestMagnetIdx == -1)
		{
			SetClosestMagnet();
		}
		Vector2 from = _contentContainer.GetPosition();
		float step = Mathf.Min(1f, _magnetsStrength * Time.deltaTime);
		_contentContainer.SetPosition(from + (_closestMagnet - from) * step);
		CheckContentBorders();
		return (_contentContainer.GetPosition() - from).sqrMagnitude > 0.1f;
	}

	/// <summary>Moves the content by _scrollingSpeed, within its borders.</summary>
	protected virtual void Move()
	{
		_contentContainer.SetPosition(_contentContainer.GetPosition() + _scrollingSpeed);
		CheckContentBorders();
	}

	/// <summary>Keeps the content's edges outside the container's (centred when smaller).</summary>
	protected void CheckContentBorders()
	{
		float maxX = Mathf.Max(0f, (_contentSize.x - _width) / 2f);
		float maxY = Mathf.Max(0f, (_contentSize.y - _height) / 2f);
		_contentContainer.x = Mathf.Max(-maxX, Mathf.Min(maxX, _contentContainer.x));
		_contentContainer.y = Mathf.Max(-maxY, Mathf.Min(maxY, _contentContainer.y));
	}

	public virtual bool HandleSingleTouchBegan(FTouch touch)
	{
		Vector2 local = GlobalToLocal(touch.position);
		if (Mathf.Abs(local.x) > _width / 2f || Mathf.Abs(local.y) > _height / 2f)
		{
			return false;
		}
		_isTouchDown = true;
		_pumpTouches = true;
		_reachPending = false;
		_tweening = false;
		_scrollingSpeed = Vector2.zero;
		_totalScroll = Vector2.zero;
		_touchManager.isScrolling = false;
		return true;
	}

	public virtual void HandleSingleTouchMoved(FTouch touch)
	{
		if (!_isTouchDown)
		{
			return;
		}
		_totalScroll += touch.deltaPosition;
		if (!_touchManager.isScrolling && _totalScroll.sqrMagnitude > 1f)
		{
			_touchManager.isScrolling = true;
		}
		_scrollingSpeed = touch.deltaPosition;
		Move();
	}

	/// <summary>Hands the end to the control inside first, then ends the drag; the subclass then picks
	/// the magnet (SetClosestMagnet), which may rebuild the content.</summary>
	public virtual void HandleSingleTouchEnded(FTouch touch)
	{
		PumpTouches();
		Release();
	}

	public virtual void HandleSingleTouchCanceled(FTouch touch)
	{
		PumpTouches();
		Release();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		_isTouchDown = false;
		_pumpTouches = false;
		_touchManager.isScrolling = false;
	}

	void PumpTouches()
	{
		if (_pumpTouches)
		{
			_pumpTouches = false;
			_touchManager.Update();
		}
	}

	void Release()
	{
		_isTouchDown = false;
		_touchManager.isScrolling = false;
		_closestMagnetIdx = -1;
		_reachPending = true;
	}

	/// <summary>Each frame: the inner manager gets the touch the container holds (its end is handed on
	/// by the end handlers), then the content follows an animated move or the magnets.</summary>
	void HandleScrollUpdate()
	{
		if (_isTouchDown)
		{
			if (_pumpTouches)
			{
				_touchManager.Update();
			}
			return;
		}

		if (_tweening)
		{
			_tweenTime += Time.deltaTime;
			float t = Mathf.Min(1f, _tweenTime / _tweenDuration);
			_contentContainer.SetPosition(_tweenFrom + (_tweenTo - _tweenFrom) * (1f - (1f - t) * (1f - t)));
			CheckContentBorders();
			if (t >= 1f)
			{
				_tweening = false;
				_reachPending = true;
			}
			return;
		}

		if (!MagnetsMove() && _reachPending)
		{
			_reachPending = false;
			if (_closestMagnetIdx >= 0 && SignalMagnetReach != null)
			{
				SignalMagnetReach(this, _closestMagnetIdx);
			}
		}
	}
}
