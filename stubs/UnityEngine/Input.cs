// Stand-in for Unity's Input (keys and touches): fed by the host or tests through PressKey and SetTouches, cleared after each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Plus = 43,
		Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Keys pressed and touches set for the next frame; EngineLoop clears them after it.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		private static Touch[] sTouches = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }

		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>Stand-in only: GetKeyDown(key) answers true during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			sDown.Add(key);
		}

		/// <summary>Stand-in only: the touches seen during the next frame.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			sTouches = touches ?? new Touch[0];
		}

		internal static void EndFrame()
		{
			sDown.Clear();
			sTouches = new Touch[0];
		}

		internal static void Reset()
		{
			EndFrame();
		}
	}
}
