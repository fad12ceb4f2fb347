/*
 * Defines the six game colors and their mixing rules. The order of Colors fixes both the one-based
 * ids used by ColorToId and IdToColor and the row and column order of ColorCombineMap, which
 * Combine reads. GameCompletedEventArgs holds a score, high-score and last-in-package flags and a
 * nullable achievement, all settable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ColorFlowGame.Model
{
    public static class FlowColors
    {
        public static List<ColorCode> Colors = new List<ColorCode> 
        {
            ColorCode.Red,
            ColorCode.Orange,
            ColorCode.Yellow,
            ColorCode.Green,
            ColorCode.Blue,
            ColorCode.Purple
        };

        public static List<ColorCode> PrimaryColors = new List<ColorCode>
        {
            ColorCode.Red,
            ColorCode.Yellow,
            ColorCode.Blue
        };

        public static List<ColorCode> CompositeColors = new List<ColorCode>
        {
          ColorCode.Orange,
          ColorCode.Green,
          ColorCode.Purple
        };
        #region Public Methods

        /// <summary>
        /// Composites yield two primaries (Orange gives Yellow and Red); any other color, primary
        /// included, comes back alone in a new list.
        /// </summary>
        public static List<ColorCode> GetComposingColors(ColorCode color)
        {
            switch (color)
            {
                case ColorCode.Orange:
                    return new List<ColorCode> { ColorCode.Yellow, ColorCode.Red };
                case ColorCode.Green:
                    return new List<ColorCode> { ColorCode.Yellow, ColorCode.Blue };
                case ColorCode.Purple:
                    return new List<ColorCode> { ColorCode.Blue, ColorCode.Red };
                default:
                    return new List<ColorCode> { color };
            }
        }

        /// <summary>
        /// Scales 0–255 channels into Unity's 0–1 floats; e.g. 255, 128, 0 gives 1, about 0.502, 0.
        /// </summary>
        public static Color GetRGBColor(int r, int g, int b)
        {
            return new Color((float)r / 255f, (float)g / 255f, (float)b / 255f);
        }

        public static ColorCode? Combine(ColorCode? a, ColorCode? b)
        {
            // Equal inputs, including two nulls, return early, so the map's diagonal is never read
            // here.
            if (a == b) return a;
            // Only a decides when either side is null: Combine(Red, null) is Red but Combine(null,
            // Red) is null.
            if (a == null || b == null) return a;
            // The map is symmetric, so the order of two non-null colors does not matter; e.g. Red
            // and Yellow read row 0, column 2 for Orange, while a null entry such as Orange with
            // Blue means no mix.
            return ColorCombineMap[Colors.IndexOf(a.Value), Colors.IndexOf(b.Value)];
        }

        public static int ColorToId(ColorCode? color)
        {
            if (color == null) return 0;
            // A color not in Colors gets IndexOf -1, so it also maps to 0, the same as null.
            return Colors.IndexOf(color.Value) + 1;
        }

        public static ColorCode? IdToColor(int id)
        {
            if (id == 0) return null;
            // Ids outside 0 to 6 throw ArgumentOutOfRangeException from the list indexer.
            return Colors[id - 1];
        }
        #endregion

        #region Private Members

        public static ColorCode?[,] ColorCombineMap = new ColorCode?[,] {
         //     R                                     O                                     Y                                     G                                     B                                     P
        /* R */{ ColorCode.Red,  ColorCode.Orange,  ColorCode.Orange,    null,            ColorCode.Purple,     ColorCode.Purple},
        /* O */{ ColorCode.Orange,   ColorCode.Orange,    ColorCode.Orange,    null,            null,                 null},
        /* Y */{ ColorCode.Orange,   ColorCode.Orange,    ColorCode.Yellow,    ColorCode.Green,      ColorCode.Green,      null},
        /* G */{ null,            null,                 ColorCode.Green,     ColorCode.Green,      ColorCode.Green,      null},
        /* B */{ ColorCode.Purple, null,                 ColorCode.Green,     ColorCode.Green,      ColorCode.Blue,       ColorCode.Purple},
        /* P */{ ColorCode.Purple, null,                 null,                null,            ColorCode.Purple,     ColorCode.Purple},
       };

        #endregion
    }

	public class GameCompletedEventArgs: EventArgs 
	{
        #region Public methods

        public GameCompletedEventArgs(LevelScoreType score,bool isLastInPackage,bool isHighScore,Achievement? achievement)
        {
            Score = score;
            IsLastInPackage = isLastInPackage;
            IsHighScore = isHighScore;
            Achievement = achievement;
        }

        #endregion

        #region Public Properties

        public LevelScoreType Score { get; set; }
        public bool IsLastInPackage { get; set; }
        public bool IsHighScore { get; set; }
        public Achievement? Achievement { get; set; }

        #endregion
    }
}
