/*
 * Builds a fixed 197 by 235 panel that offers tips for sale. It draws its own background and
 * border, then shows a heading, a coloured count of the player's hints, a prompt line and one buy
 * button per consumable hint product. The count and the product list are read from the store once,
 * at construction. Each button passes its product to the callback given to the constructor.
 */
using System;

namespace ColorFlowGame.Views.Controls
{
    public class BuyHintsCard : FContainer
    {
        private Label mText;

        public BuyHintsCard(Action<StoreProduct> buyAction)
        {
            // The frame is drawn before the content, so the labels and buttons render on top of
            // it.
            addBorderAndBackground(197, 235);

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
            var numHints = StoreManager.Instance.Products.Hints;

            var hintsLabel = new Label(Theme.Instance.RootkitFont, "Get Tips");
            hintsLabel.scale = 1.4f;
            hintsLabel.y = 80;

            AddChild(hintsLabel);

            // The count text is built the same way as on the animated card, but with "tip" wording
            // and no space before "remaining.". For example, 1 gives "Only", "1 tip" and
            // "remaining.".
            var onlyTextStart = numHints == 0 ? string.Empty : "Only";

            var pseudoHtmlText = string.Format(
                    "<style text-color='#{0:x}'>{3}</style><style text-color='#{1:x}'>{2}</style><style text-color='#{0:x}'>remaining.</style>",
                RXUtils.GetHexFromColor(Theme.Instance.TextColor),
                RXUtils.GetHexFromColor(Theme.Instance.StoreButtonColor),
                string.Format("{0} tip{1}", numHints, numHints == 1 ? string.Empty : "s"), onlyTextStart);

            FPseudoHtmlText numHintsFPseudoHtmlText = new FPseudoHtmlText(Theme.Instance.RootkitFont, pseudoHtmlText, new FTextParams()
            {
                kerningOffset = 0f,
                lineHeightOffset = 0
            }, Futile.screen.width - 20, PseudoHtmlTextAlign.center, 1f, this);

            numHintsFPseudoHtmlText.scale = 1f;
            numHintsFPseudoHtmlText.y = 40;
        
            AddChild(numHintsFPseudoHtmlText);

            var wantMoreLabel = new Label(Theme.Instance.RootkitFont, "Would you like more tips?");

            wantMoreLabel.scale = 1
                ;
            wantMoreLabel.y = 20;

            AddChild(wantMoreLabel);

            float dY = -40;

            // Buttons start 45 units below the prompt line and step down 40 each, so three
            // products sit at -25, -65 and -105.
            float y1 = wantMoreLabel.y - 45;

            foreach (var p in StoreManager.Instance.Products.GetConsumableHintProducts())
            {
                // The final argument is true only for the product with this exact identifier.
                var buyButton = new BuyButton(p.Title, p.Price, 150, 32, p.ProductIdentifier == "Pelmebex.WaterColors.ManyHints");
                buyButton.y = y1;

                buyButton.SignalRelease += (b) =>
                {
                    // Each handler captures its own loop variable p, so every button buys its own
                    // product.
                    buyAction(p);
                };

                AddChild(buyButton);
                y1 += dY;
            }
        }

        private void addBorderAndBackground(float width, float height)
        {
            var thickness = 4;

            var background = new FDrawingSprite("my-white");
            background.Clear();
            background.SetLineColor(Theme.Instance.BackgroundColor);
            // The fill is 197 by 235, anchored at (-96.5, 115.5) for the default size.
            background.DrawFillRect(new UnityEngine.Vector2(-(width - thickness) / 2, (height - thickness) / 2), new UnityEngine.Vector2(width, height));

            AddChild(background);

            var border = new FDrawingSprite("my-white");
            border.Clear();
            border.SetLineColor(Theme.Instance.LevelTextColor);
            border.SetLineJointStyle(FTDrawingJointStyle.MITER);
            border.SetLineThickness(thickness);

            // The border is inset by 3 * 4 / 2 = 6 on each side, giving a 185 by 223 outline that
            // starts at (-92.5, 111.5) for the default size.
            border.DrawRect(new UnityEngine.Vector2(-width / 2 + 3 * thickness / 2, height / 2 - 3 * thickness / 2), new UnityEngine.Vector2(width - 3 * thickness, height - 3 * thickness));

            AddChild(border);
        }



    }
}
