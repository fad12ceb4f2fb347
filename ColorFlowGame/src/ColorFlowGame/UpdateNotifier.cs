namespace ColorFlowGame
{
	/// <summary>
	/// Full-page notices shown once at start to players who had the game before a change.
	/// </summary>
	public enum UpdateNotificationType
	{
		FREE_HINTS_ADDED
	}

	/// <summary>
	/// Features announced once inside the pages that offer them.
	/// </summary>
	public enum UpdateFeatureType
	{
		FreeHintsAdded,
		XmasPackAdded
	}

	/// <summary>
	/// Decides which update notices a player still has to see, and remembers in SecureStorage the
	/// ones shown.
	/// </summary>
	public static class UpdateNotifier
	{
		private const string cNotificationShownKey = "UpdateNotificationShown.";
		private const string cFeatureShownKey = "UpdateFeatureShown.";

		/// <summary>
		/// True only in the first session after install; FlowGameMain sets it.
		/// </summary>
		public static bool IsNewInstall { get; set; }

		/// <summary>
		/// The first notice not shown yet, counted as shown from now on; null when there is none.
		/// </summary>
		public static UpdateNotificationType? GetUpdateNotificationType()
		{
			foreach (UpdateNotificationType type in System.Enum.GetValues(typeof(UpdateNotificationType)))
			{
				if (!SecureStorage.GetBool(cNotificationShownKey + type, false))
				{
					RegisterNotificationShown(type);
					return type;
				}
			}

			return null;
		}

		public static void RegisterNotificationShown(UpdateNotificationType type)
		{
			SecureStorage.SetBool(cNotificationShownKey + type, true);
			SecureStorage.Save();
		}

		public static bool CanShowFeatureNotification(UpdateFeatureType feature)
		{
			return !SecureStorage.GetBool(cFeatureShownKey + feature, false);
		}

		public static void RegisterFeatureNotificationShown(UpdateFeatureType feature)
		{
			SecureStorage.SetBool(cFeatureShownKey + feature, true);
			SecureStorage.Save();
		}
	}
}
