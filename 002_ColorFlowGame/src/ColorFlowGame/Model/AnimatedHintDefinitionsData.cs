using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Model
{
	public static partial class AnimatedHintDefinitions
	{
		/// <summary>
		/// The hints are HintDefinitions' per pack. The time trial (key 0) gets its own list,
		/// since RandomizeLevelOrder shuffles it with the levels: the first pack's hints for the
		/// first pack's levels, then none for the grid levels.
		/// </summary>
		static AnimatedHintDefinitions()
		{
			Hints = new Dictionary<int, List<List<Hint>>>(HintDefinitions.Hints);

			List<List<Hint>> timeTrial = new List<List<Hint>>(HintDefinitions.Hints[1]);
			timeTrial.AddRange(ColorGraphGenerator.oooldLevels.Select(level => new List<Hint>()));
			Hints.Add(0, timeTrial);
		}
	}
}
