// Stand-in for the scene add-on's FTransition base: a timed animation of one scene, stepped each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every scene transition. Start() runs it, the frame loop steps it with Time.deltaTime,
/// and when the duration has passed it sets the scene's State to NewState and raises
/// SignalTransitionComplete. Stop() ends it early without raising the signal.
///
/// Protected API for subclasses:
/// - _scene (FScene) and _duration (float, seconds): from the constructor.
/// - _elapsed (float): seconds since Start().
/// - OnStart(): inside Start(), before the first OnUpdate(0). For scenes put on by FSceneManager it
///   runs inside SetScene/PushScene, which FlowGameMain.GoToPage calls before the view's Start()
///   builds its content, so read content lazily in OnUpdate if it may not exist yet.
/// - OnUpdate(float t): t goes 0..1 (linear in time); called with 0 in Start(), once per frame
///   after that (never on the frame Start() was called), and with exactly 1 at the end.
/// - OnEnd(): after the last OnUpdate(1), before the state change and the signal (also not called
///   by Stop()).
/// - Ease(float t): an ease-out curve helper.
/// </summary>
public abstract class FTransition
{
	static readonly List<FTransition> sRunning = new List<FTransition>();

	protected FScene _scene;
	protected float _duration;
	protected float _elapsed;

	int _startFrame;
	internal Action onDone;

	/// <summary>Raised once when the transition has run to its end.</summary>
	public event EventHandler SignalTransitionComplete;

	public FTransition(FScene scene, float duration)
	{
		_scene = scene;
		_duration = duration;
		NewState = FSceneState.Active;
	}

	/// <summary>The state given to the scene when the transition ends.</summary>
	public FSceneState NewState { get; set; }

	/// <summary>Starts (or restarts) the transition from its beginning.</summary>
	public void Start()
	{
		FSceneManager.Instance.Hook();
		_elapsed = 0f;
		_startFrame = Time.frameCount;
		if (!sRunning.Contains(this))
		{
			sRunning.Add(this);
		}
		OnStart();
		OnUpdate(0f);
	}

	/// <summary>Ends the transition where it is; SignalTransitionComplete is not raised.</summary>
	public void Stop()
	{
		sRunning.Remove(this);
		onDone = null;
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnUpdate(float t)
	{
	}

	protected virtual void OnEnd()
	{
	}

	protected static float Ease(float t)
	{
		return 1f - (1f - t) * (1f - t);
	}

	void Step(float deltaTime)
	{
		if (_startFrame == Time.frameCount)
		{
			return;
		}
		_elapsed += deltaTime;
		if (_elapsed < _duration)
		{
			OnUpdate(_elapsed / _duration);
			return;
		}

		sRunning.Remove(this);
		OnUpdate(1f);
		OnEnd();
		_scene.State = NewState;
		Action done = onDone;
		onDone = null;
		if (done != null)
		{
			done();
		}
		EventHandler handler = SignalTransitionComplete;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}

	/// <summary>Steps every running transition; called once a frame by FSceneManager.</summary>
	internal static void StepAll(float deltaTime)
	{
		foreach (FTransition transition in sRunning.ToArray())
		{
			if (sRunning.Contains(transition))
			{
				transition.Step(deltaTime);
			}
		}
	}

	internal static void StopAll()
	{
		sRunning.Clear();
	}
}

/// <summary>The way a sliding scene moves: Up and Down move it vertically, FromRight moves it
/// leftwards (it comes from / leaves towards the side the next one comes from), FromLeft rightwards.</summary>
public enum FTransitionDirection
{
	Up,
	Down,
	FromLeft,
	FromRight
}
