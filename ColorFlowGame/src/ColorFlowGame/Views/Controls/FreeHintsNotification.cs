/*
 * Builds a notification card offering free hints: it drops the base title and border, draws a
 * coloured card, then adds an image and three localized lines. Buttons are added through the base
 * class. When they arrive, HandleButtonsAdded resizes and recolours each one. ButtonsY lets a
 * caller move the button row after construction.
 */
using UnityEngine;

namespace ColorFlowGame.Views.Controls {
    public class FreeHintsNotification: BasePopup {
        public FreeHintsNotification(float width, float height) : base(width, height, string.Empty) {
            mTitle.RemoveFromContainer();
            addBorderAndBackground(width, height);
            addTextContent();
            // Places the button row just below the last text line, which is at y -23.
            mButtonsY = -25;
        }

        public float ButtonsY {
            get {
                return mButtonsY;
            }

            set {
                mButtonsY = value;
            }
        }

        /// <summary>
        /// Widens each button to 135 and gives it the card colour so the buttons match the
        /// background.
        /// </summary>
        protected override void HandleButtonsAdded() {
            Buttons.ForEach(b => b.sprite.width = 135f);
            Buttons.ForEach(b => b.sprite.color = Theme.Instance.HintsQuestionColor);
        }

        private void addBorderAndBackground(float width, float height) {
            mOuterBorder.RemoveFromContainer();
            // The card is sized to the whole popup and added before the text, so it sits earlier
            // in the child order than the content.
            FSprite background = new FSprite("card");
            background.color = Theme.Instance.HintsQuestionColor;
            background.width = width;
            background.height = height;
            AddChild(background);
            
        }

        private void addTextContent() {
            FSprite questionMarks = new FSprite("question_bubbles");
            questionMarks.y = 110;
            questionMarks.scale = 0.7f;
            AddChild(questionMarks);
            RXWatcher.Watch(questionMarks);

            Label label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.GetHintsLimited"));
            label.scale = 1.2f;
            label.y = 40;
            label.color = Theme.Instance.TextColor;
            AddChild(label);
            RXWatcher.Watch(label);

            // The "free" word is offset 29 to the right and placed at y 20.5, just below the line
            // at y 40, in a contrasting colour.
            label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.Free"));
            label.scale = 1.2f;
            label.x = 29;
            label.y = 20.5f;
            label.color = Theme.Instance.SuggestionTextColor;
            AddChild(label);
            RXWatcher.Watch(label);

            label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.GetNow"));
            label.scale = 1.2f;
            label.y = - 23;
            label.color = Theme.Instance.TextColor;
            AddChild(label);
            RXWatcher.Watch(label);
        }
    }
}
