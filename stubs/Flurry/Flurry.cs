// Stand-in for the Flurry iOS plugin (Analytics.Flurry, UserGender) that FlurryIOSWrapper calls: prints each
// event with its parameters, as FlurryAndroidWrapper does. Reads no environment variable.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public enum UserGender
	{
		Male,
		Female
	}

	public class Flurry
	{
		private static Flurry mInstance;

		public static Flurry Instance
		{
			get { return mInstance ?? (mInstance = new Flurry()); }
		}

		/// <summary>
		/// Both keys are ignored and only a log line is printed, whereas the Flurry plugin starts
		/// an analytics session with the given API key.
		/// </summary>
		public void StartSession(string apiKey, string secondaryKey)
		{
			FlurryLog.Print("session started", null, null);
		}

		public void LogEvent(string eventName)
		{
			FlurryLog.Print("event", eventName, null);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			FlurryLog.Print("event", eventName, parameters);
		}

		public void BeginLogEvent(string eventName)
		{
			FlurryLog.StartTimed(eventName, null);
		}

		public void BeginLogEvent(string eventName, Dictionary<string, string> parameters)
		{
			FlurryLog.StartTimed(eventName, parameters);
		}

		public void EndLogEvent(string eventName, Dictionary<string, string> parameters)
		{
			FlurryLog.EndTimed(eventName, parameters);
		}

		public void LogUserGender(UserGender gender)
		{
			FlurryLog.Print("user gender", gender.ToString(), null);
		}
	}

	/// <summary>The printing both Flurry stand-ins share.</summary>
	internal static class FlurryLog
	{
		private static readonly Dictionary<string, float> mTimedEventStarts = new Dictionary<string, float>();

		public static void Print(string kind, string eventName, IDictionary<string, string> parameters)
		{
			var text = "Flurry (stand-in) -> " + kind;
			if (eventName != null)
			{
				text += ": " + eventName;
			}
			if (parameters != null && parameters.Count > 0)
			{
				text += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			}
			Debug.Log(text);
		}

		public static void StartTimed(string eventName, IDictionary<string, string> parameters)
		{
			lock (mTimedEventStarts)
			{
				mTimedEventStarts[eventName] = Time.time;
			}
			Print("timed event started", eventName, parameters);
		}

		public static void EndTimed(string eventName, IDictionary<string, string> parameters)
		{
			float start;
			bool started;
			lock (mTimedEventStarts)
			{
				started = mTimedEventStarts.TryGetValue(eventName, out start);
				mTimedEventStarts.Remove(eventName);
			}
			Print(started ? string.Format("timed event ended after {0:0.0} s", Time.time - start) : "timed event ended (never started)", eventName, parameters);
		}
	}
}
