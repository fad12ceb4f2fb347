/*
 * Shows a bordered, button-less popup with a fixed "Loading" label at the centre. The title is
 * passed as an empty string, but it is still positioned at y 50 like the other bordered popups.
 */
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class LoadingFriendsPopup: BasePopup
    {
        public LoadingFriendsPopup(float width, float height) : base(width, height, string.Empty)
        {
            mTitle.y = 50;
            addBorder(width, height);
            Label label = new Label(Theme.Instance.RootkitFont, "Loading");
            label.scale = 1;
            label.y = 0;
            AddChild(label);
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
