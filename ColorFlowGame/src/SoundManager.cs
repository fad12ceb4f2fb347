/*
 * Gates sound effects: every play call checks both SfxEnabled and the game setting before passing
 * a name to FSoundManager.
 */
using UnityEngine;

public class SoundManager
{
	public static bool SfxEnabled = true;
	
	public const int dropCount = 12;
	
	public SoundManager ()
	{
	}
	
	public static void PlayDrop(float percentage)
	{
		if (!SfxEnabled || !ColorFlowGame.Model.GameSettings.SoundsEnabled)
		{
			return;
		}
	    // Maps the percentage to one of the clips drop0 to drop11; for example, 0.5 gives floor(6)
	    // = "drop6", and 1.0 gives 12, which is clamped to 11.
	    double dropNumber = System.Math.Floor(percentage*dropCount);
		if (dropNumber < 0) 
		{
			dropNumber = 0;
		}
		if (dropNumber >= dropCount)
		{
			dropNumber = dropCount - 1;
		}
		PlaySound("drop"+dropNumber);
	}
	
	public static void PlayNodeClear()
	{
		if (!ColorFlowGame.Model.GameSettings.SoundsEnabled || !SfxEnabled)
		{
			return;
		}
		PlaySound("WaterSplash");
	}
	
	public static void PlaySound(string sound)
	{
		if (!ColorFlowGame.Model.GameSettings.SoundsEnabled || !SfxEnabled)
		{
			return;
		}
		FSoundManager.PlaySound(sound);
	}
}
