/*
 * Builds the end-of-time-trial popup with a large title and a message stacked downward from the
 * top edge inside a border. Unlike the end-game popup it has no score sprite, and it fixes the
 * inherited button position at the centre line. The message label stays reachable through
 * TextLabel and Text.
 */
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class EndTimeTrialPopup: BasePopup
    {
        private Label mText;
        public EndTimeTrialPopup(float width, float height, string title, string text):base(width, height, title)
        {
            mTitle.RemoveFromContainer();
                
            // For a height of 200, a title 30 tall and text 20 tall: title at 100 - 15 - 30 = 55,
            // text at 55 - 20 - 10 = 25.
            float yCoord = height/2;
            mTitle = new Label(Theme.Instance.RootkitBigFont, title);
            mTitle.scale = 1.3f;
            yCoord = yCoord - mTitle.textRect.height/2 - 30;
            mTitle.y = yCoord;
            AddChild(mTitle);
            addBorder(width, height);
            mText = new Label(Theme.Instance.RootkitFont, text);
            mText.color = Theme.Instance.LevelTextColor;
            mText.scale = 1.0f;
            yCoord =  yCoord - mText.textRect.height - 10;
            mText.y = yCoord;
            AddChild(mText);

            // Unlike the end-game popup, this position does not follow the text: it is always 0.
            mButtonsY = 0;
        }

        public Label TextLabel {
            get {
                return mText;
            }
        }

        public string Text {
            get {
                return mText.text;
            }
            set {
                mText.text = value;
            }
        }

        /// <summary>
        /// Centred outline, one unit thicker than the base border size.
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
