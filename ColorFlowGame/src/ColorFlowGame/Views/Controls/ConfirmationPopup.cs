/*
 * Shows a bordered popup with a title, a message and OK and Cancel buttons, each running the
 * caller's callback on release. The button captions come from the language manager. Layout is
 * fixed around the centre: title at y 50, text at 0 and buttons at y -50.
 */
using System;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class ConfirmationPopup: BasePopup
    {
        public ConfirmationPopup(float width, float height, string title, string text, Action okClicked, Action cancelClicked) : base(width, height, title)
        {
            mTitle.y = 50;
            addBorder(width, height);
            Label label = new Label(Theme.Instance.RootkitFont, text);
            label.scale = 1;
            label.y = 0;
            AddChild(label);

            LabelButton button = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Ok"), "btn-small", "btn-small-pressed");
            // The callback is read when the button is released, so a null okClicked or
            // cancelClicked throws a NullReferenceException only at that moment.
            button.SignalRelease += delegate { okClicked(); };
            button.sprite.color = Theme.Instance.LevelTextColor;
            button.sprite.width = 70;
            button.sprite.height = 30;
            // Both 70-wide buttons sit 45 units either side of centre, leaving a 20-unit gap
            // between them.
            button.x = -45;
            button.y = -50;
            AddChild(button);

            button = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Cancel"), "btn-small", "btn-small-pressed");
            button.SignalRelease += delegate { cancelClicked(); };
            button.sprite.color = Theme.Instance.LevelTextColor;
            button.sprite.width = 70;
            button.sprite.height = 30;
            button.x = 45;
            button.y = -50;
            AddChild(button);
        }

        /// <summary>
        /// Draws a rectangle outline whose top-left corner is (-width/2, height/2), so it is
        /// centred on the popup origin. Its line uses the plain border thickness, while some
        /// sibling popups add one unit.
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
