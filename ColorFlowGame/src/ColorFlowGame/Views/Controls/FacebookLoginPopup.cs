/*
 * Shows a bordered popup with a title, a fixed localized message and a single centred button whose
 * release runs the caller's callback. Both the message and the button caption come from language
 * keys, so only the title varies per call.
 */
using System;
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class FacebookLoginPopup: BasePopup
    {
        public FacebookLoginPopup(float width, float height, string title, Action okClicked) : base(width, height, title)
        {
            mTitle.y = 50;
            addBorder(width, height);
            Label label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PopUpText"));
            label.scale = 1;
            label.y = 0f;
            AddChild(label);

            LabelButton button = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PopUpOk"), "btn-small", "btn-small-pressed");
            // okClicked is invoked only on release, and a null callback throws at that point.
            button.SignalRelease += delegate { okClicked(); };
            button.sprite.color = Theme.Instance.LevelTextColor;
            button.sprite.width = 70;
            button.sprite.height = 30;
            // A single button is centred horizontally, unlike the two-button confirmation layout.
            button.x = 0f;
            button.y = -50;
            AddChild(button);

        }

        /// <summary>
        /// Centred outline one unit thicker than the base border size.
        /// </summary>
        private void addBorder(float width, float height) {
            FDrawingSprite border = new FDrawingSprite("my-white");
            border.Clear();
            border.SetLineColor(Theme.Instance.LevelTextColor);
            border.SetLineJointStyle(FTDrawingJointStyle.MITER);
            border.SetLineThickness(mBorderSize + 1.0f);
            border.DrawRect(new Vector2(-width/2, height/2), new Vector2(width, height));
            AddChild(border);
        }
    }
}
