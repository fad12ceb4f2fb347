/*
 * Builds a popup showing the new constellation pack picture, with the base title and outer border
 * removed. An invisible screen-sized button sits under the picture to catch touches, and an
 * invisible 30 by 30 button near the picture's top-right corner removes the popup. mButtonsY
 * starts at -75 and can be changed through ButtonsY.
 */
namespace ColorFlowGame.Views.Controls
{
	public class ConstellationPackNotification : BasePopup
	{
		public ConstellationPackNotification( float width, float height )
			: base( width, height, string.Empty )
		{
			this.mTitle.RemoveFromContainer();
			this.mOuterBorder.RemoveFromContainer();

			LabelButton ignoreButton = new LabelButton( string.Empty, "btn", "btn-pressed" );
			this.AddChild( ignoreButton );
	
			ignoreButton.alpha = 0;
			ignoreButton.sprite.width = Futile.screen.width;
			ignoreButton.sprite.height = Futile.screen.height; 

			FSprite picture = new FSprite( "new_constellation_pack" );
			picture.width = width;
			picture.height = height;

			this.AddChild( picture );
			RXWatcher.Watch( picture );

			LabelButton closeButton = new LabelButton( string.Empty, "btn", "btn-pressed" );
			closeButton.sprite.alpha = 0;
			
			closeButton.SignalRelease += ( b ) =>
			{
				this.RemoveFromContainer();
			};
			
			// The half-width offset minus half the button size places the button just inside the
			// corner, e.g. width 300 gives x 135, so the 30-wide button spans 120 to 150.
			closeButton.x = width / 2 - 15;
			closeButton.y = height / 2 - 15;

			closeButton.sprite.width = 30;
			closeButton.sprite.height = 30;

			this.AddChild( closeButton );
			RXWatcher.Watch( closeButton );

			this.mButtonsY = -75;
		}

		public float ButtonsY
		{
			get { return this.mButtonsY; }
			set { this.mButtonsY = value; }
		}

		protected override void HandleButtonsAdded()
		{
			// Every button gets a 145 by 35 sprite and the theme's hint color.
			this.Buttons.ForEach( b => b.sprite.width = 145 );
			this.Buttons.ForEach( b => b.sprite.height = 35 );
			this.Buttons.ForEach( b => b.sprite.color = Theme.Instance.HintsQuestionColor );
		}
	}
}
