/*
 * Counts how many hints in the shared Hints table are unlocked, and turns a JSON definition into a
 * move sequence. Hints is keyed by pack id, then level index, then hint position, and each
 * position is checked with Hint.IsHintUnlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

namespace ColorFlowGame.Model
{
	public static partial class AnimatedHintDefinitions
	{
		/// <summary>
		/// Pack id mapped to one hint list per level; it must be assigned before UnlockedHintsCount
		/// runs, which calls ContainsKey on it.
		/// </summary>
		public static Dictionary<int, List<List<Hint>>> Hints;

		public static int UnlockedHintsCount()
		{
			int result = 0;

			// Walks the pack keys from 1 while they have hints; the time trial's key 0 is not
			// counted.
			for(int pack = 1; Hints.ContainsKey(pack); ++pack)
			{
				List<List<Hint>> levels = Hints[pack];
				
				for(int l = 0; l < levels.Count; ++l)
				{
					// Position within the level, post-incremented, so a level's first hint is
					// checked as index 0.
					int hintIndex = 0;
					foreach(Hint hint in levels[l])
					{
						if(Hint.IsHintUnlocked(pack, l, hintIndex++))
							++result;
					}
				}
			}

			return result;
		}

		private static List<List<string>> getMoveSequenceFromDefinition(string definition)
		{
			JSONNode data = JSON.Parse(definition);

			if(data != null && data.AsArray != null)
			{
				// Top-level elements that are not arrays are dropped, and each kept array becomes
				// its string values, so [["a","b"],3] gives one sequence ["a","b"].
				return data.AsArray.Childs.Where(n => n.AsArray != null).Select(n => n.AsArray.Childs.Select(m => m.Value).ToList()).ToList();
			}else{
				return new List<List<string>>();
			}
		}
	}
}
