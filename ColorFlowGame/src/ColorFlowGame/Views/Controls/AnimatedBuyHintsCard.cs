/*
 * Builds a 200 by 350 card offering hints for sale. It shows a heading, a coloured count of the
 * hints the player has, a prompt line and an embedded BuyHintsView. The count is read once from
 * the store when the card is built. The embedded view gets its own new BuyHintsViewModel, and the
 * card's purchase callback is passed straight through to it.
 */
using System;

namespace ColorFlowGame.Views.Controls
{
    public class AnimatedBuyHintsCard : HowToPlayCard
    {
        private Label mText;

        public AnimatedBuyHintsCard(Action<StoreProduct> buyAction) : base(200, 350)
        {
            // The base is sized 200 by 350, and the card face takes the level text colour.
            AddCard(Theme.Instance.LevelTextColor);

            addContent(buyAction);
        }

        public Label TextLabel
        {
            get
            {
                return mText;
            }
        }

        public string Text
        {
            set
            {
                this.mText.text = value;
            }
            get
            {
                return this.mText.text;
            }
        }

        private void addContent(Action<StoreProduct> buyAction)
        {
            // The count is read once here; the label does not update if the store's hint count
            // changes later.
            var numHints = StoreManager.Instance.Products.Hints;

            var hintsLabel = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.GetHints"));
            hintsLabel.scale = 1.4f;
            hintsLabel.y = 80;

            AddChild(hintsLabel);

            // "Only" is dropped when the player has none. For example, 0 gives an empty prefix, "0
            // hints" and " remaining.", while 3 gives "Only", "3 hints" and " remaining.".
            var onlyTextStart = numHints == 0 ? string.Empty : "Only";

            // Placeholder {0} and {1} are the text and store-button colours, {2} is the count with
            // a plural "s" for any value but 1, and {3} is the optional prefix.
            var pseudoHtmlText = string.Format(
                "<style text-color='#{0:x}'>{3}</style><style text-color='#{1:x}'>{2}</style><style text-color='#{0:x}'> remaining.</style>",
                RXUtils.GetHexFromColor(Theme.Instance.TextColor),
                RXUtils.GetHexFromColor(Theme.Instance.StoreButtonColor),
                string.Format("{0} hint{1}", numHints, numHints == 1 ? string.Empty : "s"), onlyTextStart);

            // The text wraps to the screen width minus 20 and is centred on the card.
            FPseudoHtmlText numHintsFPseudoHtmlText = new FPseudoHtmlText(Theme.Instance.RootkitFont, pseudoHtmlText, new FTextParams()
            {
                kerningOffset = 0f,
                lineHeightOffset = 0
            }, Futile.screen.width - 20, PseudoHtmlTextAlign.center, 1f, this);

            numHintsFPseudoHtmlText.scale = 1f;
            numHintsFPseudoHtmlText.y = 40;

            AddChild(numHintsFPseudoHtmlText);

            var wantMoreLabel = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.WantMoreHints"));

            wantMoreLabel.scale = 1f;
            wantMoreLabel.y = 20;

            AddChild(wantMoreLabel);

            var viewModel = new ColorFlowGame.ViewModels.BuyHintsViewModel();

            var buyHintsView = new BuyHintsView(buyAction);

            // The view model is attached before Start, because Start reads the view model's Hints.
            buyHintsView.ViewModel = viewModel;

            buyHintsView.Start();

            // The store buttons start 45 units below the prompt line, at y = 20 - 45 = -25.
            buyHintsView.y = wantMoreLabel.y - 45;

            // Initialize runs after the view is bound and started, so any Hints change it makes
            // can reach the view through ViewModelPropertyChanged.
            viewModel.Initialize();

            AddChild(buyHintsView);
        }

        private void addBorderAndBackground(float width, float height)
        {
            var thickness = 4;

            var background = new FDrawingSprite("my-white");
            background.Clear();
            background.SetLineColor(Theme.Instance.BackgroundColor);
            background.DrawFillRect(new UnityEngine.Vector2(-(width - thickness) / 2, (height - thickness) / 2), new UnityEngine.Vector2(width, height));

            AddChild(background);

            var border = new FDrawingSprite("my-white");
            border.Clear();
            border.SetLineColor(Theme.Instance.LevelTextColor);
            border.SetLineJointStyle(FTDrawingJointStyle.MITER);
            border.SetLineThickness(thickness);

            border.DrawRect(new UnityEngine.Vector2(-width / 2 + 3 * thickness / 2, height / 2 - 3 * thickness / 2), new UnityEngine.Vector2(width - 3 * thickness, height - 3 * thickness));

            AddChild(border);
        }



    }
}
