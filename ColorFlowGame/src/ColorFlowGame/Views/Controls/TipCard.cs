/*
 * Builds one card in the tips carousel. The card background uses the pack-locked colour when the
 * hint is locked and the given colour otherwise. A "Tip #n" header appears whenever there is a
 * hint. Two layers are built. The unlocked layer holds the wrapped hint text and an offer to
 * unlock the next tip. The locked layer holds a lock icon and an unlock offer. Only the layer that
 * matches the hint's lock state is attached. Button presses are passed to the owner through
 * UnlockTipAction and ScrollToIndexAction.
 */
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;

namespace ColorFlowGame.Views.Controls {
    public class TipCard: FContainer {
        private FContainer mUnlockedLayer;
        private FContainer mLockedLayer;

        /// <summary>
        /// This receives the tip index and a flag. The flag is true when the unlock comes from the
        /// previous card's "unlock next" button.
        /// </summary>
        public System.Action<int, bool> UnlockTipAction;
        public System.Action<int> ScrollToIndexAction;

        /// <summary>
        /// This is the placeholder card used when there are no hints. It has no header and no
        /// locked content, only the "no tips available" text.
        /// </summary>
        public TipCard(): this(null, ColorCode.Blue, 0, false, false, false) {
            
        }

        public TipCard(Hint hint, ColorCode color, int index, bool moreTipsToCome, bool previousTipLocked, bool nextTipLocked) : base() {
            var leftPadding = 15;

            Color cardColor;
            if (hint != null && hint.IsLocked) {
                cardColor = Theme.Instance.PackLockedColor;
            }
            else {
                cardColor = color.GetColor();
            }

            var card = new FSprite("cartonas-tip") {
                color = cardColor,
            };
            // The scale makes the card sprite 235 units tall, whatever its texture size.
            card.scale = 235.0f / card.textureRect.height;
            AddChild(card);

            if (hint != null) {
                var label = new Label(Theme.Instance.RootkitFont, "Tip #" + index);
                label.color = !hint.IsLocked ? Color.white : Theme.Instance.TextColor;
                label.x = leftPadding;
                label.y = 88.0f;
                label.scale = 1.4f;
                AddChild(label);
            
                var icon = new FSprite(!hint.IsLocked ? "bulb-icon-white" : "bulb-icon-black");
                icon.scale = 0.9f;
                icon.color = Color.white;
                icon.x = -30.0f;
                icon.y = 91.0f;
                AddChild(icon);
            }


            mUnlockedLayer = new FContainer();
            mLockedLayer = new FContainer();

            // Both layers are always filled. The choice below decides which one is shown.
            addContent(hint, index, moreTipsToCome, nextTipLocked);
            addLockedContent(hint, index, previousTipLocked);

            if (hint == null || !hint.IsLocked) {
                AddChild(mUnlockedLayer);
            }
            else {
                AddChild(mLockedLayer);
            }

        }

        /// <summary>
        /// Nothing is added for a null hint. If the previous tip is also locked, the card only asks
        /// the player to unlock that one first, and there is no button. Otherwise a button calls
        /// UnlockTipAction(index, false).
        /// </summary>
        private void addLockedContent(Hint hint, int index, bool previousTipLocked) {
            if (hint == null) {
                return;
            }
            var lockSprite = new FSprite("lock");
            lockSprite.y = 15.0f;
            lockSprite.scale = 80.0f / lockSprite.textureRect.height;
            mLockedLayer.AddChild(lockSprite);


            if (!previousTipLocked) {
                var label = new Label(Theme.Instance.RootkitFont,
                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NeedHelp"));
                label.scale = 0.8f;
                label.y = -53.0f;
                mLockedLayer.AddChild(label);
                
                var button = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.Unlock"));
                button.SignalRelease += delegate(FButton b) {
                    if (UnlockTipAction != null) {
                        UnlockTipAction(index, false);
                    }
                };
                button.sprite.color = Color.black;
                button.sprite.scale = 0.8f;
                button.sprite.scaleX = 0.7f;
                button.y = -80.0f;
                mLockedLayer.AddChild(button);
            }
            else {
                var label = new Label(Theme.Instance.RootkitFont,
                   FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.UnlockPrevious"));
                label.scale = 0.8f;
                label.y = -70.0f;
                mLockedLayer.AddChild(label);
            }
        }

        /// <summary>
        /// The text label is always added, and it is the whole layer when hint is null. On a
        /// non-last card whose next tip is locked, a button unlocks index + 1 with the flag true,
        /// then asks the owner to scroll to index. A non-last card whose next tip is already
        /// unlocked gets nothing more. The last card shows "no more hints".
        /// </summary>
        private void addContent(Hint hint, int index, bool moreTipsToCome, bool nextTipLocked) {
            var text = new Label(Theme.Instance.RootkitFont, 
                hint != null ?
                    splitToLines(hint.Text) :
                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NoTipsAvailable"));
            text.alignment = FLabelAlignment.Center;
            text.color = Color.white;
            text.y = 15.0f;
            mUnlockedLayer.AddChild(text);

            if (hint == null) {
                return;
            }
            if (moreTipsToCome) {
                if (nextTipLocked) {
                    var label = new Label(Theme.Instance.RootkitFont, 
                        FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NeedHelp"));
                    label.scale = 0.8f;
                    label.y = -53.0f;
                    mUnlockedLayer.AddChild(label);
                    
                    var button = new LabelButton(
                        FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.UnlockNext"));
                    button.SignalRelease += delegate(FButton b) {
                        if (UnlockTipAction != null) {
                            UnlockTipAction(index + 1, true);
                        }
                        if (ScrollToIndexAction != null) {
                            ScrollToIndexAction(index);
                        }
                    };
                    button.label.color = Color.white;
                    button.sprite.color = Color.white;
                    button.sprite.scale = 0.8f;
                    button.sprite.scaleX = 0.7f;
                    button.y = -80.0f;
                    mUnlockedLayer.AddChild(button);
                }
            }
            else {
                var label = new Label(Theme.Instance.RootkitFont, 
                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NoMoreHints"));
                label.scale = 0.8f;
                label.y = -60.0f;
                mUnlockedLayer.AddChild(label);
            }
        }

        /// <summary>
        /// Words are wrapped greedily into lines. A new line starts when the current length plus
        /// the next word's length is over 26, and the space being added is not counted. Each line
        /// is preceded by "\n", and the first line also keeps a leading space. For example, "Drag
        /// one node" becomes "\n Drag one node".
        /// </summary>
        private string splitToLines(string text) {
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            const int maxLineLenght = 26;
            var result = string.Empty;
            var words = text.Split(' ');
            var current = string.Empty;
            foreach (var word in words) {
                if (current.Length + word.Length > maxLineLenght) {
                    if (!string.IsNullOrEmpty(text)) {
                        result += "\n";

                    }
                    result += current;
                    current = word;
                }
                else {
                    if (!string.IsNullOrEmpty(text)) {
                        current += " ";
                    }
                    current += word;
                }
            }

            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(current)) {
                result += "\n";
            }
            if (!string.IsNullOrEmpty(current)) {
                result += current;
            }

            return result;
        }

    }
}
