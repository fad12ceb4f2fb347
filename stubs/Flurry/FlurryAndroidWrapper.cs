// Stand-in for the Flurry Android analytics bridge that FlurryWrapper forwards to: prints each event with its
// parameters (and a timed event's length). Reads no environment variable.
using System.Collections.Generic;
using Analytics;
using UnityEngine;

public static class FlurryAndroidWrapper
{
	public static void Start()
	{
		FlurryLog.Print("session started", null, null);
	}

	public static void LogEvent(string eventName)
	{
		FlurryLog.Print("event", eventName, null);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryLog.Print("event", eventName, parameters);
	}

	public static void StartTimedEvent(string eventName)
	{
		FlurryLog.StartTimed(eventName, null);
	}

	public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryLog.StartTimed(eventName, parameters);
	}

	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryLog.EndTimed(eventName, parameters);
	}

	public static void setGender(bool isMale)
	{
		FlurryLog.Print("user gender", isMale ? "male" : "female", null);
	}

	public static void Stop()
	{
		FlurryLog.Print("session ended", null, null);
	}
}
