/*
 * Builds the end-of-level popup: a score sprite, a large title and a message stacked downward from
 * the top edge. The stacking height is then stored as the inherited button row position. The base
 * title is discarded and replaced so it can use the bigger font. TextLabel and Text expose the
 * message so callers can restyle or change it later.
 */
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class EndGamePopup: BasePopup
    {
        private Label mText;
        public EndGamePopup(float width, float height, string title, string text, LevelScoreType score):base(width, height, title)
        {
            mTitle.RemoveFromContainer();
                
            // yCoord walks down from the top edge. For a height of 200, a title 30 tall and text
            // 20 tall: score at 72, title at 72 - 15 - 28 = 29, text at 29 - 20 = 9, and mButtonsY
            // becomes 9.
            float yCoord = height/2;
            LevelScoreSprite scoreSprite = new LevelScoreSprite(score, 28);
            AddChild(scoreSprite);
            yCoord -= 28;
            scoreSprite.y = yCoord;


            // Reassigns the inherited field, so base code that uses mTitle afterward gets this new
            // label.
            mTitle = new Label(Theme.Instance.RootkitBigFont, title);
            mTitle.scale = 1.3f;
            yCoord = yCoord - mTitle.textRect.height/2 - 28;
            mTitle.y = yCoord;
            AddChild(mTitle);
            addBorder(width, height);
            mText = new Label(Theme.Instance.RootkitFont, text);
            mText.color = Theme.Instance.LevelTextColor;
            mText.scale = 1.0f;
            yCoord =  yCoord - mText.textRect.height;
            mText.y = yCoord;
            AddChild(mText);

            mButtonsY = yCoord;
       }

        public Label TextLabel {
            get {
                return mText;
            }
        }

        /// <summary>
        /// Setting this replaces the message text in place; its position, computed from the
        /// original text's height, is left unchanged.
        /// </summary>
        public string Text {
            get {
                return mText.text;
            }
            set {
                mText.text = value;
            }
        }

        /// <summary>
        /// Same centred outline as the other popups, one unit thicker than the base border size.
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
