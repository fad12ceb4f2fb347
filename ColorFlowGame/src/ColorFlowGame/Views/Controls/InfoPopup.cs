/*
 * Shows a bordered popup with a title, a message and one centred OK button that runs the caller's
 * callback on release. It uses the same fixed layout as the confirmation popup minus the Cancel
 * button.
 */
using System;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class InfoPopup: BasePopup
    {
        public InfoPopup(float width, float height, string title, string text, Action okClicked) : base(width, height, title)
        {
            mTitle.y = 50;
            addBorder(width, height);
            Label label = new Label(Theme.Instance.RootkitFont, text);
            label.scale = 1;
            label.y = 0;
            AddChild(label);

            LabelButton button = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Ok"), "btn-small", "btn-small-pressed");
            // A null okClicked throws only when the button is released.
            button.SignalRelease += delegate { okClicked(); };
            button.sprite.color = Theme.Instance.LevelTextColor;
            button.sprite.width = 70;
            button.sprite.height = 30;
            button.y = -50;
            AddChild(button);
        }

        /// <summary>
        /// Centred outline at the plain base border thickness.
        /// </summary>
        private void addBorder(float width, float height) {
            FDrawingSprite border = new FDrawingSprite("my-white");
            border.Clear();
            border.SetLineColor(Theme.Instance.LevelTextColor);
            border.SetLineJointStyle(FTDrawingJointStyle.MITER);
            border.SetLineThickness(mBorderSize);
            border.DrawRect(new Vector2(-width/2, height/2), new Vector2(width, height));
            AddChild(border);
        }
    }
}
