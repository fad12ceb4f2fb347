/*
 * Graph vertex holding a tag, a position, a color and its list of incident edges. Position and
 * IsSelected raise NotifyPropertyChanged only when the value changes, so repeated equal
 * assignments are silent; Tag and Color never notify. Every constructor runs the parameterless one
 * first, so Edges always starts as an empty list. GetJson writes the tag, the position rounded to
 * whole numbers and, optionally, the color. FromJson reads these back, handing the C entry,
 * present or not, to FlowColorState.FromJson.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ColorFlowGame.ViewModels;
using System.Linq;
using SimpleJSON;


namespace ColorFlowGame.Model
{
    public class FlowNode : BaseViewModel
    {
        private bool mIsSelected;
        private Vector2 mPosition;

        public FlowNode()
        {
            Edges = new List<FlowEdge>();
        }

        public FlowNode(string tag, Vector2 position, FlowColorState color) : this()
        {
            Tag = tag;
            Position = position;
            Color = color;
        }

        public FlowNode(string tag, Vector2 position) : this()
        {
            Tag = tag;
            Position = position;
            // Without a color argument, the node gets a fresh default color rather than a null
            // Color.
            Color= new FlowColorState();
        }

        public string Tag
        {
            get;
            set;
        }

        public Vector2 Position
        {
            get
            {
                return mPosition;
            }

            set
            {
                // Unity's Vector2 equality is approximate, so moves smaller than its tolerance
                // neither update nor notify.
                if (mPosition != value)
                {
                    mPosition = value;
                    NotifyPropertyChanged("Position");
                }
            }
        }

        public List<FlowEdge> Edges { get; protected set; }

        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }

            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public FlowColorState Color { get; set;}

        public FlowEdge GetEdge(FlowNode connectedNode)
        {
            // Searches only this node's own Edges list, matching either direction; returns null if
            // no edge links the two nodes.
            return Edges.FirstOrDefault(e => e.IsEdge(this, connectedNode));
        }

        public override string ToString()
        {
            return string.Format("Node({0}, {1})", Tag, Color);
        }

        public object GetJson()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            // A null tag is written as an empty string, so the T key is always present and
            // IsValidJson passes on reload.
            result.Add("T", Tag == null ? string.Empty : Tag);
            // Rounds to whole units, so fractions are lost on save: 12.6 becomes 13, while 12.5
            // becomes 12 under the default round-to-even rule.
            result.Add("x", Math.Round(Position.x, 0));
            result.Add("y", Math.Round(Position.y ,0));
            var color = Color.GetJson();
            // The color is written only when its JSON is a non-empty dictionary; any other shape
            // is left out.
            if (color is Dictionary<string, object> && (color as Dictionary<string, object>).Count > 0)
            {
                result.Add("C", color);
            }

            return result;
        }

        public static bool IsValidJson(JSONNode node)
        {
            // C is optional; only the tag and the two coordinates are required.
            return node["T"] != null &&
                node["x"] != null &&
                node["y"] != null;
        }

        public static FlowNode FromJson(JSONNode node)
        {
            // A tag saved from null comes back as an empty string, not null.
            return new FlowNode(node["T"].Value, 
                new Vector2(node["x"].AsFloat, node["y"].AsFloat),
                FlowColorState.FromJson(node["C"]));
        }
    }
}
