/*
 * Shows a hint that plays an animated demo of two moves, from node "1" to "5" and then from "2" to
 * "5", under a localized text and a straight arrow. The constructor lowers every node. Start
 * builds the move sequence, starts the text, arrow and animation, and then schedules a tween that
 * restores input.
 */
using UnityEngine;
using ColorFlowGame.Model;
using System.Collections.Generic;

namespace ColorFlowGame.Views.Controls {
    public class SpartaSuggestion : GraphSuggestion {

        public SpartaSuggestion(ColorGraphView graphView) : base(graphView) {
            // Only a 5-unit shift here, and no RedrawGraph call, unlike the other hints.
            graphView.GraphViewModel.FlowGraph.Nodes.ForEach(n => n.Position = new Vector2(n.Position.x, n.Position.y - 5.0f));
        }
        public override void Start() {
            var text = new SuggestionText(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Sparta"));
            text.y = SuggestionText.TopPossition;
            var arrow = new SuggestionArrow(new Vector2(0.0f, 85.0f), 180.0f, SuggestionArrowType.Straight);

            var graph = mGraphView.GraphViewModel.FlowGraph;
            // Each ActiveFlow holds the nodes of one move, fetched from the graph by the keys "1",
            // "2" and "5".
            var moveSequence = new List<ActiveFlow> {
                    new ActiveFlow(graph) {
                        Nodes = new List<FlowNode> {
                            graph.GetNode("1"),
                            graph.GetNode("5"),

                        }
                    },
                    new ActiveFlow(graph) {
                        Nodes = new List<FlowNode> {
                            graph.GetNode("2"),
                            graph.GetNode("5"),

                        }
                    }
                };

            var animation = new AnimatedHint(mGraphView, moveSequence, 0.2f);
            // The demo restores the graph afterwards. Input comes back after a 4 s delay instead
            // of 1.5 s.
            animation.RestoreGraph = true;
            this.AddChild(text);
            this.AddChild(arrow);
            text.Start();
            arrow.Start();
            animation.Start();
            // The tween runs 0.1 s on this node after a 4 s delay. Its onStart fires when the
            // delay ends, turning single touch back on and clearing Deactivated. The tween is kept
            // in mCloseAnimation.
            mCloseAnimation = Go.to(this, 0.1f, new GoTweenConfig().setDelay(4f).onStart(t => {
                mGraphView.EnableSingleTouch();
                mGraphView.GraphViewModel.Deactivated = false;
            }));
            mElements.Add(text);
            mElements.Add(arrow);
            // Unlike the text and arrow, the animation is never added as a child. It is only
            // recorded in mElements.
            mElements.Add(animation);

        }

        
    }
}
