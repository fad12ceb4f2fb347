/*
 * A fading popup with a horizontal carousel of tip cards, one per hint, each 222 units wide, plus
 * a semi-transparent full-screen backdrop. Cards are centred around x = 0, and each card gets a
 * scroll magnet at its own x. At the end the content jumps so the last unlocked tip is centred. A
 * card's unlock request logs an analytics event. It then unlocks through the view model, or shows
 * a hint-purchase card over that card when no unlock is available.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Command;
using System.Linq;

namespace ColorFlowGame.Views.Controls {
    public class TipsPopup : BasePopup {

        public TipsPopup(List<Hint> hints) : base() {
            TransitionOn = new FTransitionFadeIn(this, 0.2f);
            TransitionOff = new FTransitionFadeOut(this, 0.2f);

            // The window rect is four screen widths wide and 280 tall, centred on the origin.
            var width = Futile.screen.width * 4.0f;
            var height = 280;

            mWindowRect = new Rect(-width / 2.0f, -height / 2.0f, width, height);

            var back = new FDrawingSprite("my-white");
            back.Clear();
            back.alpha = 0.6f;
            back.SetLineColor(Theme.Instance.BackgroundColor);
            back.DrawFillRect(new Vector2 (-Futile.screen.width / 2.0f, Futile.screen.height / 2.0f),
                    new Vector2(Futile.screen.width, Futile.screen.height));

            AddChild(back);

            addContent(hints);

            // Releasing this button runs the same handler as a click outside the popup.
            var close = new FButton("close");
            close.SignalRelease += delegate(FButton b) {
                Debug.Log("Atins");
                this.onClickedOutsidePopup();
            };
            close.sprite.height = 30.0f;
            close.sprite.width = 30.0f;
            close.hitRect = new Rect(-20, -20, 40, 40);
            close.x = 95.0f;
            close.y = 115.0f;
        }

        public TipsPopupViewModel TipsPopupViewModel {
            get {
                return ViewModel as TipsPopupViewModel;
            }
        }

        /// <summary>
        /// For 3 hints, contentWidth is 666 and cards sit at x = -222, 0 and 222. The content size
        /// adds one extra card width on each side. activeIndex ends up as the highest index whose
        /// hint is unlocked, or 0 if every hint is locked.
        /// </summary>
        private void addContent(List<Hint> hints) {
            var cardWidth = 222.0f;
            var scrollContainer = new HScrollContainer(Futile.screen.width, Futile.screen.height - 160.0f);
            AddChild(scrollContainer);

            var contentWidth = cardWidth * Math.Max(1, hints.Count);
            scrollContainer.SetContentSize(contentWidth + 2 * cardWidth, Futile.screen.height - 160.0f);
            var px = -contentWidth / 2.0f + cardWidth / 2.0f;
            var activeIndex = 0;
            scrollContainer.magnets.Clear();

            for (var i = 0; i< hints.Count; i++) {
                // Card colours cycle through the first six ColorCode values. The displayed index
                // starts at 1, and each card is told whether its neighbours are locked.
                var card = new TipCard(hints[i], (ColorCode)(i % 6), i + 1, i != hints.Count -1, i > 0 && hints[i-1].IsLocked,
                    i < hints.Count - 1 && hints[i+1].IsLocked);
                // posx is copied per iteration because px keeps changing after this closure is
                // built.
                var posx = px;
                card.UnlockTipAction = (index, delayEvent) => unlockTipAction(scrollContainer, index, posx, delayEvent);
                Action<int> scroolToIndexAction = (index) => {
                    // The carousel only scrolls when the view model reports that a tip can still
                    // be unlocked.
                    if (TipsPopupViewModel.CanUnlockTip()) {
                        scrollContainer.MoveContentTo(new Vector2(contentWidth / 2.0f - cardWidth / 2.0f - index * cardWidth, 0),
                            0.5f);
                   }
                };
                card.ScrollToIndexAction = scroolToIndexAction;
                if (!hints[i].IsLocked) {
                    activeIndex = i;
                }
                card.x = px;
                scrollContainer.contentContainer.AddChild(card);
                scrollContainer.magnets.Add(new Vector2(px, 0));
                px += cardWidth;
            }
            // With no hints, px is still -111 + 111 = 0, so the placeholder card sits in the
            // centre. Math.Max above keeps contentWidth at one card for this case.
            if (hints.Count == 0) {
                var card = new TipCard();
                card.x = px;
                scrollContainer.contentContainer.AddChild(card);
                scrollContainer.magnets.Add(new Vector2(px, 0));
                px += cardWidth;
            }
            // Offset that brings card activeIndex to the centre; a duration of zero makes it a jump
            // with no animation.
            scrollContainer.MoveContentTo(new Vector2(contentWidth / 2.0f - cardWidth / 2.0f - activeIndex * cardWidth, 0),
                    0.0f);

        }

        /// <summary>
        /// The event carries the pack name, the level and the index. When no tip can be unlocked, a
        /// BuyHintsCard is added on top of the requesting card at px, and a purchase is relayed to
        /// BuyHints. Otherwise UnlockTip runs with delayEvent.
        /// </summary>
        private void unlockTipAction(HScrollContainer scrollContainer, int index, float px, bool delayEvent) {
            var eventID = "InGame.UnlockTip";
            var data = new Dictionary<string, string>();
            data.Add("Pack", TipsPopupViewModel.Pack.Name);
            data.Add("Level", TipsPopupViewModel.Level+"");
            data.Add("Index", index + "");
            FlurryWrapper.LogEvent(eventID, data);

            if (!TipsPopupViewModel.CanUnlockTip()) {
                var card = new BuyHintsCard(delegate(StoreProduct product) {
                    TipsPopupViewModel.BuyHints.RelayExecute(product);
                });
                card.x = px;
                scrollContainer.contentContainer.AddChild(card);
            }
            else {
                TipsPopupViewModel.UnlockTip.RelayExecute(delayEvent);
            }
        }

    }
}
