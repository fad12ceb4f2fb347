// Stand-in for Futile's RX helpers (RXWatcher, RXUtils, RXCircle and the Rect circle test).
using System;
using UnityEngine;

/// <summary>Editor watcher; nothing to watch here.</summary>
public static class RXWatcher
{
	public static void Watch(object target)
	{
	}

	public static void Watch(object target, bool shouldUseWeakReference)
	{
	}

	public static void Watch(object target, bool shouldUseWeakReference, string targetName)
	{
	}
}

public static class RXUtils
{
	/// <summary>Angle of the vector in degrees, clockwise from the x axis (as FNode.rotation counts).</summary>
	public static float GetAngle(this Vector2 vector)
	{
		return (float)Math.Atan2(-vector.y, vector.x) * Mathf.Rad2Deg;
	}

	/// <summary>Fork: the colour as an int 0xRRGGBB (callers format it with {0:x}).</summary>
	public static int GetHexFromColor(Color color)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
		return (r << 16) | (g << 8) | b;
	}

	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
	}

	public static Color GetColorFromHex(string hex)
	{
		return GetColorFromHex(Convert.ToUInt32(hex.TrimStart('#'), 16));
	}
}

public class RXCircle
{
	public Vector2 center;
	public float radius;
	public float radiusSquared;

	public RXCircle(Vector2 center, float radius)
	{
		this.center = center;
		this.radius = radius;
		radiusSquared = radius * radius;
	}

	public bool CheckIntersectWithRect(Rect rect)
	{
		return rect.CheckIntersectWithCircle(this);
	}
}

public static class RXRectExtensions
{
	/// <summary>True when the circle touches or overlaps the rectangle.</summary>
	public static bool CheckIntersectWithCircle(this Rect rect, RXCircle circle)
	{
		float closestX = Mathf.Clamp(circle.center.x, rect.xMin, rect.xMax);
		float closestY = Mathf.Clamp(circle.center.y, rect.yMin, rect.yMax);
		float dx = circle.center.x - closestX;
		float dy = circle.center.y - closestY;
		return dx * dx + dy * dy <= circle.radiusSquared;
	}
}
