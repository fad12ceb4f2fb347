// Stand-in for Unity's PlayerPrefs: typed key-value store kept in a file in the folder named by COLORFLOW_DATA.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps values in memory and in "playerprefs.txt" in the data folder; written on every Set and on Save,
	/// so a killed run keeps its data. The folder is re-read when COLORFLOW_DATA changes.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> sValues;
		private static string sLoadedFolder;

		/// <summary>Stand-in only: the data folder (COLORFLOW_DATA or a folder under the temp folder).</summary>
		public static string Folder
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("COLORFLOW_DATA");
				// Unity keeps PlayerPrefs in a platform store such as the registry or a plist;
				// this stub uses a text file in this folder instead.
				if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "colorflow");
				return folder;
			}
		}

		private static string FilePath { get { return Path.Combine(sLoadedFolder, "playerprefs.txt"); } }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		/// <summary>
		/// Set has already written each change, so Save here only rewrites the file, and does
		/// nothing before any value is loaded.
		/// </summary>
		public static void Save()
		{
			if (sValues != null) Write();
		}

		/// <summary>Stand-in only: forgets the loaded values so the next use reads the data folder again.</summary>
		public static void Reload()
		{
			sValues = null;
			sLoadedFolder = null;
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				var folder = Folder;
				if (sValues == null || sLoadedFolder != folder)
				{
					sLoadedFolder = folder;
					sValues = Load();
				}
				return sValues;
			}
		}

		private static Dictionary<string, object> Load()
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return values;
			foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				var key = Unescape(parts[1]);
				var text = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					default: values[key] = text; break;
				}
			}
			return values;
		}

		private static void Write()
		{
			Directory.CreateDirectory(sLoadedFolder);
			var sb = new StringBuilder();
			foreach (var pair in sValues)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			var tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), Encoding.UTF8);
			File.Move(tmp, FilePath, true);
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
