/*
 * Holds a hint's text and/or move sequence and keeps a static record of unlocked hints as pack id
 * to level to hint indices. The record is read from SecureStorage on first use and written back
 * under one key as concatenated "||pack|level|hint||" records. Unlocking logs an analytics event,
 * adds the index to the record and re-saves the whole encoded record. Every query and unlock calls
 * loadMapping first, so storage is read only while the record is still null.
 */
using System.Text;
using System.Linq;
using System;
using System.Collections.Generic;
using ColorFlowGame.ViewModels;

namespace ColorFlowGame.Model
{
	public class Hint : BaseViewModel
	{
		public const string cHintsUnlockedKey = "UnlockedHints";
		
		/// <summary>
		/// Null until the first loadMapping call, then shared by all static members for the rest of
		/// the process.
		/// </summary>
		private static Dictionary<int, Dictionary<int, List<int>>> mapping;

		public Hint(string text) : this(text, null)
		{
			
		}
		
		public Hint(List<List<string>> moveSequence) : this(null, moveSequence)
		{
		}

		public Hint(string text, List<List<string>> moveSequence)
		{
			this.Text = text;
			this.MoveSequence = moveSequence;
			// Every new hint starts locked; this flag is not derived from the stored unlock
			// record.
			this.IsLocked = true;
		}

		public string Text { get; set; }
		public List<List<string>> MoveSequence { get; set; }

		public bool IsLocked { get; set; }

		public static bool IsHintUnlocked(int packId, int level, int hintIndex)
		{
			Hint.loadMapping();
			// The checks short-circuit, so a missing pack or level returns false instead of
			// throwing.
			return mapping.ContainsKey(packId) && mapping[packId].ContainsKey(level) && mapping[packId][level].Contains(hintIndex);
		}

		public static void UnlockHint(int packId, int level, int hintIndex)
		{
			string eventName = "Hint.Unlock";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// Pack 2, level 5, hint 1 gives "P2_L5_H1"; the Level parameter is then "P2_L5".
			parameters.Add("HintCode", string.Format("P{0}_L{1}_H{2}", packId, level, hintIndex));
			parameters.Add("Level", string.Format("P{0}_L{1}", packId, level));
			FlurryWrapper.LogEvent(eventName, parameters);

			Hint.loadMapping();

			// Duplicates are ignored, so unlocking the same hint twice saves an unchanged string.
			Hint.addMapping(mapping, packId, level, hintIndex);

			string data = Hint.EncodeData(mapping);
			UnityEngine.Debug.Log("Saving hint data: "+data);
			SecureStorage.SetString(cHintsUnlockedKey, data);
		}

		public static int CountUnlockedHints()
		{
			Hint.loadMapping();
			int result = 0;

			foreach(Dictionary<int, List<int>> levels in mapping.Values)
			{
				foreach(List<int> values in levels.Values)
				{
					// Counts every stored entry, including pack 0, unlike UnlockedHintsCount,
					// which starts from pack 1.
					result += values.Count;
				}
			}

			UnityEngine.Debug.Log("Hints -> unlocked hints: "+result);
			return result;
		}

		private static string EncodeData(Dictionary<int, Dictionary<int, List<int>>> mapping)
		{
			StringBuilder builder = new StringBuilder();

			foreach(int packId in mapping.Keys)
			{
				foreach(int level in mapping[packId].Keys)
				{
					foreach(int hintIndex in mapping[packId][level])
					{
						// Pack 1, level 3, hint 0 gives "||1|3|0||"; adjacent records meet as
						// "||||", which DecodeData discards.
						builder.Append(string.Format("||{0}|{1}|{2}||", packId, level, hintIndex));
						UnityEngine.Debug.Log("=>"+builder.ToString());
					}
				}
			}

			return builder.ToString();
		}

		private static Dictionary<int, Dictionary<int, List<int>>> DecodeData(string data)
		{
			// Splitting "||1|3|0||||2|0|1||" on "||" and dropping empties gives "1|3|0" and
			// "2|0|1".
			string[] segments = data.Split(new string[]{"||"}, StringSplitOptions.RemoveEmptyEntries).ToArray();

			Dictionary<int, Dictionary<int, List<int>>> result = new Dictionary<int, Dictionary<int, List<int>>>();

			foreach(string segment in segments)
			{
				string[] array = segment.Split(new string[]{"|"}, StringSplitOptions.RemoveEmptyEntries).ToArray();

				// Segments without exactly three non-empty fields are skipped.
				if(array.Length == 3)
				{
					int packId = -5;
					int.TryParse(array[0], out packId);
					int level = -5;
					int.TryParse(array[1], out level);
					int hintIndex = -5;
					int.TryParse(array[2], out hintIndex);

					if(packId != -5 && level != -5 && hintIndex != -5)
					{
						addMapping(result, packId, level, hintIndex);
					}
				}
			}

			return result;
		}

		private static void loadMapping()
		{
			// If the key is absent, the record stays empty.
			if(mapping == null)
			{
				mapping = new Dictionary<int, Dictionary<int, List<int>>>();

				if(SecureStorage.HasKey(cHintsUnlockedKey))
				{
					string data = SecureStorage.GetString(cHintsUnlockedKey, string.Empty);
					UnityEngine.Debug.Log("Loaded hint data: "+data);
					mapping = DecodeData(data);
				}
			}
		}

		/// <summary>
		/// Creates missing pack and level entries; each level's index list never holds duplicates.
		/// </summary>
		private static void addMapping(Dictionary<int, Dictionary<int, List<int>>> result, int packId, int levelId, int hintIndex)
		{
			if(!result.ContainsKey(packId))
			{
				UnityEngine.Debug.Log("case 1");
				result.Add(packId, new Dictionary<int, List<int>>());
			}

			if(!result[packId].ContainsKey(levelId))
			{
				UnityEngine.Debug.Log("case 2");
				result[packId].Add(levelId, new List<int>());
			}

			if(!result[packId][levelId].Contains(hintIndex))
			{
				UnityEngine.Debug.Log("case 3");
				result[packId][levelId].Add(hintIndex);
			}
		}

		public Hint Clone()
		{
			// The copy shares the same MoveSequence list and comes out locked whatever this hint's
			// IsLocked is.
			return new Hint(this.Text, this.MoveSequence);
		}
	}
}
