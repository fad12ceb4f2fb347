/*
 * Draws one card in the tip carousel: either an unlocked hint with its wrapped text and an
 * animated replay of its moves, or a locked hint showing a lock icon. The constructor takes a
 * board graph that already shows the earlier hints' moves, and it marks that state as the graph's
 * initial state so the replay starts there. All content goes into two layers, and only the layer
 * matching the lock state is attached. Buttons do not unlock anything themselves; they call
 * UnlockTipAction and ScrollToIndexAction, which the owning popup assigns.
 */
using System;
using System.Linq;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class AnimatedTipCard : HowToPlayCard
    {
        /// <summary>
        /// Holds the text, unlock-next controls and animation for a visible hint, or for the
        /// no-hint case.
        /// </summary>
        private FContainer mUnlockedLayer;
        /// <summary>
        /// Holds the lock icon and unlock controls; it is attached only when the hint exists and is
        /// locked.
        /// </summary>
        private FContainer mLockedLayer;

        /// <summary>
        /// Called with the 1-based number of the tip to unlock and a flag that is false from a
        /// locked card's own button and true from the previous card's unlock-next button.
        /// </summary>
        public Action<int, bool> UnlockTipAction;
        /// <summary>
        /// Called with this card's 1-based number when its unlock-next button is released.
        /// </summary>
        public Action<int> ScrollToIndexAction;

        private FlowGraph mGraph;

        /// <summary>
        /// With no hint and no graph, this card shows only the no-more-hints text in blue.
        /// </summary>
        public AnimatedTipCard() : this(null, null, ColorCode.Blue, 0, false, false, false)
        {
        }

        public AnimatedTipCard(FlowGraph graph, Hint hint, ColorCode color, int index, bool moreTipsToCome, bool previousTipLocked, bool nextTipLocked) : base(200, 350)
        {
            // Locked hints use the pack-locked colour; otherwise the card takes the colour mapped
            // from the ColorCode.
            Color c = (hint == null || !hint.IsLocked) ? color.GetColor() : Theme.Instance.PackLockedColor;
            mGraph = graph;
            if (mGraph != null)
            {
                // Fixing the current board as the initial state lets the replay start from the
                // position left by earlier hints, rather than from an empty board.
                mGraph.SetCurrentStateAsInitialState();
            }
            AddCard(c);

            if (hint != null)
            {
                // The index is appended to the localised prefix as passed, and the popup passes i
                // + 1, so the first card reads as number 1.
                var hintNumberLabel = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.HintNumber") + index);
                hintNumberLabel.color = Theme.Instance.TextColor;
                hintNumberLabel.x = 15;
                hintNumberLabel.y = 137;
                hintNumberLabel.scale = 1.4f;


                AddChild(hintNumberLabel);

                FSprite s = new FSprite(hint.IsLocked ? "bulb-icon-black" : "bulb-icon-white");
                s.scale = 0.9f;
                s.color = Theme.Instance.TextColor;
                s.x = -30;
                s.y = 140;

                AddChild(s);
            }

            mUnlockedLayer = new FContainer();
            mLockedLayer = new FContainer();

            if (hint != null && hint.IsLocked)
            {
                // Content is built into both layers' fields, but only the layer matching the lock
                // state is added as a child below.
                addLockedContent(hint, index, previousTipLocked);
            }
            else
            {
                addContent(hint, index, moreTipsToCome:moreTipsToCome, nextTipLocked:nextTipLocked);
            }


            if (hint == null || !hint.IsLocked)
            {
                AddChild(mUnlockedLayer);
            }
            else
            {
                AddChild(mLockedLayer);
            }
        }

        private void addLockedContent(Hint hint, int index, bool previousTipLocked)
        {
            if (hint == null)
            {
                return;
            }

            var locked = new FSprite("lock");
            locked.y = 15;
            // Scales the lock sprite to 150 units tall whatever its texture size; a 300-unit-tall
            // texture gets a scale of 0.5.
            locked.scale = 150 / locked.textureRect.height;

            mLockedLayer.AddChild(locked);

            // Only a locked card whose predecessor is unlocked offers an unlock button; later
            // locked cards ask the player to unlock the previous tip first, so tips open in order.
            if (previousTipLocked == false)
            {
                var unlockThisLabel = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NeedHelp"));

                unlockThisLabel.scale = 1f;
                unlockThisLabel.y = -100;

                mLockedLayer.AddChild(unlockThisLabel);

                var unlockThisLabelButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.Unlock"));

                unlockThisLabelButton.SignalRelease += (b) =>
                {
                    if (UnlockTipAction != null)
                    {
                        UnlockTipAction(index, false);
                    }
                };

                unlockThisLabelButton.sprite.color = Theme.Instance.TextColor;
                unlockThisLabelButton.sprite.width = 120;
                unlockThisLabelButton.sprite.height = 35;

                unlockThisLabelButton.y = -130;

                mLockedLayer.AddChild(unlockThisLabelButton);
            }
            else
            {
                var unlockPrevious = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.UnlockPrevious"));

                unlockPrevious.scale = 1f;
                unlockPrevious.y = -80;

                mLockedLayer.AddChild(unlockPrevious);
            }
        }

        private void addContent(Hint hint, int index, bool moreTipsToCome,  bool nextTipLocked)
        {
            // A card with no hint shows the no-more-hints text and returns just after, with no
            // unlock controls or animation.
            var text = hint != null ? splitToLines(hint.Text) : FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NoMoreHints");
            
            var textLabel = new Label(Theme.Instance.RootkitFont, text);
            textLabel.alignment = FLabelAlignment.Center;
            textLabel.color = Color.white;
            textLabel.y = -60;
            mUnlockedLayer.AddChild(textLabel);

            if (hint == null)
            {
                return;
            }


            // The unlock-next prompt appears only when a further card exists and is locked;
            // otherwise a status line says whether more hints exist.
            if (moreTipsToCome == true && nextTipLocked == true)
            {
                var unlockNextLabel = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NeedHelp"));

                unlockNextLabel.scale = 1f;
                unlockNextLabel.y = -100;

                mUnlockedLayer.AddChild(unlockNextLabel);

                var unlockNextLabelButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.UnlockNext"));
                unlockNextLabelButton.SignalRelease += (b) =>
                {
                    if (ScrollToIndexAction != null)
                    {
                        // The card's 1-based number equals the next card's 0-based position, so
                        // the popup scrolls to the next card before the unlock request is made.
                        ScrollToIndexAction(index);
                    }
                    if (UnlockTipAction != null)
                    {
                        // index + 1 is the next card's 1-based number, the same value that card's
                        // own unlock button would send.
                        UnlockTipAction(index + 1, true);
                    }
                };

                unlockNextLabelButton.sprite.color = Theme.Instance.StoreButtonColor;
                unlockNextLabelButton.sprite.width = 120;
                unlockNextLabelButton.sprite.height = 35;

                unlockNextLabelButton.y = -130;

                mUnlockedLayer.AddChild(unlockNextLabelButton);
            }
            else
            {
                var unlockNextLabel = new Label(Theme.Instance.RootkitFont, moreTipsToCome == false ? FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.NoMoreHints") : FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TipCard.MoreHintsAvailable"));
                unlockNextLabel.scale = 1f;
                unlockNextLabel.y = -130;
                mUnlockedLayer.AddChild(unlockNextLabel);

            }

            if (hint != null && hint.MoveSequence != null)
            {
                // Each recorded move becomes an ActiveFlow whose nodes are looked up by tag in
                // this card's graph; the animation then plays these flows at 0.7 scale.
                var moves = hint.MoveSequence
                                    .Select(ms =>
                                    {
                                        return new ActiveFlow(mGraph)
                                        {
                                            Nodes = ms.Select(tag => mGraph.GetNode(tag)).ToList()
                                        };
                                    }).ToList();

                AddAnimation(mGraph, moves, 33f, 0.3f);

                Animation.scale = 0.7f;
            }
        }

        /// <summary>
        /// Wraps text on spaces at about 26 characters. A word moves to a new line when the current
        /// line's length plus the word's length exceeds 26, so with the separating space a line can
        /// reach 27 characters.
        /// </summary>
        private string splitToLines(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var lineWidth = 26;
            
            var result = string.Empty;
            string[] splitStrings = text.Split(' ');
            var targetString = string.Empty;

            foreach (var t in splitStrings)
            {
                // Trace for "Start with the red pair near the top": " Start with the red pair"
                // fills to 24 characters, "near" (24 + 4 > 26) starts a new line, and the result
                // is "\n Start with the red pair\nnear the top".
                if (targetString.Length + t.Length > lineWidth)
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        result += "\n";
                    }
                    result += targetString;
                    targetString = t;
                }
                else
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        targetString += " ";
                    }
                    targetString += t;
                }
            }

            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(targetString))
            {
                result += "\n";
            }
            if (!string.IsNullOrEmpty(targetString))
            {
                result += targetString;
            }

            return result;

        }
    }
}
