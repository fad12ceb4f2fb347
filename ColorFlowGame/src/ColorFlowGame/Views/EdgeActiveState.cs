/*
 * Draws the moving fill of an edge as a line sprite and a head sprite. They sit inside a container
 * centred on the edge midpoint and rotated along it, so the children only move along local x.
 * LineT sets how much of the edge is filled and redraws immediately. ClearColorAnimation tweens
 * LineT to empty the edge over ClearAnimationDuration, and while that runs the setter, ClearLine
 * and StopAnimations leave the tween alone. SetPosition must come before any fill, because
 * drawElements takes its length from the edge length stored there.
 */
using System;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class EdgeActiveState : FContainer
	{
        #region instance properties
        private FSprite mEdgeActiveLine;
        private FSprite mEdgeActiveHead;

        private float mEdgeLineScale;
        private float mEdgeHeadScale;

        private float mLineLength;

        private float mEdgeSize;

        private Vector2 mU;
        private Vector2 mV;
        private float mLineT;

        /// <summary>
        /// Both sprites start with scaleX 0, so nothing shows until LineT is set. Their thickness
        /// is scaled to edgeSize from the texture height.
        /// </summary>
        public EdgeActiveState(float edgeSize) {
            this.ClearAnimationDuration = 0.7f;

            mEdgeSize = edgeSize;

            mEdgeActiveLine = new FSprite("pipe-filled");
            mEdgeActiveLine.color = Theme.Instance.GraphBackgroundColor;
            mEdgeLineScale = mEdgeSize / mEdgeActiveLine.textureRect.height;

            mEdgeActiveLine.scaleX = 0;
            mEdgeActiveLine.scaleY = mEdgeLineScale;

            mEdgeActiveHead = new FSprite("obiectiv_centru-alb");
            mEdgeActiveHead.color = Theme.Instance.GraphBackgroundColor;
            mEdgeHeadScale = mEdgeSize / mEdgeActiveHead.textureRect.height;

            mEdgeActiveHead.scaleX = 0;
            mEdgeActiveHead.scaleY = mEdgeHeadScale;

            AddChild(mEdgeActiveLine);
            AddChild(mEdgeActiveHead);
        }

        /// <summary>
        /// An outside assignment while no clear is running discards a leftover clear tween. During
        /// a clear, the tween itself writes this property, so it must not be destroyed then.
        /// </summary>
        public float LineT {
            get{ return mLineT; }
            set {
                if(mLineT != value) {
                    if(!mAnimatingClear && mClearAnimation != null) {
                        mClearAnimation.destroy();
                        mClearAnimation = null;
                    }

                    mLineT = value;
                    drawElements();
                }
            }
        }

        private bool mAnimatingClear;
        private GoTween mClearAnimation;

        public float ClearAnimationDuration { get; set; }
        #endregion

        #region API methods
        public void SetPosition(Vector2 start, Vector2 end) {
            mU = start;
            mV = end;

            repositionEdge();
        }

        public void SetColor(ColorCode? color) {
            if(color != null) {
                mEdgeActiveLine.color = color.Value.GetColor();
                mEdgeActiveHead.color = color.Value.GetColor();
            }
            else {
                mEdgeActiveLine.color = Theme.Instance.GraphBackgroundColor;
                mEdgeActiveHead.color = Theme.Instance.GraphBackgroundColor;
            }
        }

        /// <summary>
        /// Tweens LineT from startPosition down by one over ClearAnimationDuration. For example,
        /// from 0 it runs to -1. drawElements reads a negative value as a fill anchored at the end,
        /// so the fill shrinks from full toward the end point. mAnimatingClear stays true until the
        /// tween completes.
        /// </summary>
        public void ClearColorAnimation(float startPosition) {
            mAnimatingClear = true;
            this.LineT = startPosition;
            mClearAnimation = Go.to(this, this.ClearAnimationDuration, new GoTweenConfig().floatProp("LineT", startPosition - 1f).setEaseType(GoEaseType.Linear).onComplete(a => {
                mAnimatingClear = false;
            }));
        }

        /// <summary>
        /// Ignored while a clear animation runs, so the tween isn't overridden.
        /// </summary>
        public void ClearLine() {
            if(!mAnimatingClear)
                this.LineT = 0;
        }

        public void StopAnimations()
        {
            if(!mAnimatingClear && mClearAnimation != null) {
                mClearAnimation.destroy();
                mClearAnimation = null;
            }

            this.ClearLine();
        }
        #endregion

        #region private methods
        private void repositionEdge()
        {
            float edgeSize2 = mEdgeSize / 2;
            Vector2 vectorUV = mV - mU;

            Vector2 halfPoint = mU + (vectorUV / 2f);

            mLineLength = vectorUV.magnitude;

            vectorUV.Normalize();
            Vector2 perpendicularVectorUV = new Vector2(-vectorUV.y, vectorUV.x);
            float angle = vectorUV.GetAngle();

            this.x = halfPoint.x;
            this.y = halfPoint.y;

            this.rotation = angle;
        }

        /// <summary>
        /// A negative LineT t is stored as 1 + t and drawn back from the end, with a negative
        /// scaleX flipping the sprite. For t = -0.25 on a 100-unit edge: direction is -1, the fill
        /// covers 0.75 of the length, the line is centred at x = 50 - 37.5 = 12.5 and the head sits
        /// at 50 - 75 = -25. The getter then returns 0.75. The head is hidden only when t is
        /// exactly 0.
        /// </summary>
        private void drawElements() {
            int direction = (mLineT >= 0) ? 1 : -1;

            if(mLineT < 0)
                mLineT = 1f + mLineT;

            mEdgeActiveLine.scaleX = direction * mLineLength * mLineT / mEdgeActiveLine.textureRect.width;
            mEdgeActiveLine.x = (-direction * mLineLength / 2f) + direction * (mLineLength * mLineT) / 2f;

            mEdgeActiveHead.scaleX = (mLineT != 0) ? mEdgeHeadScale : 0;
            mEdgeActiveHead.x = (-direction * mLineLength / 2f) + direction * mLineLength * mLineT;
        }
        #endregion
    }
}
