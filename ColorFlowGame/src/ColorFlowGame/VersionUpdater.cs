using System;
using UnityEngine;

namespace ColorFlowGame
{
	/// <summary>
	/// Bookkeeping between app versions, run once at every start.
	/// </summary>
	public static class VersionUpdater
	{
		/// <summary>
		/// The version this build is, as the About page shows it.
		/// </summary>
		public const string cCurrentVersion = "1.2";

		private const string cLastVersionKey = "LastRunVersion";

		/// <summary>
		/// A new install has nothing to be told about: its update notices and the new pack notice
		/// are marked shown. Then the running version is stored as the last one that ran.
		/// </summary>
		public static void CheckVersionUpdateActionRequired()
		{
			var lastVersion = SecureStorage.GetString(cLastVersionKey, string.Empty);
			Debug.Log("VersionUpdater -> Last version: " + lastVersion + ", current: " + cCurrentVersion);

			if (UpdateNotifier.IsNewInstall)
			{
				foreach (UpdateNotificationType type in Enum.GetValues(typeof(UpdateNotificationType)))
				{
					UpdateNotifier.RegisterNotificationShown(type);
				}
				UpdateNotifier.RegisterFeatureNotificationShown(UpdateFeatureType.XmasPackAdded);
			}

			if (lastVersion != cCurrentVersion)
			{
				SecureStorage.SetString(cLastVersionKey, cCurrentVersion);
				SecureStorage.Save();
			}
		}
	}
}
