// Stand-in for Unity's runtime services (Debug, Time, Application, RuntimePlatform, SystemInfo): console log, stepped clock, desktop player answers.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	/// <summary>Writes each message to standard output, one line each.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context is dropped; Unity uses it to select that object when the message is clicked
		/// in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Write("Exception: ", exception == null ? "null" : exception.GetType().Name + ": " + exception.Message + " " + FirstFrame(exception));
		}

		private static string FirstFrame(Exception e)
		{
			var trace = e.StackTrace;
			if (string.IsNullOrEmpty(trace)) return "";
			var line = trace.Split('\n')[0].Trim();
			return "(" + line + ")";
		}

		private static void Write(string prefix, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
		}
	}

	/// <summary>Clock advanced by EngineLoop.RunFrame.</summary>
	public static class Time
	{
		private static readonly Stopwatch sWatch = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Unlike Unity, this counts from when this class starts its stopwatch, and Time.Reset does
		/// not restart it.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)sWatch.Elapsed.TotalSeconds; } }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		WP8Player = 21,
		MetroPlayerX86 = 18,
		TizenPlayer = 23,
	}

	/// <summary>Answers as a Linux desktop player.</summary>
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// Fixed here; Unity returns the version set in the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>Stand-in only: the last url given to OpenURL.</summary>
		public static string LastOpenedURL { get; private set; }

		/// <summary>Stand-in only: true once Quit was called.</summary>
		public static bool HasQuit { get; private set; }

		/// <summary>
		/// Records and prints the url; nothing opens it, unlike Unity.
		/// </summary>
		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Console.Out.WriteLine("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Nothing shuts down here, unlike Unity's player.
		/// </summary>
		public static void Quit()
		{
			HasQuit = true;
			Console.Out.WriteLine("Application.Quit");
		}

		internal static void Reset()
		{
			LastOpenedURL = null;
			HasQuit = false;
		}
	}

	/// <summary>Describes a desktop PC.</summary>
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Linux PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				uint hash = 2166136261;
				foreach (char c in Environment.MachineName) hash = (hash ^ c) * 16777619;
				return "linux-" + hash.ToString("x8");
			}
		}
	}
}
