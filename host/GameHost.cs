// Host for the game without Unity: builds the scene objects, steps frames and feeds touches and keys.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the game as a device would: it builds what the Unity scene holds (Futile, StoreManager,
/// the SceneContext with the game's installer, and FlowGameMain), then runs frames at a fixed step
/// and sends touches at stage points. It decides nothing for the game.
/// </summary>
public class GameHost
{
	public const float FrameStep = 1f / 60f;
	private const int DragSteps = 10;

	/// <summary>Builds the scene and runs its first frame (Start of every behaviour).</summary>
	public void Boot()
	{
		EngineLoop.LoadScene(() =>
		{
			new GameObject("Futile").AddComponent<Futile>();
			new GameObject("StoreManager").AddComponent<StoreManager>();
			var context = new GameObject("SceneContext");
			context.AddComponent<ColorFlowGame.GameInstaller>();
			context.AddComponent<Zenject.SceneContext>();
			new GameObject("Main").AddComponent<ColorFlowGame.FlowGameMain>();
		});
		Frame(1);
	}

	public void Frame(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.RunFrame(FrameStep);
	}

	public void Wait(float seconds)
	{
		Frame(Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001f)));
	}

	public void Key(KeyCode key)
	{
		Input.PressKey(key);
		Frame(1);
	}

	/// <summary>A touch at a stage point: began for one frame, ended the next.</summary>
	public void Tap(float x, float y)
	{
		var at = new Vector2(x, y);
		Touch(TouchPhase.Began, at, Vector2.zero);
		Touch(TouchPhase.Ended, at, Vector2.zero);
	}

	/// <summary>Taps the centre of the topmost shown button whose label reads text; false when there is none.</summary>
	public bool TapLabel(string text)
	{
		FButton found = null;
		int bestDepth = -1;
		int index = 0;
		FindButton(Futile.stage, text, ref found, ref bestDepth, ref index);
		if (found == null) return false;
		var r = found.hitRect;
		var centre = found.sprite.LocalToGlobal(new Vector2(r.x + r.width / 2f, r.y + r.height / 2f));
		Tap(centre.x, centre.y);
		return true;
	}

	private static void FindButton(FContainer container, string text, ref FButton found, ref int bestDepth, ref int index)
	{
		if (container == null) return;
		foreach (var child in container.children.ToArray())
		{
			index++;
			if (!child.isVisible || child.alpha <= 0.01f) continue;
			if (child is FButton button)
			{
				if (button.isEnabled && HasLabel(button, text) && index > bestDepth)
				{
					found = button;
					bestDepth = index;
				}
			}
			if (child is FContainer c) FindButton(c, text, ref found, ref bestDepth, ref index);
		}
	}

	private static bool HasLabel(FContainer node, string text)
	{
		foreach (var child in node.children)
		{
			if (!child.isVisible || child.alpha <= 0.01f) continue;
			if (child is FLabel label && label.text == text) return true;
			if (child is FContainer c && !(child is FButton) && HasLabel(c, text)) return true;
		}
		return false;
	}

	/// <summary>One touch: began at the first point, moved through each next point over several frames, ended at the last.</summary>
	public void Drag(params float[] points)
	{
		var last = new Vector2(points[0], points[1]);
		Touch(TouchPhase.Began, last, Vector2.zero);
		for (int p = 2; p + 1 < points.Length; p += 2)
		{
			var from = last;
			var to = new Vector2(points[p], points[p + 1]);
			for (int i = 1; i <= DragSteps; i++)
			{
				var at = Vector2.Lerp(from, to, i / (float)DragSteps);
				Touch(TouchPhase.Moved, at, at - last);
				last = at;
			}
		}
		Touch(TouchPhase.Ended, last, Vector2.zero);
	}

	private void Touch(TouchPhase phase, Vector2 stagePoint, Vector2 stageDelta)
	{
		var screen = Futile.screen;
		Input.SetTouches(new Touch
		{
			fingerId = 0,
			tapCount = 1,
			phase = phase,
			deltaTime = FrameStep,
			position = screen != null ? screen.StageToPixel(stagePoint) : stagePoint,
			deltaPosition = screen != null ? stageDelta * screen.displayScale : stageDelta,
		});
		Frame(1);
	}

	/// <summary>The page (type of the top scene) and the shown display tree.</summary>
	public string Screen()
	{
		var top = FSceneManager.Instance.TopScene();
		var sb = new StringBuilder();
		sb.Append("page: ").Append(top == null ? "(none)" : top.GetType().Name).Append('\n');
		sb.Append(FStagePrinter.Print(Futile.stage));
		return sb.ToString();
	}

	/// <summary>Leaves as a device app does: pause, then quit.</summary>
	public void Quit()
	{
		EngineLoop.Pause(true);
		EngineLoop.Quit();
	}
}
