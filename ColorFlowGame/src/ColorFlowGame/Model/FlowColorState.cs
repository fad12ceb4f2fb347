/*
 * Tracks three nullable colors, start, current and goal, raising a property-change notification
 * only when a setter gets a new value. Restore resets current to start, GetGoalOrCurrentColor
 * prefers the goal, and the JSON pair saves only start and goal as FlowColors ids under "S" and
 * "G", so a loaded state's current color equals its start.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ColorFlowGame.Model
{
    // The start-of-level color is saved in StartColor; the current
    // color, reflecting any adjustments to account for any composite
    // color changes made based on nearby pieces, is in CurrentColor.
    // GoalColor is the target, i.e., the square(s) this will be plugged into.
    public class FlowColorState : ColorFlowGame.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Leaves all three colors null; FromJson returns this for a null node.
        /// </summary>
        public FlowColorState() : this(null, null)
        {
        }

        public FlowColorState(ColorCode goalColor) : this(null, goalColor)
        {
        }

        /// <summary>
        /// Current begins equal to start, so a new state needs no Restore call.
        /// </summary>
        public FlowColorState(ColorCode? startColor, ColorCode? goalColor)
        {
            StartColor = startColor;
            CurrentColor = startColor;
            GoalColor = goalColor;
        }

        #region Properties

        public ColorCode? StartColor
        {
            get { return mStartColor; }
            set
            {
                // The guard keeps reassigning the same value from raising a notification;
                // CurrentColor and GoalColor follow the same pattern.
                if (mStartColor != value)
                {
                    mStartColor = value;
                    NotifyPropertyChanged("StartColor");
                }
            }
        }
        public ColorCode? CurrentColor
        {
            get { return mCurrentColor; }
            set
            {
                if (mCurrentColor != value)
                {
                    mCurrentColor = value;
                    NotifyPropertyChanged("CurrentColor");
                }
            }
        }
        public ColorCode? GoalColor
        {
            get { return mGoalColor; }
            set
            {
                if (mGoalColor != value)
                {
                    mGoalColor = value;
                    NotifyPropertyChanged("GoalColor");
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// StartColor must change before Restore runs, or CurrentColor would be reset to the old
        /// start.
        /// </summary>
        public void Restore(ColorCode startColor)
        {
            StartColor = startColor;
            Restore();
        }

        // Restore to start color
        public void Restore()
        {
            CurrentColor = StartColor;
        }

        public ColorCode? GetGoalOrCurrentColor()
        {
            // E.g. current Orange with goal Green returns Green; with no goal it returns Orange.
            return GoalColor != null ? GoalColor : CurrentColor;
        }

        public override string ToString()
        {
            return string.Format("Color({0},{1})", CurrentColor, GoalColor);
        }

        #endregion

        #region Json Serializability

        /// <summary>
        /// A null start or goal leaves its key out; e.g. start Red, goal Blue gives S=1, G=5, each
        /// id being the index in FlowColors.Colors plus one.
        /// </summary>
        public object GetJson()
        {
            var hash = new Dictionary<string, object>();
            if (StartColor.HasValue)
            {
                hash.Add("S", FlowColors.ColorToId(StartColor));
            }
            if (GoalColor.HasValue)
            {
                hash.Add("G", FlowColors.ColorToId(GoalColor));
            }
            return hash;
        }

        public static FlowColorState FromJson(JSONNode node)
        {
            if (node == null)
            {
                return new FlowColorState();
            }
            // An id of 0 maps back to null, so an unread key leaves that color null; e.g. S=1
            // alone yields Red start and current with no goal.
            int startColor = 0;
            int goalColor = 0;
            if (node["S"] != null)
            {
                startColor = node["S"].AsInt;
            }
            if (node["G"] != null)
            {
                goalColor = node["G"].AsInt;
            }
            return new FlowColorState(FlowColors.IdToColor(startColor), FlowColors.IdToColor(goalColor));
        }

        #endregion

        #region Private members

        /// <summary>
        /// Returns "_" for null; a color missing from the static map throws KeyNotFoundException.
        /// </summary>
        private String getColorCode(ColorCode? color)
        {
            if (color == null) return "_";
            return sColorStringCodes[color.Value];
        }

        static FlowColorState()
        {
            sColorStringCodes = new Dictionary<ColorCode, string>() {
                { ColorCode.Red, "R" },
                { ColorCode.Yellow, "Y" },
                { ColorCode.Blue, "B" },
                { ColorCode.Orange, "O" },
                { ColorCode.Green, "G" },
                { ColorCode.Purple, "P" }
            };
        }

        private ColorCode? mStartColor;
        private ColorCode? mCurrentColor;
        private ColorCode? mGoalColor;

        private static Dictionary<ColorCode, String> sColorStringCodes;

        #endregion
    }
}
