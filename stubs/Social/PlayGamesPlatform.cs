// Stand-in for the Google Play Games plugin's PlayGamesPlatform: the local sign-in platform of SocialPlatforms.cs
// made the active one. Reads no environment variable.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		private static PlayGamesPlatform mInstance;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return mInstance ?? (mInstance = new PlayGamesPlatform()); }
		}

		/// <summary>Makes this platform the one Social forwards to.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			if (DebugLogEnabled)
			{
				Debug.Log("PlayGamesPlatform (stand-in) -> activated");
			}
			return Instance;
		}
	}
}
