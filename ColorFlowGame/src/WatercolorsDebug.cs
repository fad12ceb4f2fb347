using UnityEngine;

/// <summary>
/// Log lines tagged with the class and method that wrote them.
/// </summary>
public static class WatercolorsDebug
{
	public static void Log(string className, string method, string message)
	{
		Debug.Log(string.Format("{0}.{1} -> {2}", className, method, message));
	}
}
