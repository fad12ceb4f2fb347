using System.Collections.Generic;
using System.Linq;

namespace ColorFlowGame.Model.Generator
{
	/// <summary>
	/// Turns a pack definition name into that pack's levels. Three names have no definition file:
	/// the Grid Pack's 45 levels come from ColorGraphGenerator.GetGraph, which wraps its level
	/// numbers over the generator's grid layouts; the time trial takes the first pack's levels and
	/// then each grid layout once; the Xmas pack takes the Xmas levels of the other packs.
	/// </summary>
	public static class DesignerDefinitions
	{
		public static List<FlowGraph> GetLevelLoader(string packDefinitionName)
		{
			switch (packDefinitionName)
			{
				case "FirstPackDefinitions":
					return load(FirstPackDefinitions.Levels);
				case "SecondPackDefinitions":
					return load(SecondPackDefinitions.Levels);
				case "ThirdPackDefinitions":
					return Enumerable.Range(1, 45).Select(ColorGraphGenerator.GetGraph).ToList();
				case "FourthPackDefinitions":
					return load(FourthPackDefinitions.Levels);
				case "FifthPackDefinitions":
					return load(FifthPackDefinitions.Levels);
				case "SixthPackDefinitions":
					return load(SixthPackDefinitions.Levels);
				case "SeventhPackDefinitions":
					return load(SeventhPackDefinitions.Levels);
				case "EighthPackDefinitions":
					return load(FirstPackDefinitions.Levels.Concat(SixthPackDefinitions.Levels).Where(l => l.Name.StartsWith("Xmas")));
				case "TimeTrialPackDefinitions":
					return load(FirstPackDefinitions.Levels).Concat(gridLevels()).ToList();
				default:
					throw new KeyNotFoundException("No pack definition named " + packDefinitionName);
			}
		}

		static List<FlowGraph> load(IEnumerable<LevelDescriptor> levels)
		{
			return levels.Select(ColorGraphGenerator.GraphFromDefinition).ToList();
		}

		static List<FlowGraph> gridLevels()
		{
			return ColorGraphGenerator.oooldLevels.Select(level => level()).ToList();
		}
	}
}
