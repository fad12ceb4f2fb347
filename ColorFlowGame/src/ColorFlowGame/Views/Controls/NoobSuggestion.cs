/*
 * Shows the first-play hint. One caption sits near the bottom and another at the top, each with
 * its own right-curving arrow. An animated replay drags from node "2" towards a temporary point
 * between nodes "1" and "2". After 1.5 seconds a tween turns single touch and graph input on. Here
 * the tween is not kept in mCloseAnimation.
 */
using UnityEngine;
using ColorFlowGame.Model;
using System.Collections.Generic;

namespace ColorFlowGame.Views.Controls {
    public class NoobSuggestion : GraphSuggestion {

        public NoobSuggestion(ColorGraphView graphView) : base(graphView) {
            
        }
        public override void Start() {
            var text = new SuggestionText(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Noob"));
            text.y = SuggestionText.BottomPossition + 7;
            var arrow = new SuggestionArrow(new Vector2(-90.0f, 25.0f), 120.0f, SuggestionArrowType.Right);

            var text2 = new SuggestionText(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Noob2"));
            text2.y = SuggestionText.TopPossition;
            var arrow2 = new SuggestionArrow(new Vector2(90.0f, -70.0f), -60.0f, SuggestionArrowType.Right);

            var graph = mGraphView.GraphViewModel.FlowGraph;
            // The target is a new node "xxx" that is not part of the graph. Its position is the
            // sum of node 1's and node 2's positions divided by 2.2. For nodes at (100,0) and
            // (0,0) that gives (45.45,0), short of the midpoint (50,0).
            var moveSequence = new List<ActiveFlow> {
                    new ActiveFlow(graph) {
                        Nodes = new List<FlowNode> {
                            graph.GetNode("2"),
                            new FlowNode("xxx", (graph.GetNode("1").Position + graph.GetNode("2").Position)/2.2f)

                        }
                    }
                };

            var animation = new AnimatedHint(mGraphView, moveSequence, 0.2f);
            this.AddChild(text);
            this.AddChild(arrow);
            this.AddChild(text2);
            this.AddChild(arrow2);
            text.Start();
            arrow.Start();
            text2.Start();
            arrow2.Start();
            Go.to(this, 0.1f, new GoTweenConfig().setDelay(1.5f).onStart(t => {
                mGraphView.EnableSingleTouch();
                mGraphView.GraphViewModel.Deactivated = false;
            }));

            mElements.Add(text);
            mElements.Add(arrow);
            mElements.Add(text2);
            mElements.Add(arrow2);
            mElements.Add(animation);
        }

       
    }
}
