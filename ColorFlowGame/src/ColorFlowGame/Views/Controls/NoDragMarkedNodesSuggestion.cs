/*
 * Shows a caption at the top of the screen and an arrow pointing at a target node.
 * UpdateSuggestionArrow chooses where the arrow starts. It looks at eight points around the target
 * and takes the one farthest from its nearest graph node. The same method can be called again with
 * a new target, which ends the old arrow and draws a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls {
    public class NoDragMarkedNodesSuggestion : GraphSuggestion {

        public FlowNode Target;
        public SuggestionText mText;
        private SuggestionArrow mArrow;
        /// <summary>
        /// This is the offset from the target, on each axis, for every candidate arrow start.
        /// </summary>
        public static readonly float arrowSize = 40.0f;
        public NoDragMarkedNodesSuggestion(ColorGraphView graphView, FlowNode target, string text) : base(graphView) {
            this.Target = target;
            mText = new SuggestionText(text);
        }

        public override void Start() {
            mText.y = SuggestionText.TopPossition;
            this.AddChild(mText);
            mElements.Add(mText);
            mText.Start();

            UpdateSuggestionArrow(Target);
        }

        /// <summary>
        /// Candidates are the eight points one arrowSize away around the target. Points that fall
        /// off screen are dropped, as are points within 90 units of the top or bottom edge. Each
        /// remaining point is scored by its squared distance to the nearest graph node. The highest
        /// score wins, and on a tie the earlier point in the list is kept. Old arrows are ended,
        /// but they stay in mElements.
        /// </summary>
        public void UpdateSuggestionArrow(FlowNode target) {
            if (mArrow != null) {
                mArrow.End();
            }
            Target = target;
            var candidates = new List<Vector2> { new Vector2(Target.Position.x - arrowSize, Target.Position.y),
                new Vector2(Target.Position.x - arrowSize, Target.Position.y - arrowSize),
                new Vector2(Target.Position.x, Target.Position.y - arrowSize),
                new Vector2(Target.Position.x + arrowSize, Target.Position.y - arrowSize),
                new Vector2(Target.Position.x + arrowSize, Target.Position.y),
                new Vector2(Target.Position.x + arrowSize, Target.Position.y + arrowSize),
                new Vector2(Target.Position.x, Target.Position.y + arrowSize),
                new Vector2(Target.Position.x - arrowSize, Target.Position.y + arrowSize)
            }.Where(c => -Futile.screen.halfWidth < c.x && c.x < Futile.screen.halfWidth &&
                -Futile.screen.halfHeight + 90.0f < c.y && c.y < Futile.screen.halfHeight - 90.0f).ToList();
            Vector2? arrowStart = null;
            var maximum = 0.0f;
            foreach (var candidate in candidates) {
                if (-Futile.screen.halfWidth < candidate.x && candidate.x < Futile.screen.halfWidth &&
                    -Futile.screen.halfHeight + 90.0f < candidate.y && candidate.y < Futile.screen.halfHeight - 90.0f) {
                    var minDistance = float.MaxValue;
                    foreach (var node in mGraphView.GraphViewModel.FlowGraph.Nodes) {
                        var dist = (node.Position - candidate).sqrMagnitude;
                        if (dist < minDistance) {
                            minDistance = dist;
                        }
                    }

                    // The first candidate is always taken. A later one replaces it only if its
                    // score is strictly greater.
                    if (!arrowStart.HasValue || maximum < minDistance) {
                        maximum = minDistance;
                        arrowStart = candidate;
                    }
                }
            }
            if (!arrowStart.HasValue) {
                // If every candidate was filtered out, falls back to the spot left of the target.
                arrowStart = new Vector2(Target.Position.x - arrowSize, Target.Position.y);
            }
            // The arrow covers three fifths of the way to the target. With the target at (0,0) and
            // the start at (-40,0), it ends at (-40,0) + 3·(40,0)/5 = (-16,0).
            mArrow = new SuggestionArrow(arrowStart.Value, arrowStart.Value +
                    3 * (Target.Position - arrowStart.Value) / 5.0f, SuggestionArrowType.Straight);
            this.AddChild(mArrow);
            mElements.Add(mArrow);
            mArrow.Start();
        }
    }
}
