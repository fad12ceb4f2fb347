/*
 * Shows a level's hints as a horizontally scrolling row of AnimatedTipCards over a dimmed screen.
 * The board for each card is built by cloning a restored copy of the level graph and replaying
 * every earlier unlocked hint's moves onto it. As a result, each card's animation continues from
 * where the previous hints left off. Scrolling starts at the last unlocked card, and only the card
 * under the current magnet plays its animation. Unlock requests from the cards are logged as
 * analytics events. They are then either passed to the view model's UnlockTip command or, when no
 * unlock is possible, answered with a buy-hints card.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Behaviour;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Command;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class AnimatedTipPopup : BasePopup
    {
        private FlowGraph mGraph;
        private List<AnimatedTipCard> mHintCards;

        public AnimatedTipPopup(FlowGraph graph, List<Hint> hints)
        {
            this.mGraph = graph;

            // The popup fades in and out over 0.2 s each.
            TransitionOn = new FTransitionFadeIn(this, 0.2f);
            TransitionOff = new FTransitionFadeOut(this, 0.2f);

            float WIDTH = 4 * Futile.screen.width;
            int HEIGHT = 320;

            // The window rect is four screen widths wide and 320 tall, centred on the origin, so
            // it spans the whole scrolling row.
            mWindowRect = new Rect(-WIDTH / 2, -HEIGHT / 2, WIDTH, HEIGHT);

            FDrawingSprite darkerBackground = new FDrawingSprite("my-white");
            darkerBackground.Clear();
            darkerBackground.alpha = 0.6f;
            darkerBackground.SetLineColor(Theme.Instance.BackgroundColor);
            // A full-screen fill at 0.6 alpha dims the game behind the popup.
            darkerBackground.DrawFillRect(new Vector2(-Futile.screen.width / 2, Futile.screen.height / 2), new Vector2(Futile.screen.width, Futile.screen.height));
            AddChild(darkerBackground);

            addContent(hints);
        }

        public TipsPopupViewModel TipsPopupViewModel
        {
            get
            {
                return ViewModel as TipsPopupViewModel;
            }
        }

        private void addContent(List<Hint> hints)
        {
            int SCREEN_HEIGHT = 320;
            int SCREEN_WIDTH = 200;
            float maxWidth = 24;
            float dx = 222;

            // The viewport is one screen wide, and cards are spaced 222 units apart so
            // neighbouring cards show at the edges.
            HScrollContainer scrollContainer = new HScrollContainer(Futile.screen.width, SCREEN_HEIGHT);
            AddChild(scrollContainer);
            // one container for each tip
            // first card is the tip.
            // second card can be another card that you unlock (as first card) 
            // second card apears after you have got the first card, same with third, etc.

            float contentWidth = dx * Math.Max(1, hints.Count);
            // The content gets one spare slot on each side. For three hints, contentWidth is 666
            // and the content size is 1110.
            scrollContainer.SetContentSize(contentWidth + 2.0f * dx, SCREEN_HEIGHT);

            // Centres the row on zero. For three hints the cards sit at -222, 0 and 222; with one
            // hint the single card sits at 0.
            float px = -contentWidth / 2 + dx / 2;

            mHintCards = new List<AnimatedTipCard>();

            scrollContainer.magnets.Clear();
            int activeIndex = 0;

            // Each card clones this graph before the current hint's moves are applied, so card i
            // shows the board after hints 0 to i - 1.
            var unlockedTipsGraph = mGraph.Clone();
            unlockedTipsGraph.Restore();
            for (int i = 0; i < hints.Count; i++)
            {
                var card = new AnimatedTipCard(unlockedTipsGraph.Clone(), hints[i], (ColorCode)(i % 6), i + 1, moreTipsToCome:(i != hints.Count - 1) ? true : false, previousTipLocked: (i > 0 && hints[i-1].IsLocked) ,nextTipLocked: (i < hints.Count-1) && hints[i+1].IsLocked);

                // Locked hints add no moves, and the last hint's moves are never applied because
                // no later card would use them.
                if (i < hints.Count - 1 && !hints[i].IsLocked)
                {
                    applyMoveSequence(unlockedTipsGraph, hints[i].MoveSequence);
                }
                
                // The loop variable px keeps changing, so a per-iteration copy is captured;
                // otherwise every handler would see the final px.
                float posx = px;
                card.UnlockTipAction = (index, delayEvent) => 
                {
                    unlockTipAction(scrollContainer, index, posx, delayEvent);
                };

                card.ScrollToIndexAction = (index) => 
                {
                    // Scrolling happens only when an unlock is possible; otherwise the buy card
                    // appears at the pressed card's position and the view stays there.
                    if (TipsPopupViewModel.CanUnlockTip())
                    {
                        scrollContainer.MoveContentTo(new Vector2(contentWidth / 2 - dx / 2 - index * dx, 0), 0.5f);
                    }
                };

                if (!hints[i].IsLocked)
                {
                    // Ends as the index of the last unlocked hint, or 0 if every hint is locked.
                    activeIndex = i;
                }

                card.x = px;

                scrollContainer.contentContainer.AddChild(card);
                scrollContainer.magnets.Add(new Vector2(px, 0));
                mHintCards.Add(card);

                px += dx;
            }

            if (hints.Count == 0)
            {
                // With no hints, contentWidth is one slot and px is 0, so the TipCard sits
                // centred.
                var tipCard = new TipCard();

                tipCard.x = px;

                scrollContainer.contentContainer.AddChild(tipCard);
                scrollContainer.magnets.Add(new Vector2(px, 0));

                px += dx;
            }
            else if (0 <= activeIndex && activeIndex < mHintCards.Count && mHintCards[activeIndex].Animation != null)
            {
                mHintCards[activeIndex].Animation.Start();
            }

            // Puts the active card under the viewport centre. For three hints and activeIndex 2,
            // the offset is 333 - 111 - 444 = -222, which brings the card at 222 to 0.
            scrollContainer.MoveContentTo(new Vector2(contentWidth / 2 - dx / 2 - activeIndex * dx, 0), 0.0f);
            scrollContainer.SignalWillReachMagnet += new FScrollContainer.MagnetReachDelegate(mScrollContainer_SignalWillReachMagnet);
        }

        private void mScrollContainer_SignalWillReachMagnet(FScrollContainer scrollContainer, int magnetIdx)
        {
            // Magnet events are ignored unless the popup is fully active, for example during its
            // fade transitions.
            if (State != FSceneState.Active)
            {
                return;
            }

            // Magnet indices count from the other end of the list: with three cards, magnet 0 maps
            // to card 2 and magnet 2 maps to card 0.
            int index = mHintCards.Count - magnetIdx - 1;

            // Every animation is stopped first, so at most one card animates at a time.
            foreach (var hintCard in mHintCards)
            {
                if (hintCard.Animation != null)
                    hintCard.Animation.Stop();
            }
            if (0 <= index && index < mHintCards.Count && mHintCards[index].Animation != null)
            {
                mHintCards[index].Animation.Start();
            }
        }



        /// <summary>
        /// Replays recorded moves on the graph through the normal game behaviour, leaving the graph
        /// in the state those moves produce.
        /// </summary>
        private void applyMoveSequence(FlowGraph graph, List<List<string>> moveSequence)
        {
            if (moveSequence == null)
            {
                return;
            }

            // Sounds are muted while moves are replayed on the graph, then restored to their
            // previous setting.
            bool sfxWasEnabled = SoundManager.SfxEnabled;
            SoundManager.SfxEnabled = false;

            // alter the graph according to the move sequence
            GameStatus gameStatus = new GameStatus(graph);
            ColorFlowBehaviour behaviour = new ColorFlowBehaviour(graph, gameStatus);
            foreach (var moveNodeSequence in moveSequence)
            {
                if (moveNodeSequence.Count > 0)
                {
                    // Each sequence is tried on its own; a bad node tag or invalid move is logged,
                    // and the remaining sequences still run.
                    try
                    {
                        behaviour.StartFlow(graph.GetNode(moveNodeSequence[0]));
                        for (int i = 1; i < moveNodeSequence.Count; i++)
                        {
                            behaviour.ContinueWithNode(graph.GetNode(moveNodeSequence[i]));
                        }

                        behaviour.EndFlow();
                    }
                    catch (Exception e)
                    {
                        Debug.Log("WARNING!!! HINT DEFINITION ERROR: " + e);
                    }
                }
            }

            SoundManager.SfxEnabled = sfxWasEnabled;
        }

        /// <summary>
        /// px is the x position of the card whose button was pressed, and the buy card is placed
        /// over it.
        /// </summary>
        private void unlockTipAction(HScrollContainer scrollContainer, int index, float px, bool delayEvent)
        {
            var eventName = "InGame.UnlockTip";

            var eventData = new Dictionary<string, string>();
            // For pack 2, level 5 and tip 3, the hint code is "P2_L5_H3".
            eventData.Add("HintCode", string.Format("P{0}_L{1}_H{2}", TipsPopupViewModel.Pack.Id, TipsPopupViewModel.Level, index));
            eventData.Add("Pack", TipsPopupViewModel.Pack.Name);
            eventData.Add("Level", TipsPopupViewModel.Level.ToString());
            eventData.Add("Index", index.ToString());

            FlurryWrapper.LogEvent(eventName, eventData);

            // When no unlock is possible, a purchase card is shown instead; its buy button routes
            // the chosen product to the view model's BuyHints command.
            if (!TipsPopupViewModel.CanUnlockTip())
            {
                var buyHintsCard = new AnimatedBuyHintsCard((product) =>
                {
                    this.TipsPopupViewModel.BuyHints.RelayExecute(product);
                })
                {
                    x = px
                };

                scrollContainer.contentContainer.AddChild(buyHintsCard);
                var eventNameBuy = "InGame.UnlockTip.BuyHints";

                var eventDataBuy = new Dictionary<string, string>();
                eventDataBuy.Add("HintCode", string.Format("P{0}_L{1}_H{2}", TipsPopupViewModel.Pack.Id, TipsPopupViewModel.Level, index));
                eventDataBuy.Add("Pack", TipsPopupViewModel.Pack.Name);
                eventDataBuy.Add("Level", TipsPopupViewModel.Level.ToString());
                eventDataBuy.Add("Index", index.ToString());

                FlurryWrapper.LogEvent(eventNameBuy, eventDataBuy);

            }
            else
            {
                // delayEvent is passed through unchanged: false from a locked card's own button,
                // true from an unlock-next button.
                this.TipsPopupViewModel.UnlockTip.RelayExecute(delayEvent);
            }
        }
    }
}
