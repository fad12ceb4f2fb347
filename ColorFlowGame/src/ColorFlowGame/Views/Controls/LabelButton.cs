/*
 * Gives a plain button a centred text label in the theme font and text colour. Each constructor
 * passes the up element as the third sprite too, and uses ClickSound unless a sound is given. Only
 * the text-only constructor uses the btn and btn-pressed elements and the store tint. All of them
 * nudge the label 1 unit down.
 */
using ColorFlowGame.Views;

namespace ColorFlowGame.Views.Controls
{
	public class LabelButton : FScrollButton
	{
		public LabelButton(string text) : base("btn", "btn-pressed", "btn", "ClickSound") {
			sprite.color = Theme.Instance.StoreButtonColor;
			
			AddLabel(Theme.Instance.RootkitFont, text, Theme.Instance.TextColor).scale = 1f;
			label.y = -1;
    	}
		
		public LabelButton(string text, string upElementName, string downElementName) : base(upElementName, downElementName, upElementName, "ClickSound") {
			AddLabel(Theme.Instance.RootkitFont, text, Theme.Instance.TextColor).scale = 1f;
			label.y = -1;
		}
		
		public LabelButton(string text, string upElementName, string downElementName, string clickSound) : base(upElementName, downElementName, upElementName, clickSound) {
			AddLabel(Theme.Instance.RootkitFont, text, Theme.Instance.TextColor).scale = 1f;
			label.y = -1;
		}
	}
}
