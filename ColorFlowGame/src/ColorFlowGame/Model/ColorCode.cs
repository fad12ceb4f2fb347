using UnityEngine;

namespace ColorFlowGame.Model
{
	/// <summary>
	/// The six paint colours, in the order of FlowColors.Colors; callers cast (ColorCode)(i % 6),
	/// so the values run 0 to 5.
	/// </summary>
	public enum ColorCode
	{
		Red,
		Orange,
		Yellow,
		Green,
		Blue,
		Purple
	}

	public static class ColorCodeExtensions
	{
		/// <summary>
		/// The theme's drawing colour for a colour code; Theme.SetTheme must have run.
		/// </summary>
		public static Color GetColor(this ColorCode color)
		{
			Theme theme = Theme.Instance;
			switch (color)
			{
				case ColorCode.Red:
					return theme.Red;
				case ColorCode.Orange:
					return theme.Orange;
				case ColorCode.Yellow:
					return theme.Yellow;
				case ColorCode.Green:
					return theme.Green;
				case ColorCode.Blue:
					return theme.Blue;
				default:
					return theme.Purple;
			}
		}
	}
}
