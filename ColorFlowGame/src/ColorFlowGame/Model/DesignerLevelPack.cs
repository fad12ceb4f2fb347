using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Model
{
	/// <summary>
	/// The levels made in the designer. They are kept in secure storage under cLevelsKey; the
	/// pack's name, DesignerPackName, is the key PlayerMeta keeps the pack's scores under.
	/// </summary>
	public class DesignerLevelPack : LevelPack
	{
		public const string DesignerPackName = "DesignerLevels";
		const string cLevelsKey = "DesignerLevelDefinitions";

		List<LevelDescriptor> mDescriptors = new List<LevelDescriptor>();

		public DesignerLevelPack()
			: base(-1, DesignerPackName, string.Empty, "pack1-icon", ColorCode.Blue, false, new List<FlowGraph>(), DesignerPackName)
		{
		}

		/// <summary>
		/// Loads the levels last saved by SaveDesignerLevels.
		/// </summary>
		public void Initialize()
		{
			var descriptors = new List<LevelDescriptor>();
			string text = SecureStorage.GetString(cLevelsKey, string.Empty);
			var saved = text.Length > 0 ? Json.Deserialize(text) as List<object> : null;
			if (saved != null)
			{
				foreach (var entry in saved.OfType<Dictionary<string, object>>())
				{
					descriptors.Add(new LevelDescriptor(entry["Name"] as string, entry["Definition"] as string));
				}
			}
			Initialize(descriptors);
		}

		/// <summary>
		/// Takes the given levels; definitions may come with their quotes escaped (\"), as the
		/// designer and the game pass them.
		/// </summary>
		public void Initialize(List<LevelDescriptor> descriptors)
		{
			mDescriptors = descriptors.Select(d => new LevelDescriptor(d.Name, d.Definition.Replace("\\\"", "\""))).ToList();
			mLevels = mDescriptors.Select(ColorGraphGenerator.GraphFromDefinition).ToList();
		}

		/// <summary>
		/// Stores the levels and returns the stored text: a JSON list of {"Name", "Definition"},
		/// in which each definition reads as an escaped string ready for a pack file.
		/// </summary>
		public string SaveDesignerLevels()
		{
			var entries = mDescriptors.Select(d => (object)new Dictionary<string, object> { { "Name", d.Name }, { "Definition", d.Definition } }).ToList();
			string text = Json.Serialize(entries);
			SecureStorage.SetString(cLevelsKey, text);
			SecureStorage.Save();
			return text;
		}
	}
}
