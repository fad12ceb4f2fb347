/*
 * Shows one caption passed in by the caller, 5 units below the top suggestion position. Start
 * attaches it, starts it and records it in mElements.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls {
    public class LessMoveSuggestion : GraphSuggestion {

        public SuggestionText mText;
        public LessMoveSuggestion(ColorGraphView graphView, string text)
            : base(graphView) {
                mText = new SuggestionText(text);
        }
    
        public override void Start() {
            mText.y = SuggestionText.TopPossition - 5.0f;
            this.AddChild(mText);
            mText.Start();
            mElements.Add(mText);
        
        }
    }
}
