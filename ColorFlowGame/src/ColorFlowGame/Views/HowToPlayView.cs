/*
 * Shows a horizontally scrolling set of eight how-to-play cards under a back button and page
 * title, and animates only the card the scroller is settling on. Start builds the back button and
 * title, then displayHelpPages places the cards at fixed spacing inside an HScrollContainer, adds
 * one magnet per card, starts the first card's animation and jumps the scroller to it. When the
 * scroller signals it will reach a magnet, the handler stops every card's animation and starts the
 * card mapped from that magnet index in reverse order. Both the back button and the Escape key run
 * the view model's Back command, and a "HowToPlay" timed event spans the time the view is on
 * stage.
 */
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Views.Command;
using System.Collections.Generic;
using UnityEngine;

namespace ColorFlowGame.Views
{
    public class HowToPlayView : BaseView
    {
        private FContainer mButtonsContainer;
        private LabelButton mSendFeedbackButton;
        private LabelButton mHowToPlayButton;
        /// <summary>
        /// Total width of the card row: mDx * 8 = 1776 with the spacing set in displayHelpPages.
        /// </summary>
        private float mContentWidth;
        /// <summary>
        /// Distance between card centers: 222, which is the 200-wide card plus a 22-unit gap.
        /// </summary>
        private float mDx;
        private HScrollContainer mScrollContainer;
        /// <summary>
        /// List order sets each card's slot from left to right and the index the magnet handler
        /// uses.
        /// </summary>
        private List<HowToPlayCard> mHelpCards;

        public HowToPlayView()
        {

        }

        public HowToPlayViewModel HowToPlayViewModel
        {
            get { return ViewModel as HowToPlayViewModel; }
        }

        protected override void OnCallingFromView()
        {
            // Only arrival from the start page gets the delayed transition; other callers keep the
            // default transition.
            if (mCallingFromView is StartPageView)
            {
                TransitionOn = new FTransitionDelayedIn(this, 0.3f);
            }
        }

        public override void Start()
        {
            base.Start();
            mButtonsContainer = new FContainer();

            AddBackButton();

            // The button release and the Escape key in HandleUpdate both go through the same Back
            // command with a null parameter.
            mBackButton.SignalRelease += delegate(FButton b)
            {
                HowToPlayViewModel.Back.RelayExecute(null);
            };
            AddChild(mBackButton);

            AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.Title"));

            displayHelpPages();
        }

        public override void HandleUpdate()
        {
            base.HandleUpdate();

            // The IsActive check keeps Escape from triggering Back while this view is present but
            // not active.
            if (IsActive && Input.GetKeyDown(KeyCode.Escape))
            {
                HowToPlayViewModel.Back.RelayExecute(null);
            }
        }

        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            // Starts a timed event that HandleRemovedFromStage closes with the same "HowToPlay"
            // key.
            FlurryWrapper.StartTimedEvent("HowToPlay");
        }

        public override void HandleRemovedFromStage()
        {
            base.HandleRemovedFromStage();
            FlurryWrapper.EndTimedEvent("HowToPlay", null);
        }

        /// <summary>
        /// Builds three color-mixing rows at y = 20, 0 (default) and -20. Each row has a small dot
        /// at x = -140, placed 2 units above the row's label.
        /// </summary>
        private FContainer getColorChart()
        {
            FContainer container = new FContainer();

            FTextParams textParams = new FTextParams() { LineWidth = 241f };

            // In each format string, {3} colors the " + " and " = " separators with the theme text
            // color, and {0}, {1} and {2} color the two inputs and the result.
            FPseudoHtmlText label1 = new FPseudoHtmlText(
                Theme.Instance.RootkitFont,
                string.Format("<style text-color='#{0:x}'>blue</style><style text-color='#{3:x}'> + </style>" +
                     "<style text-color='#{1:x}'>yellow</style><style text-color='#{3:x}'> = </style><style text-color='#{2:x}'>green</style>",
                     RXUtils.GetHexFromColor(Theme.Instance.Blue), RXUtils.GetHexFromColor(Theme.Instance.Yellow), RXUtils.GetHexFromColor(Theme.Instance.Green), RXUtils.GetHexFromColor(Theme.Instance.TextColor)),
                    textParams, 251f, PseudoHtmlTextAlign.left, 1f, this);
            label1.y = 20f;
            container.AddChild(label1);
            RXWatcher.Watch(label1);

            FPseudoHtmlText label2 = new FPseudoHtmlText(
                Theme.Instance.RootkitFont,
                string.Format("<style text-color='#{0:x}'>red</style><style text-color='#{3:x}'> + </style>" +
                    "<style text-color='#{1:x}'>yellow</style><style text-color='#{3:x}'> = </style><style text-color='#{2:x}'>orange</style>",
                    RXUtils.GetHexFromColor(Theme.Instance.Red), RXUtils.GetHexFromColor(Theme.Instance.Yellow), RXUtils.GetHexFromColor(Theme.Instance.Orange), RXUtils.GetHexFromColor(Theme.Instance.TextColor)),
                    textParams, 251f, PseudoHtmlTextAlign.left, 1f, this);
            container.AddChild(label2);
            RXWatcher.Watch(label2);

            FPseudoHtmlText label3 = new FPseudoHtmlText(
                Theme.Instance.RootkitFont,
                string.Format("<style text-color='#{0:x}'>blue</style><style text-color='#{3:x}'> + </style>" +
                    "<style text-color='#{1:x}'>red</style><style text-color='#{3:x}'> = </style><style text-color='#{2:x}'>purple</style>",
                    RXUtils.GetHexFromColor(Theme.Instance.Blue), RXUtils.GetHexFromColor(Theme.Instance.Red), RXUtils.GetHexFromColor(Theme.Instance.Purple), RXUtils.GetHexFromColor(Theme.Instance.TextColor)),
                    textParams, 251f, PseudoHtmlTextAlign.left, 1f, this);
            label3.y = -20f;
            container.AddChild(label3);
            RXWatcher.Watch(label3);

            FSprite sprite;
            sprite = new FSprite("obiectiv_centru-alb");
            sprite.width = sprite.height = 5f;
            sprite.color = Theme.Instance.TextColor;
            sprite.x = -140f;
            sprite.y = 22f;
            container.AddChild(sprite);
            RXWatcher.Watch(sprite);

            sprite = new FSprite("obiectiv_centru-alb");
            sprite.width = sprite.height = 5f;
            sprite.color = Theme.Instance.TextColor;
            sprite.x = -140f;
            sprite.y = 2f;
            container.AddChild(sprite);
            RXWatcher.Watch(sprite);

            sprite = new FSprite("obiectiv_centru-alb");
            sprite.width = sprite.height = 5f;
            sprite.color = Theme.Instance.TextColor;
            sprite.x = -140f;
            sprite.y = -18f;
            container.AddChild(sprite);
            RXWatcher.Watch(sprite);
            return container;
        }

        private void displayHelpPages()
        {
            int itemWidth = 200;
            int itemHeight = 320;
            float centerDistance = 24f;
            mDx = 222f;
            // The viewport spans the full screen width and one card height (320).
            mScrollContainer = new HScrollContainer(Futile.screen.width, itemHeight);
            mScrollContainer.y = -10f;
            AddChild(mScrollContainer);

            mContentWidth = mDx * 8f;
            // Content is one extra spacing wider on each side of the cards: 1776 + 2 * 222 = 2220.
            mScrollContainer.SetContentSize(mContentWidth + mDx * 2f, itemHeight);

            // First card center: -1776/2 + 222/2 = -777. Later cards step by 222, so the eighth
            // lands at 777.
            float dx = -mContentWidth / 2f + mDx / 2f;
            mScrollContainer.magnets.Clear();

            int i = 0;
            mHelpCards = new List<HowToPlayCard> 
            {
                new HowToPlayCard1(itemWidth, itemHeight),
                new HowToPlayCard5(itemWidth, itemHeight),
                new HowToPlayCard2(itemWidth, itemHeight),
                new HowToPlayCard3(itemWidth, itemHeight),
                new HowToPlayCard4(itemWidth, itemHeight),
                new HowToPlayCard7(itemWidth, itemHeight),
                new HowToPlayCard6(itemWidth, itemHeight),
                new HowToPlayCard8(itemWidth, itemHeight),
            };
            foreach (var hc in mHelpCards)
            {
                hc.x = dx;
                mScrollContainer.contentContainer.AddChild(hc);
                // Each magnet sits exactly on a card's center, giving one snap point per card.
                mScrollContainer.magnets.Add(new Vector2(dx, 0f));
                dx += mDx;
                ++i;
            }

            mHelpCards[0].Animation.Start();
            // Jumps with zero duration to offset 777, the negative of the first card's x (-777),
            // which matches starting the first card's animation just above.
            mScrollContainer.MoveContentTo(new Vector2(mContentWidth/2f - mDx/2f, 0), 0f);

            mScrollContainer.SignalWillReachMagnet += mScrollContainer_SignalWillReachMagnet;
        }

        private void mScrollContainer_SignalWillReachMagnet(FScrollContainer scrollContainer, int magnetIdx)
        {
            // Magnet indices run opposite to the list. With 8 cards, magnet 0 maps to
            // mHelpCards[7] and magnet 7 maps to mHelpCards[0].
            int rotated_magnetIdx = mHelpCards.Count - magnetIdx - 1;
            // Every animation is stopped first, so only the target card animates afterwards.
            mHelpCards.ForEach(hc =>
                {
                    hc.Animation.Stop();
                });
            mHelpCards[rotated_magnetIdx].Animation.Start();
        }
    }
}
