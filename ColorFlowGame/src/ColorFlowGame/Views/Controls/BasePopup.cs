/*
 * Base for modal popups drawn around their own origin. The full constructor sets fade transitions,
 * then adds a screen-sized dimming overlay, an inset filled background, a grey border and a title
 * near the top, each added after the last. Subclasses set mButtonsY before assigning Buttons,
 * which stacks the buttons downward and then calls HandleButtonsAdded. A touch that begins outside
 * the window rectangle raises OnClickedOutsidePopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class BasePopup : BaseView
    {
        public event EventHandler OnClickedOutsidePopup;

        protected Label mTitle;
        protected FDrawingSprite mOuterBorder;
        protected List<FButton> mButtons;
        protected float mButtonsY;
        protected float mBorderSize = 4;
        protected Rect mWindowRect;

        /// <summary>
        /// Adds no children and leaves every field at its default, so mTitle stays null and
        /// mWindowRect empty.
        /// </summary>
        public BasePopup() : base()
        {
        }

        public BasePopup(float width, float height, string title) : base()
        {
            this.TransitionOn = new FTransitionFadeIn(this, 0.4f);
            this.TransitionOff = new FTransitionFadeOut(this, 0.2f);
            // Window rectangle in local coordinates, centred on the origin: a 300 by 200 popup
            // spans x -150..150 and y -100..100, which PopupIntersects tests touches against.
            mWindowRect = new Rect(-width / 2f, -height / 2f, width, height);

            FDrawingSprite dimOverlay = new FDrawingSprite("my-white");
            dimOverlay.Clear();//curata tot ce e desenat pe acel obiect
            dimOverlay.alpha = 0.6f;
            dimOverlay.SetLineColor(Theme.Instance.BackgroundColor);
            dimOverlay.DrawFillRect(new Vector2(-Futile.screen.width / 2f, Futile.screen.height / 2f), new Vector2(Futile.screen.width, Futile.screen.height));
            AddChild(dimOverlay);

            FDrawingSprite greenBackground = new FDrawingSprite("my-white");
            greenBackground.Clear();//curata tot ce e desenat pe acel obiect
            greenBackground.alpha = 1f;
            greenBackground.SetLineColor(Theme.Instance.BackgroundColor);
            // Inset by mBorderSize overall: width 300 with border 4 gives a 296-wide fill from
            // -148 to 148.
            greenBackground.DrawFillRect(new Vector2(-(width - mBorderSize) / 2f, (height - mBorderSize) / 2f), new Vector2((width - mBorderSize), (height - mBorderSize)));
            AddChild(greenBackground);

            FDrawingSprite outerBorder = new FDrawingSprite("my-white");
            outerBorder.Clear();//curata tot ce e desenat pe acel obiect
            outerBorder.alpha = 0.5f;
            outerBorder.SetLineColor(Color.gray);
            outerBorder.SetLineJointStyle(FTDrawingJointStyle.MITER);
            outerBorder.SetLineThickness(mBorderSize);
            outerBorder.DrawRect(new Vector2(-width / 2f, height / 2f), new Vector2(width, height));
            AddChild(outerBorder);
            mOuterBorder = outerBorder;

            float innerY = height / 2;

            this.mTitle = new Label(Theme.Instance.NixieOneFont, title);
            this.mTitle.scale = 1;
            // Puts the title's centre 15 units plus half its text height below the top edge:
            // height 200 with a 30-high title gives y 100 - 30 = 70.
            innerY -= mTitle.textRect.height / 2 + 15;

            mTitle.y = innerY;
            AddChild(mTitle);
			RXWatcher.Watch (mTitle);
		}

        public string Title
        {
            get { return mTitle.text; }
            set
            {
                mTitle.text = value;
                // Only this exact text is scaled down to 0.9; any other title keeps its current
                // scale, so a title set after this one also stays at 0.9.
                if (mTitle.text == "Congratulations!")
                {
                    mTitle.scale = 0.9f;
                }
            }
        }

        public List<FButton> Buttons
        {
            get { return mButtons; }
            set
            {
                if (mButtons != null)
                {
                    mButtons.ForEach(b =>
                    {
                        b.RemoveFromContainer();
                        });
                }

                mButtons = value;
                float yOffset = mButtonsY;
                foreach (FButton button in mButtons)
                {
                    // Each button moves down by its texture height plus a 5-unit gap before it is
                    // placed, so even the first one sits below mButtonsY.
                    yOffset -= button.sprite.textureRect.height + 5;

                    button.y = yOffset;
                    AddChild(button);
                }

                HandleButtonsAdded();
            }
        }

        public override void HandleMultiTouch(FTouch[] touches)
        {
            base.HandleMultiTouch(touches);
            // Only the first touch is tested. A touch that begins outside the window raises
            // OnClickedOutsidePopup.
            if (touches.Length > 0)
            {
                FTouch firstTouch = touches[0];
                if (firstTouch.phase == FTouchPhase.Began && !PopupIntersects(firstTouch.position))
                {
                    Debug.Log("NU intersecteaza!! " + string.Format("{0}, {1}, {2}", firstTouch.position, GlobalToLocal(firstTouch.position), mWindowRect));
                    onClickedOutsidePopup();
                }
            }
        }
        protected virtual bool PopupIntersects(Vector2 point)
        {
            // The touch is converted to local space and tested as a circle of radius 2, so a touch
            // just past the edge can still count as inside.
            return mWindowRect.CheckIntersectWithCircle( new RXCircle(GlobalToLocal(point), 2)  ); 
        }

        /// <summary>
        /// Empty hook that the Buttons setter calls once the new buttons are placed; subclasses
        /// override it to restyle them.
        /// </summary>
        protected virtual void HandleButtonsAdded()
        {
            
        }

        protected void onClickedOutsidePopup()
        {
            // Copying the delegate to a local first keeps a handler removed between the null check
            // and the call from causing a null invocation.
            EventHandler handler = OnClickedOutsidePopup;
            if (handler != null)
                handler(this, new EventArgs());
        }
    }
}
