/*
 * Holds one shared set of fonts, paint colours, text and background colours, and edge stroke
 * widths that views read through the static Instance. SetTheme builds that set from a ThemeType
 * and assigns it to Instance, which is null until the first call. Every property has a private
 * setter, so the values are fixed once the object initializer in watercolorsv3 returns. Colours
 * are built with FlowColors.GetRGBColor from three integer components.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame
{
	/// <summary>
	/// This is the only value, and SetTheme maps it, along with any other value, to the
	/// watercolorsv3 set.
	/// </summary>
	public enum ThemeType
	{
		Watercolorsv3
	}

	/// <summary>
	/// Fonts, colours and line sizes the views draw with. SetTheme must run before any view or
	/// AchievementUIDescription reads Instance. Font names are atlas font names, loaded from
	/// "Atlases/" + name.
	/// </summary>
	public class Theme
	{
		/// <summary>
		/// Each SetTheme call assigns a newly built Theme object here rather than changing the
		/// current one.
		/// </summary>
		public static Theme Instance { get; private set; }

		public static void SetTheme(ThemeType themeType)
		{
			switch (themeType)
			{
				// The default branch catches every value, so a ThemeType added without its own
				// case still gets the watercolorsv3 set.
				default:
					Instance = watercolorsv3();
					break;
			}
		}

		public string RootkitFont { get; private set; }
		public string RootkitBigFont { get; private set; }
		public string RootkitXXLFont { get; private set; }
		public string NixieOneFont { get; private set; }
		public string ActionManFont { get; private set; }

		/// <summary>
		/// The six paint colours, in ColorCode order.
		/// </summary>
		public Color Red { get; private set; }
		public Color Orange { get; private set; }
		public Color Yellow { get; private set; }
		public Color Green { get; private set; }
		public Color Blue { get; private set; }
		public Color Purple { get; private set; }

		/// <summary>
		/// In watercolorsv3 several colours repeat others' components: StoreButtonColor matches
		/// Blue, HintsQuestionColor matches Green, LevelBandPerfectColor matches Yellow and
		/// PackTitleColor matches TextColor. Changing one of them does not change its twin.
		/// </summary>
		public Color TextColor { get; private set; }
		public Color TitleTextColor { get; private set; }
		public Color LevelTextColor { get; private set; }
		public Color SuggestionTextColor { get; private set; }
		public Color BackgroundColor { get; private set; }
		public Color GraphBackgroundColor { get; private set; }
		public Color StoreButtonColor { get; private set; }
		public Color HintsQuestionColor { get; private set; }
		public Color InGameHLineColor { get; private set; }
		public Color MenuHLineColor { get; private set; }
		public Color PackLockedColor { get; private set; }
		public Color PackTitleColor { get; private set; }
		public Color LevelBandPerfectColor { get; private set; }
		public Color LevelBandCompletedColor { get; private set; }

		/// <summary>
		/// Width of an edge's paint stroke and of its thin empty line.
		/// </summary>
		public float EdgeSize { get; private set; }
		public float EdgeLineSize { get; private set; }

		/// <summary>
		/// Soft paint colours on warm paper.
		/// </summary>
		private static Theme watercolorsv3()
		{
			// Every property is set here. One left out would keep default(Color), which is
			// transparent black, or null for a font name.
			return new Theme
			{
				RootkitFont = "Rootkit",
				RootkitBigFont = "RootkitBig",
				RootkitXXLFont = "RootkitXXL",
				NixieOneFont = "NixieOne",
				ActionManFont = "ActionMan",

				Red = FlowColors.GetRGBColor(226, 75, 74),
				Orange = FlowColors.GetRGBColor(244, 146, 58),
				Yellow = FlowColors.GetRGBColor(246, 205, 70),
				Green = FlowColors.GetRGBColor(120, 186, 86),
				Blue = FlowColors.GetRGBColor(70, 143, 206),
				Purple = FlowColors.GetRGBColor(146, 96, 176),

				TextColor = FlowColors.GetRGBColor(90, 84, 78),
				TitleTextColor = FlowColors.GetRGBColor(125, 59, 69),
				LevelTextColor = FlowColors.GetRGBColor(110, 104, 98),
				SuggestionTextColor = FlowColors.GetRGBColor(196, 72, 84),
				BackgroundColor = FlowColors.GetRGBColor(248, 244, 234),
				GraphBackgroundColor = FlowColors.GetRGBColor(241, 236, 224),
				StoreButtonColor = FlowColors.GetRGBColor(70, 143, 206),
				HintsQuestionColor = FlowColors.GetRGBColor(120, 186, 86),
				InGameHLineColor = FlowColors.GetRGBColor(214, 207, 193),
				MenuHLineColor = FlowColors.GetRGBColor(200, 192, 178),
				PackLockedColor = FlowColors.GetRGBColor(176, 170, 162),
				PackTitleColor = FlowColors.GetRGBColor(90, 84, 78),
				LevelBandPerfectColor = FlowColors.GetRGBColor(246, 205, 70),
				LevelBandCompletedColor = FlowColors.GetRGBColor(186, 214, 170),

				EdgeSize = 14f,
				EdgeLineSize = 3f
			};
		}
	}
}
