// Stand-in for GoKit's Go: the tween registry, advanced every frame by a hidden behaviour on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>What happens when a new tween animates a property that a running tween on the same target animates.</summary>
public enum GoDuplicatePropertyRuleType
{
	None,
	/// <summary>The property is taken out of the running tweens; they keep running (and completing) without it.</summary>
	RemoveRunningProperty
}

/// <summary>Starts and keeps the tweens.</summary>
public static class Go
{
	public static GoEaseType defaultEaseType = GoEaseType.Linear;
	public static GoDuplicatePropertyRuleType duplicatePropertyRule = GoDuplicatePropertyRuleType.None;

	private static readonly List<AbstractGoTween> sTweens = new List<AbstractGoTween>();
	private static GoUpdater sUpdater;

	/// <summary>Starts a tween of target's properties named in config over duration seconds.</summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	/// <summary>Destroys every tween of target; none of their callbacks fire any more.</summary>
	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in sTweens.ToArray())
		{
			var goTween = tween as GoTween;
			if (goTween != null && ReferenceEquals(goTween.target, target)) tween.destroy();
		}
	}

	internal static void addTween(AbstractGoTween tween)
	{
		ensureUpdater();
		var goTween = tween as GoTween;
		if (goTween != null && duplicatePropertyRule == GoDuplicatePropertyRuleType.RemoveRunningProperty)
		{
			foreach (var running in sTweens)
			{
				var other = running as GoTween;
				if (other != null && ReferenceEquals(other.target, goTween.target)) other.removeProperties(goTween.propertyNames());
			}
		}
		sTweens.Add(tween);
	}

	/// <summary>Puts a restarted tween back in the list if it had completed.</summary>
	internal static void resumeTween(AbstractGoTween tween)
	{
		ensureUpdater();
		if (!sTweens.Contains(tween)) sTweens.Add(tween);
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		sTweens.Remove(tween);
	}

	/// <summary>
	/// The updater lives on a hidden GameObject. When the engine dropped it (EngineLoop.Reset), the
	/// tweens of that run are dropped too and a new updater is made.
	/// </summary>
	private static void ensureUpdater()
	{
		if (sUpdater) return;
		sTweens.Clear();
		var host = new GameObject("GoKit");
		Object.DontDestroyOnLoad(host);
		sUpdater = host.AddComponent<GoUpdater>();
	}

	internal static void update(float deltaTime)
	{
		foreach (var tween in sTweens.ToArray())
		{
			if (sTweens.Contains(tween)) tween.update(deltaTime);
		}
	}
}

/// <summary>Advances the tweens by Time.deltaTime each frame.</summary>
internal sealed class GoUpdater : MonoBehaviour
{
	public GoUpdater()
	{
	}

	private void Update()
	{
		Go.update(Time.deltaTime);
	}
}
