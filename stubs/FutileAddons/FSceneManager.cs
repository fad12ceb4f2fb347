// Stand-in for the scene add-on's FSceneManager: the stack of scenes shown on Futile.stage, stepped each frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of scenes (bottom first). Each frame, after Futile's touches, it steps the
/// running transitions and calls HandleUpdate on the scenes of the stack.
/// </summary>
public class FSceneManager
{
	static FSceneManager sInstance;

	readonly List<FScene> _scenes = new List<FScene>();
	Futile _futile;

	public static FSceneManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new FSceneManager();
			}
			sInstance.Hook();
			return sInstance;
		}
	}

	/// <summary>The top of the stack, or null when it is empty.</summary>
	public FScene TopScene()
	{
		return _scenes.Count > 0 ? _scenes[_scenes.Count - 1] : null;
	}

	/// <summary>Takes every scene off (each after its TransitionOff) and puts scene on, above the
	/// leaving scenes or under them.</summary>
	public void SetScene(FScene scene, bool startsOnTop)
	{
		List<FScene> old = new List<FScene>(_scenes);
		_scenes.Clear();
		for (int i = old.Count - 1; i >= 0; i--)
		{
			if (old[i] != scene)
			{
				Exit(old[i]);
			}
		}

		FScene lowest = null;
		foreach (FScene s in old)
		{
			if (s != scene && s.container == Futile.stage)
			{
				lowest = s;
				break;
			}
		}
		Enter(scene, startsOnTop ? null : lowest);
	}

	/// <summary>Puts a popup or overlay on top of the stack.</summary>
	public void PushScene(FScene scene)
	{
		PushScene(scene, true);
	}

	/// <summary>Puts scene on top of the stack; drawn above the current top scene, or under it when
	/// startsOnTop is false.</summary>
	public void PushScene(FScene scene, bool startsOnTop)
	{
		FScene top = TopScene();
		_scenes.Remove(scene);
		Enter(scene, startsOnTop || top == scene ? null : top);
	}

	/// <summary>Takes scene out of the stack; it leaves the stage after its TransitionOff.</summary>
	public void PopScene(FScene scene)
	{
		if (_scenes.Remove(scene))
		{
			Exit(scene);
		}
	}

	internal bool Contains(FScene scene)
	{
		return _scenes.Contains(scene);
	}

	/// <summary>Listens to the current Futile's update; a new Futile (a new game) starts with an
	/// empty stack.</summary>
	internal void Hook()
	{
		Futile futile = Futile.instance;
		if (futile == null || futile == _futile)
		{
			return;
		}
		if (_futile != null)
		{
			_futile.SignalUpdate -= Update;
			_scenes.Clear();
			FTransition.StopAll();
		}
		_futile = futile;
		_futile.SignalUpdate += Update;
	}

	void Enter(FScene scene, FScene below)
	{
		if (scene.TransitionOff != null)
		{
			scene.TransitionOff.Stop();
		}
		_scenes.Add(scene);

		if (scene.container != Futile.stage)
		{
			if (below != null && below.container == Futile.stage)
			{
				Futile.stage.AddChildAtIndex(scene, Futile.stage.GetChildIndex(below));
			}
			else
			{
				Futile.stage.AddChild(scene);
			}
		}
		else if (below == null)
		{
			scene.MoveToFront();
		}

		FTransition transition = scene.TransitionOn;
		if (transition != null)
		{
			scene.State = FSceneState.TransitionOn;
			transition.NewState = FSceneState.Active;
			transition.Start();
		}
		else
		{
			scene.State = FSceneState.Active;
		}
		scene.HandleEnter();
	}

	void Exit(FScene scene)
	{
		scene.HandleBeforeExit();
		if (scene.TransitionOn != null)
		{
			scene.TransitionOn.Stop();
		}

		FTransition transition = scene.TransitionOff;
		if (transition == null)
		{
			Remove(scene);
			return;
		}
		scene.State = FSceneState.TransitionOff;
		transition.NewState = FSceneState.Active;
		transition.onDone = () => Remove(scene);
		transition.Start();
	}

	void Remove(FScene scene)
	{
		if (_scenes.Contains(scene))
		{
			return;
		}
		scene.RemoveFromContainer();
		scene.HandleExit();
	}

	void Update()
	{
		FTransition.StepAll(Time.deltaTime);

		foreach (FScene scene in _scenes.ToArray())
		{
			if (_scenes.Contains(scene))
			{
				scene.HandleUpdate();
			}
		}
	}
}
