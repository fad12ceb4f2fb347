/*
 * Lays out a hint over the graph. The constructor lowers every node and redraws the graph. Start
 * then shows a localized text near the top with three arrows: one straight arrow at the centre and
 * two mirrored arrows at x -105 and 105.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls {
    public class ColorMarkedNodesSuggestion : GraphSuggestion {

        public ColorMarkedNodesSuggestion(ColorGraphView graphView) : base(graphView) {
            // Shifts every node down 10 units before any overlay is drawn, to make room for the
            // text and arrows; this moves the model positions themselves.
            graphView.GraphViewModel.FlowGraph.Nodes.ForEach(n => n.Position = new Vector2(n.Position.x, n.Position.y - 10.0f));
            graphView.RedrawGraph();
        }
        public override void Start() {
            var text = new SuggestionText(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.ColorMarked"));
            // Sits 5 units below SuggestionText.TopPossition.
            text.y = SuggestionText.TopPossition - 5.0f;
            // Straight arrow rotated 180 degrees, 5 units above the centre.
            var arrow = new SuggestionArrow(new Vector2(0.0f, 5.0f), 180.0f, SuggestionArrowType.Straight);
            // The left and right arrows mirror each other, 70 units below the centre, with no
            // rotation.
            var arrowRight = new SuggestionArrow(new Vector2(105.0f, -70.0f), 0.0f, SuggestionArrowType.Right);
            var arrowLeft = new SuggestionArrow(new Vector2(-105.0f, -70.0f), 0.0f, SuggestionArrowType.Left);
            this.AddChild(text);
            this.AddChild(arrow);
            this.AddChild(arrowRight);
            this.AddChild(arrowLeft);
            text.Start();
            arrow.Start();
            arrowRight.Start();
            arrowLeft.Start();
            // After starting, each overlay is also recorded in the inherited mElements list,
            // besides being a child of this node.
            mElements.Add(text);
            mElements.Add(arrow);
            mElements.Add(arrowRight);
            mElements.Add(arrowLeft);
        
        }
    }
}
