/*
 * Builds a store purchase button that shows its item text on the left and its price on the right,
 * tinted with the store colour unless another colour is given. The two shorter constructors pass a
 * default size of 180 by 35 and then the store colour to the full constructor. A best-value button
 * also gets a filled strip along its right edge with a caption above the price. Releasing the
 * button plays the click sound only while sounds are enabled in the game settings.
 */
using ColorFlowGame.Views;

namespace ColorFlowGame.Views.Controls
{
	public class BuyButton : LabelButton
	{
		public int Level { get; set; }
		
		public BuyButton(string text, string price, bool isBestValue)
			: this(text, price, 180f, 35f, isBestValue) {
		}
		
		public BuyButton(string text, string price, float width, float height, bool isBestValue)
			: this(text, price, width, height, Theme.Instance.StoreButtonColor, isBestValue) {
		}
		
		public BuyButton(string text, string price, float width, float height, UnityEngine.Color color, bool isBestValue)
			: base(text, "btn", "btn-pressed", null) {
			
			sprite.color = color;
			sprite.width = width;
			sprite.height = height;
			
			SignalRelease += delegate(FButton b) {
				if (Model.GameSettings.SoundsEnabled) {
					SoundManager.PlaySound("ClickSound");
				}
			};
			
			label.alignment = FLabelAlignment.Left;
			// Both labels sit 10 units inside the edges; with width 180 the text starts at -80 and
			// the price ends at 80.
			label.x = -width / 2 + 10;
		
			Label priceLabel = new Label(Theme.Instance.RootkitFont, price);
			priceLabel.alignment = FLabelAlignment.Right;
			priceLabel.x = width / 2 - 10;
			
			// The strip is 59 wide and inset 1 unit from the top and bottom; at 180 by 35 it spans
			// x 29 to 88 and is centred at 60, which is width/2 - 30.
			if (isBestValue) {
				FDrawingSprite bestValueBackground = new FDrawingSprite("my-white");
				bestValueBackground.Clear();
				bestValueBackground.SetLineThickness(0.1f);
				bestValueBackground.SetLineColor(color);
				bestValueBackground.DrawFillRect(new UnityEngine.Vector2(width / 2 - 61, height / 2 - 1), new UnityEngine.Vector2(59, height - 2));
				AddChild(bestValueBackground);
				
				Label bestValue = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.BestValue"));
				bestValue.x = width / 2 - 30;
				bestValue.alpha = 0.6f;
				bestValue.scale = 0.75f;
				bestValue.color = UnityEngine.Color.white;
				bestValue.y = 7;
				
				AddChild(bestValue);
				
				RXWatcher.Watch(bestValue);
				
				// The price moves into the strip, centred at the same x as the caption and 7 units
				// below centre, so the two stack.
				priceLabel.color = UnityEngine.Color.white;
				priceLabel.alignment = FLabelAlignment.Center;
				priceLabel.x = width / 2 - 30;
				priceLabel.y = -7;
			}			
			
			AddChild(priceLabel);
		}
	}
}
