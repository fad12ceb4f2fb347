/*
 * Shows a combine hint over the current graph. The constructor moves every graph node down by 10
 * units and redraws the graph. Start adds a caption and a left arrow, and builds an animated
 * replay of two flows into node "5" while graph input is switched off. After a 1.5 second delay a
 * tween starts that turns single touch and graph input back on. The tween is kept in
 * mCloseAnimation, and the caption, arrow and replay are recorded in mElements.
 */
using UnityEngine;
using ColorFlowGame.Model;
using System.Collections.Generic;

namespace ColorFlowGame.Views.Controls {
    public class CombineSuggestion : GraphSuggestion {

        public CombineSuggestion(ColorGraphView graphView) : base(graphView) {
            // Each node's y drops by 10, and the graph is redrawn so the move shows. Building a
            // second instance on the same graph moves the nodes another 10 units down.
            graphView.GraphViewModel.FlowGraph.Nodes.ForEach(n => n.Position = new Vector2(n.Position.x, n.Position.y - 10.0f));
            graphView.RedrawGraph();
        }
        public override void Start() {
            // The "Combine2" text is used when colour-blind mode is off, and "Combine" when it is
            // on.
            var text = new SuggestionText(!GameSettings.ColorBlindModeOn ? 
                FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Combine2") :
                FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Combine"));
            text.y = SuggestionText.TopPossition - 5.0f;
            var arrow = new SuggestionArrow(new Vector2(15.0f, 75.0f), 200.0f, SuggestionArrowType.Left);

            var graph = mGraphView.GraphViewModel.FlowGraph;
            // Graph input stays off until the delayed tween's onStart handler sets this back to
            // false.
            mGraphView.GraphViewModel.Deactivated = true;
            // The replay draws node "1" to "5" and then node "2" to "5", at 0.2 per step.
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
            this.AddChild(text);
            this.AddChild(arrow);
            text.Start();
            arrow.Start();

            mCloseAnimation = Go.to(this, 0.1f, new GoTweenConfig().setDelay(1.5f).onStart(t => {
                mGraphView.EnableSingleTouch();
                mGraphView.GraphViewModel.Deactivated = false;
            }));
            mElements.Add(text);
            mElements.Add(arrow);
            mElements.Add(animation);
        }

       
    }
}
