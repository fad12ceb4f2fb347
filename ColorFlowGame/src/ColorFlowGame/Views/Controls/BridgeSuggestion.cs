/*
 * Shows a localized caption just below the top suggestion position, with a straight arrow under
 * it. Start attaches and starts both pieces, then records them in mElements.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls {
    public class BridgeSuggestion : GraphSuggestion {
        public BridgeSuggestion(ColorGraphView graphView)
            : base(graphView) {
        }
    
        public override void Start() {
            var text = new SuggestionText(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Suggestion.Bridge"));
            text.y = SuggestionText.TopPossition - 5.0f;
            // The arrow is placed at (0, 65) relative to this container. The 180 is passed as its
            // second argument.
            var arrow = new SuggestionArrow(new Vector2(0.0f, 65.0f), 180.0f, SuggestionArrowType.Straight);
            this.AddChild(text);
            this.AddChild(arrow);
            text.Start();
            arrow.Start();
            mElements.Add(text);
            mElements.Add(arrow);
        
        }
    }
}
