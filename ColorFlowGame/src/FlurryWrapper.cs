/*
 * Static analytics facade that logs each call with Debug.Log and forwards it to
 * FlurryAndroidWrapper. Start also records the session start time and resets the AddShown and
 * LevelsCompleted counters.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryWrapper {
    public FlurryWrapper() { }

    private static float mStartTime = 0;
    public static float SessionLength
    {
        // Gives the seconds since Start was called, measured with Time.time. Starting at 12.5 and
        // reading at 72.5 gives 60. Before Start, mStartTime is 0, so the value is the game's
        // total running time.
        get { return Time.time - mStartTime; }
    }

    public static bool AddShown { get; set; }
    public static int LevelsCompleted { get; set; }

    public static void Start() {
        Debug.Log("Flurry starting...");
        mStartTime = Time.time;
        AddShown = false;
        LevelsCompleted = 0;

        FlurryAndroidWrapper.Start();
    }

    public static void LogEvent(string eventName) {
        Debug.Log("Flurry log event: " + eventName);
        FlurryAndroidWrapper.LogEvent(eventName);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters) {
        Debug.Log("Flurry log event with params: " + eventName);
        FlurryAndroidWrapper.LogEvent(eventName, parameters);
    }

    public static void StartTimedEvent(string eventName) {
        Debug.Log("Flurry start timed event: " + eventName);
        FlurryAndroidWrapper.StartTimedEvent(eventName);
    }

    public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters) {
        Debug.Log("Flurry start timed event with params: " + eventName);
        FlurryAndroidWrapper.StartTimedEvent(eventName, parameters);
    }

    /// <summary>
    /// The parameters argument is optional and defaults to null, so callers can end a timed event
    /// without any parameters.
    /// </summary>
    public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) {
        Debug.Log("Flurry end timed event with params: " + eventName);
        FlurryAndroidWrapper.EndTimedEvent(eventName, parameters);
    }

    public static void setGender(bool isMale) {
        FlurryAndroidWrapper.setGender(isMale);
    }

    

    public static void Stop() {
        Debug.Log("Flurry stopping...");
        FlurryAndroidWrapper.Stop();
    }
}
