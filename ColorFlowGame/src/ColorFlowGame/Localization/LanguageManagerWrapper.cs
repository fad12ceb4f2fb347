using SmartLocalization;

namespace ColorFlowGame.Localization
{
	/// <summary>
	/// The game's texts by "SL.*" key, read through SmartLocalization from the English language
	/// file embedded in the game assembly.
	/// </summary>
	public class LanguageManagerWrapper
	{
		/// <summary>
		/// Manifest name of Resources/Localization/Language.en.resx.
		/// </summary>
		public const string cLanguageResource = "Localization/Language.en.resx";

		private static bool sLoaded;

		public LanguageManagerWrapper()
		{
			if (!sLoaded)
			{
				using (var stream = typeof(LanguageManagerWrapper).Assembly.GetManifestResourceStream(cLanguageResource))
				{
					LanguageManager.Instance.LoadLanguageFile(stream);
				}
				sLoaded = true;
			}
		}

		/// <summary>
		/// The text for the key, or the key itself when the language file lacks it.
		/// </summary>
		public string GetTextForKey(string key)
		{
			return LanguageManager.Instance.GetTextValue(key) ?? key;
		}
	}
}
