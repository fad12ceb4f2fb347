/*
 * Builds a new-pack announcement: a pack image sized to the popup, an invisible screen-sized
 * button beneath it, and an invisible close button at the top-right corner. Releasing the close
 * button removes the popup from its container. Buttons added later through the base class are
 * resized and recoloured in HandleButtonsAdded.
 */
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class NewPackNotification: BasePopup {
        public NewPackNotification(float width, float height) : base(width, height, string.Empty) {
            mTitle.RemoveFromContainer();

            mOuterBorder.RemoveFromContainer();
            
            // This button has no release handler and is fully transparent. It is added before the
            // image so it is earlier in the child order and spans the whole screen.
            LabelButton button = new LabelButton(string.Empty, "btn", "btn-pressed");
            button.alpha = 0;
            button.sprite.width = Futile.screen.width;
            button.sprite.height = Futile.screen.height;
            AddChild(button);
            
            var pack = new FSprite("new_pack");
            pack.width = width;
            pack.height = height;
            AddChild(pack);
            RXWatcher.Watch(pack);

            button = new LabelButton(string.Empty, "btn", "btn-pressed");
            button.sprite.alpha = 0;
            button.SignalRelease += delegate {
                RemoveFromContainer();
            };
            // Inset 20 from the top-right corner, so a 300 by 400 popup puts this 40 by 40 hit
            // area at (130, 180).
            button.x = (width / 2) - 20;
            button.y = (height / 2) - 20;
            button.sprite.width = 40;
            button.sprite.height = 40;
            AddChild(button);
            RXWatcher.Watch(button);
            
            mButtonsY = -45;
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
        /// Makes each base-added button a 145 square in the hint colour.
        /// </summary>
        protected override void HandleButtonsAdded() {
            Buttons.ForEach(b => b.sprite.width = 145f);
            Buttons.ForEach(b => b.sprite.height = 145f);
            Buttons.ForEach(b => b.sprite.color = Theme.Instance.HintsQuestionColor);
        }
    }
}
