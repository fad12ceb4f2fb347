// Stand-in for Futile's FSoundManager: plays nothing, keeps mute/volume and records the last sound requested.
using UnityEngine;

public static class FSoundManager
{
	public static bool isMuted;
	private static float sVolume = 1f;

	/// <summary>Stand-in only: the name of the last sound played (null if none).</summary>
	public static string LastSound { get; private set; }

	/// <summary>Stand-in only: the music currently playing (null if none).</summary>
	public static string CurrentMusic { get; private set; }

	public static float volume
	{
		get { return sVolume; }
		set { sVolume = Mathf.Clamp01(value); }
	}

	public static void Init()
	{
	}

	public static void PlaySound(string resourceName)
	{
		PlaySound(resourceName, 1f);
	}

	public static void PlaySound(string resourceName, float volume)
	{
		if (isMuted) return;
		LastSound = resourceName;
	}

	public static void PlayMusic(string resourceName)
	{
		CurrentMusic = resourceName;
	}

	public static void StopMusic()
	{
		CurrentMusic = null;
	}
}
