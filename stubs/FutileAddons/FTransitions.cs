// Stand-in for the scene add-on's ready-made transitions: fades and slides of a whole scene.
using UnityEngine;

/// <summary>Fades the scene from transparent to opaque.</summary>
public class FTransitionFadeIn : FTransition
{
	public FTransitionFadeIn(FScene scene, float duration) : base(scene, duration)
	{
	}

	protected override void OnUpdate(float t)
	{
		_scene.alpha = t;
	}
}

/// <summary>Fades the scene out; its alpha is restored at the end, when it leaves the stage.</summary>
public class FTransitionFadeOut : FTransition
{
	float _startAlpha;

	public FTransitionFadeOut(FScene scene, float duration) : base(scene, duration)
	{
	}

	protected override void OnStart()
	{
		_startAlpha = _scene.alpha;
	}

	protected override void OnUpdate(float t)
	{
		_scene.alpha = _startAlpha * (1f - t);
	}

	protected override void OnEnd()
	{
		_scene.alpha = _startAlpha;
	}
}

/// <summary>Shared slide math: one screen width or height along the direction of movement.</summary>
public abstract class FTransitionSlide : FTransition
{
	protected readonly FTransitionDirection _direction;

	protected FTransitionSlide(FScene scene, float duration, FTransitionDirection direction) : base(scene, duration)
	{
		_direction = direction;
	}

	/// <summary>The distance covered by the slide, in the direction the scene moves.</summary>
	protected Vector2 Travel()
	{
		switch (_direction)
		{
			case FTransitionDirection.Up: return new Vector2(0f, Futile.screen.height);
			case FTransitionDirection.Down: return new Vector2(0f, -Futile.screen.height);
			case FTransitionDirection.FromLeft: return new Vector2(Futile.screen.width, 0f);
			default: return new Vector2(-Futile.screen.width, 0f);
		}
	}
}

/// <summary>Slides the scene onto its position from one screen away.</summary>
public class FTransitionSlideIn : FTransitionSlide
{
	Vector2 _target;

	public FTransitionSlideIn(FScene scene, float duration, FTransitionDirection direction) : base(scene, duration, direction)
	{
	}

	protected override void OnStart()
	{
		_target = _scene.GetPosition();
	}

	protected override void OnUpdate(float t)
	{
		_scene.SetPosition(_target - Travel() * (1f - Ease(t)));
	}
}

/// <summary>Slides the scene one screen away; its position is restored at the end, when it leaves
/// the stage.</summary>
public class FTransitionSlideOut : FTransitionSlide
{
	Vector2 _start;

	public FTransitionSlideOut(FScene scene, float duration, FTransitionDirection direction) : base(scene, duration, direction)
	{
	}

	protected override void OnStart()
	{
		_start = _scene.GetPosition();
	}

	protected override void OnUpdate(float t)
	{
		_scene.SetPosition(_start + Travel() * Ease(t));
	}

	protected override void OnEnd()
	{
		_scene.SetPosition(_start);
	}
}
