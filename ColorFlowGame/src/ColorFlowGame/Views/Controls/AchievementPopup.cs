/*
 * Shows a popup announcing an earned achievement. It plays the achievement sound when sounds are
 * enabled and hides the base title. It then draws its own border, a background image, the
 * achievement icon and four text lines, all taken from the achievement's UI description. Buttons
 * are assigned afterwards through the base Buttons property, which stacks them below the y set
 * here and then calls HandleButtonsAdded to widen each one to 135.
 */
using System;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class AchievementPopup : BasePopup
    {
        private Achievement mAchievement;

        /// <summary>
        /// The base constructor gets an empty title because the title label is removed straight
        /// after. The base dim overlay, background and border stay, and everything added here comes
        /// after them in child order.
        /// </summary>
        public AchievementPopup(float width, float height, Achievement achievement) : base(width, height, string.Empty)
        {
			if (GameSettings.SoundsEnabled) {
				SoundManager.PlaySound ("Achievement");
			}
			this.mAchievement = achievement;
			this.mTitle.RemoveFromContainer ();
			addBorderAndBackground (width, height);

			AchievementUIDescription description = AchievementUIDescription.GetDescription [achievement];
			addAchievementIcon(description);
			addTextContet (description);
            
            // Set last so that buttons assigned later start below y -45; two 40-high buttons would
            // land at -90 and -135.
            mButtonsY = -45;
		}

        /// <summary>
        /// Changing this only affects the next assignment of Buttons; buttons already placed do not
        /// move.
        /// </summary>
        public float ButtonsY
        {
            get { return mButtonsY; }
            set { mButtonsY = value; }
        }

        protected override void HandleButtonsAdded()
        {
            Buttons.ForEach(b =>
            {
                // Width is set after the base setter has stacked the buttons, and the stacking
                // used texture height, so this does not change their y.
                b.sprite.width = 135;
                });
        }


		private void addBorderAndBackground(float width, float height) {
			FDrawingSprite border = new FDrawingSprite ("my-white");
			border.Clear ();
			border.SetLineColor (Theme.Instance.LevelTextColor);
			border.SetLineJointStyle (FTDrawingJointStyle.MITER);
			border.SetLineThickness (mBorderSize);
			border.DrawRect (new Vector2 (-width / 2, height / 2), new Vector2 (width, height));
			AddChild (border);

			FSprite background = new FSprite ("bubbles");
			background.width = width;
			background.height = height;
			AddChild (background);
		}

        private void addAchievementIcon(AchievementUIDescription achievementDescription) {
			FContainer achievementContainer = new FContainer ();
            // The icon ends up at y 133 (container 120 plus 13), and the tinted bleed sprite,
            // added after it, sits over it at y 120.
            achievementContainer.y = 120;
            FSprite shape = new FSprite(achievementDescription.Icon);
            shape.scale = 1.6f;
            shape.y = 13;
            achievementContainer.AddChild(shape);

            AddChild(achievementContainer);

            FSprite bleed = new FSprite("bleed");
            bleed.color = achievementDescription.Color;
            achievementContainer.AddChild(bleed);

        }

        private void addTextContet(AchievementUIDescription achievementDescription)
        {
            Label label = new Label(Theme.Instance.RootkitBigFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Popup.Achievement.Congrats"));
            label.scale = 0.8f;
			label.y = 43;
			label.color = Theme.Instance.LevelTextColor;
            AddChild(label);
			RXWatcher.Watch (label);

			label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Popup.Achievement.Earned"));
			label.scale = 1;
			label.y = 25;
			label.color = Theme.Instance.LevelTextColor;
			AddChild(label);
			RXWatcher.Watch (label);

			label = new Label(Theme.Instance.RootkitBigFont, achievementDescription.Title);
            label.scale = 1;
            label.y = -11;
            label.color = Theme.Instance.TextColor;
            AddChild(label);
			RXWatcher.Watch (label);

			label = new Label(Theme.Instance.RootkitFont, achievementDescription.Reason);
            label.scale = 1;
            // A reason containing a line break is placed 5 units lower (-49 instead of -44).
            label.y = achievementDescription.Reason.Contains("\n") ? -49 : -44 ;
			label.color = Theme.Instance.LevelTextColor;
            AddChild(label);
			RXWatcher.Watch (label);
		}
    }
}
