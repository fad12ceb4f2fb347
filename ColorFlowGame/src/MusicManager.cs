/*
 * Static playback of looping theme music and a one-shot time-trial sound, through two AudioSources
 * on one GameObject that Init creates. Each play call returns early when its setting is off and
 * calls Init if its source is missing. Clips load from Resources under the "Audio/" prefix. The
 * theme clip is cached after its first load, while the time-trial clip is loaded again on every
 * call.
 */
using UnityEngine;

public class MusicManager
{
	public MusicManager ()
	{
	}
	
	static GameObject mGameObject;
	static AudioSource mSoundSource;
	static AudioSource mMusicSource;
	static AudioClip mCurrentMusicClip;
	static string mResourcePrefix = "Audio/";
	
	public static void Init() {

		mGameObject = new GameObject("MusicManager");
		mSoundSource = mGameObject.AddComponent<AudioSource>();
		mMusicSource = mGameObject.AddComponent<AudioSource>();
	}
	
	/// <summary>
	/// Begin music playback
	/// </summary>
	public static void PlayMusic()
	{
		Debug.Log("Starting music..");
		if (!ColorFlowGame.Model.GameSettings.MusicEnabled)
		{
			return;
		}
		
		if (mMusicSource == null)
			Init();
		
        string themeClipPath = mResourcePrefix + "water_colors_theme";
		if (mCurrentMusicClip != null)
		{ 
			// Stopping first makes a repeat call restart the cached theme from the beginning.
			mMusicSource.Stop();
			mMusicSource.clip = mCurrentMusicClip;
			mMusicSource.volume = 1.0f;
			mMusicSource.loop = true;
			mMusicSource.Play();
		}
		else
		{
            mCurrentMusicClip = Resources.Load(themeClipPath) as AudioClip;
			mMusicSource.clip = mCurrentMusicClip;
			mMusicSource.volume = 1.0f;
			mMusicSource.loop = true;
			mMusicSource.Play();
		}
		
	}
	
	/// <summary>
	/// Stop playback
	/// </summary>
	public static void StopMusic()
	{
		// Before Init has run there is nothing to stop, so this does nothing.
		if (mMusicSource != null)
			mMusicSource.Stop();		
	}
	
	public static void PlayTicTac()
	{
		if (!ColorFlowGame.Model.GameSettings.SoundsEnabled)
		{
			return;
		}
		
		if (mSoundSource == null)
			Init();
		
		string ticClipPath = mResourcePrefix + "TimeTrialEnding";
		
        // Replaces any clip already on the sound source, cutting off a sound still playing.
        mSoundSource.clip = Resources.Load(ticClipPath) as AudioClip;
		mSoundSource.volume = 1.0f;
		mSoundSource.loop = false;
		mSoundSource.Play();
	}
	
	/// <summary>
	/// Stop playback
	/// </summary>
	public static void StopTicTac()
	{
		if (mSoundSource != null)
			mSoundSource.Stop();		
	}
}
