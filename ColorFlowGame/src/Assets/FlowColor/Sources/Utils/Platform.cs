using UnityEngine;

namespace Assets.FlowColor.Sources.Utils
{
	/// <summary>
	/// Facts about the platform the game runs on.
	/// </summary>
	public static class Platform
	{
		/// <summary>
		/// The game's page in this platform's store; platforms without a store of their own get
		/// the Play Store page.
		/// </summary>
		public static string StoreLink
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.IPhonePlayer:
						return "https://itunes.apple.com/us/app/watercolors/id000000000?l=ro&ls=1&mt=8";
					case RuntimePlatform.WP8Player:
						return "http://www.windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000";
					default:
						return "https://play.google.com/store/apps/details?id=com.drarirex.watercolors";
				}
			}
		}
	}
}
