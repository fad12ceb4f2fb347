/*
 * Draws a node's current colour as a disc sprite, plus a swirl sprite used for colour changes;
 * both start at scale 0. SetColor compares the new colour with the stored one and picks a
 * transition: no colour to colour grows the disc, colour to colour spins the swirl and blends the
 * disc's colour, and colour to none shrinks the disc to 0. Each transition's tween is kept so
 * StopAnimations and later calls can cancel it.
 */
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class NodeCurrentState : FContainer
    {
        #region Instance properties
        private FSprite mCurrentState;
        private FSprite mSwirl;

        private float mNodeScale;

        private ColorCode? mCurrentColorCode;
        public float ClearAnimationDuration { get; set; }
        #endregion

        #region create/start/stop
        public NodeCurrentState(float nodeScale) {
            // Default value; ColorNodeView overwrites it right after construction.
            this.ClearAnimationDuration = 0.5f;
            mNodeScale = nodeScale;

            mCurrentState = new FSprite("nod");
            mCurrentState.scale = 0;

            mSwirl = new FSprite("swirl");
            mSwirl.scale = 0;

            AddChild(mCurrentState);
            AddChild(mSwirl);
        }
        #endregion
        
        #region API methods
        private GoTween mNodeColoringAnimation;
        private GoTween mNodeCombiningAnimation;
        private GoTween mNodeClearColorAnimation;

        public void SetColor(ColorCode? colorCode, bool animate) {
            Debug.Log("Changing node state with animate: " + animate);

            // Any pending clear tween is destroyed first, otherwise it would keep shrinking the
            // newly coloured disc.
            if(mCurrentColorCode == null && colorCode != null) {
                if(mNodeClearColorAnimation != null) {
                    mNodeClearColorAnimation.destroy();
                    mNodeClearColorAnimation = null;
                }

                mCurrentState.color = colorCode.Value.GetColor();

                if(animate) {
                    // Grows from 0.2 to mNodeScale over 0.7 s.
                    mCurrentState.scale = 0.2f;
                    mNodeColoringAnimation = Go.to(mCurrentState, 0.7f, new GoTweenConfig().floatProp("scale", mNodeScale).setEaseType(GoEaseType.QuadOut));
                }
                else {
                    mCurrentState.scale = mNodeScale;
                }
            }

            // This tests the old colour, because mCurrentColorCode is only updated at the end, so
            // a no-colour-to-colour change doesn't also fall into this block.
            if(this.mCurrentColorCode != null) {
                if(colorCode != null) {
                    if(animate) {

                        mSwirl.color = colorCode.Value.GetColor();
                        mSwirl.scale = mNodeScale;
                        mSwirl.rotation = 0;

                        // The swirl turns once while shrinking from full size to 0, and the disc
                        // blends to the new colour over the same 0.7 s.
                        Go.to(mSwirl, 0.7f, new GoTweenConfig().floatProp("scale", 0).floatProp("rotation", 360).setEaseType(GoEaseType.Linear));
                        mNodeCombiningAnimation = Go.to(mCurrentState, 0.7f, new GoTweenConfig().colorProp("color", colorCode.Value.GetColor()).setEaseType(GoEaseType.Linear));
                    }
                    else {
                        if(mNodeCombiningAnimation != null) {
                            mNodeCombiningAnimation.destroy();
                            mNodeCombiningAnimation = null;
                        }

                        mCurrentState.color = colorCode.Value.GetColor();
                    }
                }
                else {
                    // Growing or blending tweens are cancelled first so they can't work against
                    // the shrink.
                    this.StopAnimations();

                    if(animate) {
                        mNodeClearColorAnimation = Go.to(mCurrentState, this.ClearAnimationDuration, new GoTweenConfig().floatProp("scale", 0).setEaseType(GoEaseType.QuadIn));
                    }
                    else {
                        mCurrentState.scale = 0;
                    }
                }
            }
            mCurrentColorCode = colorCode;

        }

        public void StopAnimations()
        {
            if(mNodeColoringAnimation != null) {
                mNodeColoringAnimation.destroy();
                mNodeColoringAnimation = null;
            }

            if(mNodeCombiningAnimation != null) {
                mNodeCombiningAnimation.destroy();
                mNodeCombiningAnimation = null;
            }

            // Stopping a clear snaps the disc to 0 so it doesn't stay half-shrunk.
            if(mNodeClearColorAnimation != null) {
                mNodeClearColorAnimation.destroy();
                mNodeClearColorAnimation = null;

                mCurrentState.scale = 0;
            }
        }
        #endregion
    }
}
