using UnityEngine;

/// <summary>
/// Log lines the Android build wanted in the device log; they go to the game log.
/// </summary>
public static class AndroidLogger
{
	public static void Log(string message)
	{
		Debug.Log("Android -> " + message);
	}
}
