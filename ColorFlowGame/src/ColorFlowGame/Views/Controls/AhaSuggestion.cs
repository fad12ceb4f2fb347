/*
 * Shows one caption passed in by the caller at the top suggestion position. Start attaches it,
 * starts it and records it in the base class's mElements list.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls {
    public class AhaSuggestion : GraphSuggestion {

        public SuggestionText mText;
        public AhaSuggestion(ColorGraphView graphView, string text)
            : base(graphView) {
            mText = new SuggestionText(text);
        }
    
        public override void Start() {
            mText.y = SuggestionText.TopPossition;
            this.AddChild(mText);
            mText.Start();
            mElements.Add(mText);
        
        }
    }
}
