// Stand-in for GoKit's tweens (AbstractGoTween, GoTween, GoTweenConfig, ease and loop types): timed property animation set by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineInOut,
	QuadIn,
	QuadOut,
	ExpoInOut,
	BackInOut,
	BounceIn,
	BounceOut
}

public enum GoLoopType
{
	/// <summary>Each iteration runs from the start values to the end values again.</summary>
	RestartFromBeginning,
	/// <summary>Every second iteration runs backwards.</summary>
	PingPong
}

/// <summary>
/// Timing and callbacks of a tween. Time counts from creation: first the delay, then onStart, then
/// iterations of duration seconds each (a negative count loops forever), onUpdate after every
/// step, onComplete after the last iteration.
/// </summary>
public abstract class AbstractGoTween
{
	public float duration { get; protected set; }
	public float delay { get; protected set; }
	public int iterations { get; protected set; }
	public GoLoopType loopType { get; protected set; }
	public bool isPaused { get; private set; }

	protected GoEaseType mEaseType;
	protected Action<AbstractGoTween> mOnStart;
	protected Action<AbstractGoTween> mOnUpdate;
	protected Action<AbstractGoTween> mOnComplete;

	private float mElapsed;
	private bool mStarted;
	private bool mDestroyed;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		mOnComplete = onComplete;
	}

	public void pause()
	{
		isPaused = true;
	}

	public void play()
	{
		isPaused = false;
	}

	public void restart()
	{
		restart(false);
	}

	/// <summary>Rewinds to the beginning (or to the end of the delay) and plays; onStart fires again.</summary>
	public void restart(bool skipDelay)
	{
		if (mDestroyed) return;
		mElapsed = skipDelay ? delay : 0f;
		mStarted = false;
		isPaused = false;
		rewind();
		Go.resumeTween(this);
	}

	/// <summary>Stops the tween for good; no callback fires any more.</summary>
	public void destroy()
	{
		mDestroyed = true;
		Go.removeTween(this);
	}

	internal void update(float deltaTime)
	{
		if (isPaused || mDestroyed) return;
		mElapsed += deltaTime;
		if (mElapsed < delay) return;
		if (!mStarted)
		{
			mStarted = true;
			begin();
			if (mOnStart != null) mOnStart(this);
			if (mDestroyed || isPaused || !mStarted) return;
		}

		float running = mElapsed - delay;
		if (iterations >= 0 && running >= duration * iterations)
		{
			bool backwards = loopType == GoLoopType.PingPong && iterations > 0 && (iterations - 1) % 2 == 1;
			apply(backwards ? 0f : 1f);
			Go.removeTween(this);
			if (mOnUpdate != null) mOnUpdate(this);
			if (mOnComplete != null) mOnComplete(this);
			return;
		}

		float t = 1f;
		int iteration = 0;
		if (duration > 0f)
		{
			iteration = (int)(running / duration);
			t = (running - iteration * duration) / duration;
		}
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1) t = 1f - t;
		apply(t);
		if (mOnUpdate != null) mOnUpdate(this);
	}

	private void apply(float t)
	{
		setValues(GoEasing.ease(mEaseType, t));
	}

	/// <summary>Called when the delay is over, before onStart.</summary>
	protected abstract void begin();

	/// <summary>Puts the properties back to where the tween began, if it has begun.</summary>
	protected abstract void rewind();

	/// <summary>Sets the properties at eased progress t (0 start, 1 end).</summary>
	protected abstract void setValues(float t);
}

/// <summary>A tween of named float, Color or Vector2 properties (or fields) of one target.</summary>
public class GoTween : AbstractGoTween
{
	public object target { get; private set; }

	private readonly List<GoTweenProperty> mProperties = new List<GoTweenProperty>();

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		mEaseType = config.easeType ?? Go.defaultEaseType;
		mOnStart = config.mOnStart;
		mOnUpdate = config.mOnUpdate;
		mOnComplete = config.mOnComplete;
		foreach (var p in config.mProperties)
		{
			mProperties.Add(new GoTweenProperty(target, p.Name, p.End, p.IsRelative));
		}
	}

	internal List<string> propertyNames()
	{
		return mProperties.ConvertAll(p => p.name);
	}

	/// <summary>Stops animating the named properties; the tween still runs as a timer.</summary>
	internal void removeProperties(List<string> names)
	{
		mProperties.RemoveAll(p => names.Contains(p.name));
	}

	protected override void begin()
	{
		foreach (var p in mProperties) p.capture();
	}

	protected override void rewind()
	{
		foreach (var p in mProperties) p.reset();
	}

	protected override void setValues(float t)
	{
		foreach (var p in mProperties) p.set(t);
	}
}

/// <summary>Settings of a tween; every setter returns the config so calls chain.</summary>
public class GoTweenConfig
{
	public float delay;
	/// <summary>How many times the tween runs; -1 loops forever.</summary>
	public int iterations = 1;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;
	/// <summary>Null takes Go.defaultEaseType when the tween is made.</summary>
	public GoEaseType? easeType;

	internal Action<AbstractGoTween> mOnStart;
	internal Action<AbstractGoTween> mOnUpdate;
	internal Action<AbstractGoTween> mOnComplete;
	internal readonly List<(string Name, object End, bool IsRelative)> mProperties = new List<(string, object, bool)>();

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		mProperties.Add((propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		mProperties.Add((propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
	{
		mProperties.Add((propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}

	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onStart(Action<AbstractGoTween> onStart)
	{
		mOnStart = onStart;
		return this;
	}

	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
	{
		mOnUpdate = onUpdate;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		mOnComplete = onComplete;
		return this;
	}
}

/// <summary>One animated member: start value taken when the tween begins, end value fixed (or start + change when relative).</summary>
internal class GoTweenProperty
{
	public readonly string name;

	private readonly object mTarget;
	private readonly PropertyInfo mProperty;
	private readonly FieldInfo mField;
	private readonly object mEnd;
	private readonly bool mIsRelative;
	private object mStart;
	private object mTo;

	public GoTweenProperty(object target, string name, object end, bool isRelative)
	{
		this.name = name;
		mTarget = target;
		mEnd = end;
		mIsRelative = isRelative;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var t = target.GetType(); t != null && mProperty == null && mField == null; t = t.BaseType)
		{
			mProperty = t.GetProperty(name, flags);
			if (mProperty == null) mField = t.GetField(name, flags);
		}
		Type type = mProperty != null ? mProperty.PropertyType : mField != null ? mField.FieldType : null;
		if (type != end.GetType())
		{
			throw new ArgumentException("GoKit: " + target.GetType().Name + " has no " + end.GetType().Name + " property '" + name + "'");
		}
	}

	public void capture()
	{
		if (mStart != null) return;
		mStart = get();
		mTo = mIsRelative ? add(mStart, mEnd) : mEnd;
	}

	public void reset()
	{
		if (mStart != null) write(mStart);
	}

	public void set(float t)
	{
		if (mStart == null) capture();
		write(lerp(mStart, mTo, t));
	}

	private object get()
	{
		return mProperty != null ? mProperty.GetValue(mTarget) : mField.GetValue(mTarget);
	}

	private void write(object value)
	{
		if (mProperty != null) mProperty.SetValue(mTarget, value);
		else mField.SetValue(mTarget, value);
	}

	private static object add(object a, object b)
	{
		if (a is float) return (float)a + (float)b;
		if (a is Vector2)
		{
			Vector2 u = (Vector2)a, v = (Vector2)b;
			return new Vector2(u.x + v.x, u.y + v.y);
		}
		Color c = (Color)a, d = (Color)b;
		return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
	}

	/// <summary>Unclamped, so overshooting eases (Back, Bounce) go past the ends.</summary>
	private static object lerp(object a, object b, float t)
	{
		if (a is float) return (float)a + ((float)b - (float)a) * t;
		if (a is Vector2)
		{
			Vector2 u = (Vector2)a, v = (Vector2)b;
			return new Vector2(u.x + (v.x - u.x) * t, u.y + (v.y - u.y) * t);
		}
		Color c = (Color)a, d = (Color)b;
		return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
	}
}

/// <summary>Maps linear progress 0..1 to eased progress.</summary>
internal static class GoEasing
{
	public static float ease(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineInOut: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return t * (2f - t);
			case GoEaseType.ExpoInOut:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
			case GoEaseType.BackInOut:
			{
				const float s = 1.70158f * 1.525f;
				float u = t * 2f;
				if (u < 1f) return 0.5f * u * u * ((s + 1f) * u - s);
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			case GoEaseType.BounceIn: return 1f - bounceOut(1f - t);
			case GoEaseType.BounceOut: return bounceOut(t);
			default: return t;
		}
	}

	/// <summary>Three shrinking bounces after the first arrival at 1.</summary>
	private static float bounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
