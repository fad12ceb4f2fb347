/*
 * Static helpers over the Analytics Flurry singleton: they start a session with the key constant,
 * log plain and parameterized events, begin and end timed events, and set the user's gender. The
 * overloads that take parameters catch any exception and only log it with Debug.Log, while the
 * plain overloads let exceptions reach the caller. Stop does nothing.
 */
using System;
using System.Collections.Generic;
using Analytics;
using UnityEngine;

public class FlurryIOSWrapper {
    public const string cFlurryApiKey = "YOUR_FLURRY_API_KEY";
	public FlurryIOSWrapper ()
	{
	}

	public static void Start()
	{
        Debug.Log("AKIOS -> Starting flurry session");
        // Passes an empty string as the second argument.
        Flurry.Instance.StartSession(cFlurryApiKey, string.Empty);
	}

	public static void LogEvent(string eventName)
	{
        Flurry.Instance.LogEvent(eventName);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
        try {
            Flurry.Instance.LogEvent(eventName, parameters);
        } catch (Exception ex) {
            Debug.Log("Flurry exception at LogEvent: " + ex.ToString());
        }
	}

	public static void StartTimedEvent(string eventName)
	{
        Flurry.Instance.BeginLogEvent(eventName);
	}

	public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
        try {
            Flurry.Instance.BeginLogEvent(eventName, parameters);
        } catch (Exception ex) {
            Debug.Log("Flurry exception at BeginLog Event: " + ex.ToString());
        }
	}

	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
        try {
            Flurry.Instance.EndLogEvent(eventName, parameters);            
        } catch (Exception ex) {
            Debug.Log("Flurry exception at EndLogEvent: " + ex.ToString());
        }
	}
    public static void SetGender(bool isMale)
    {
        // true maps to Male and false to Female.
        UserGender gender = isMale ? UserGender.Male : UserGender.Female;
        Debug.Log("Flurry settings gender to: "+ gender);
        Flurry.Instance.LogUserGender(gender);
    }
	public static void Stop()
	{
	}
}
