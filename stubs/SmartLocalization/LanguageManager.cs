// Stand-in for SmartLocalization's LanguageManager: texts by key read from a SmartLocalization .resx language file.
//
// Contract with the game (ColorFlowGame.Localization.LanguageManagerWrapper):
// - LanguageManager.Instance is the one manager.
// - LoadLanguageFile(Stream) or LoadLanguageFile(string path) reads a .resx in XML form
//   (<data name="SL.key"><value>text</value></data>) and replaces the loaded texts.
// - ChangeLanguage(code) loads the embedded resource whose manifest name ends in "Language.<code>.resx"
//   from any loaded assembly (the game ships "Localization/Language.en.resx").
// - GetTextValue(key) gives the text, or null for an unknown key; HasKey(key) tells if it is known.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager sInstance;

		private readonly Dictionary<string, string> mTexts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (sInstance == null) sInstance = new LanguageManager();
				return sInstance;
			}
		}

		public void LoadLanguageFile(Stream stream)
		{
			var document = XDocument.Load(stream);
			mTexts.Clear();
			foreach (var data in document.Root.Elements("data"))
			{
				var name = data.Attribute("name");
				var value = data.Element("value");
				if (name != null) mTexts[name.Value] = value != null ? value.Value : "";
			}
		}

		public void LoadLanguageFile(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				LoadLanguageFile(stream);
			}
		}

		/// <summary>Loads the embedded language file of the code; throws when no assembly ships it.</summary>
		public void ChangeLanguage(string languageCode)
		{
			string fileName = "Language." + languageCode + ".resx";
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic) continue;
				foreach (var resource in assembly.GetManifestResourceNames())
				{
					if (resource == fileName || resource.EndsWith("/" + fileName) || resource.EndsWith("." + fileName))
					{
						using (var stream = assembly.GetManifestResourceStream(resource))
						{
							LoadLanguageFile(stream);
						}
						return;
					}
				}
			}
			throw new FileNotFoundException("SmartLocalization: no language file " + fileName);
		}

		public string GetTextValue(string key)
		{
			string text;
			return key != null && mTexts.TryGetValue(key, out text) ? text : null;
		}

		public bool HasKey(string key)
		{
			return key != null && mTexts.ContainsKey(key);
		}
	}
}
