/*
 * Draws symbols that let a colour be told apart without relying on hue. Each of the first two
 * composing colours of a colour code gets one sprite, chosen in getSprite. SetColorCode is the
 * entry point; it rebuilds the sprites on every call, and a null code leaves the container empty.
 */
using ColorFlowGame.Model;
using System.Collections.Generic;

namespace ColorFlowGame.Views
{
	public class ColorSymbolView : FContainer
	{
        #region Static properties
        private static readonly float cColorSymbolSize = 10f;

        #endregion

        #region create/start/stop
        public ColorSymbolView() {
        }
        #endregion

        #region API methods
        private ColorCode? mColorCode;

        private FSprite mSymbol1Sprite;
        private FSprite mSymbol2Sprite;

        /// <summary>
        /// Any previous symbols are removed before new ones are added, so repeated calls don't
        /// stack sprites.
        /// </summary>
        public void SetColorCode(ColorCode? colorCode) {
            mColorCode = colorCode;
            initializeSprites();
        }
        #endregion

        #region Private methods
        public void initializeSprites()
        {
            if(mSymbol1Sprite != null) {
                mSymbol1Sprite.RemoveFromContainer();
            }

            if(mSymbol2Sprite != null) {
                mSymbol2Sprite.RemoveFromContainer();
            }

            // A null code removes the old sprites and adds nothing.
            if(mColorCode != null) {
                List<ColorCode> composites = FlowColors.GetComposingColors(mColorCode.Value);

                // A colour with one composing colour gets one symbol and a colour with two gets a
                // second. Any further entries are ignored.
                if(composites.Count > 0) {
                    mSymbol1Sprite = this.getSprite(composites[0]);
                    AddChild(mSymbol1Sprite);
                }

                if(composites.Count > 1) {
                    mSymbol2Sprite = getSprite(composites[1]);

                    // The second symbol is resized for some colour codes instead of keeping
                    // getSprite's size. For Purple, for example, it becomes 12×12 and is moved
                    // down 1 unit.
                    if(mColorCode.Value == ColorCode.Purple) {
                        mSymbol2Sprite.width = 12f;
                        mSymbol2Sprite.height = 12f;
                        mSymbol2Sprite.y = -1f;
                    }

                    if(mColorCode.Value == ColorCode.Green) {
                        mSymbol2Sprite.width = 13f;
                        mSymbol2Sprite.height = 13f;
                    }

                    if(mColorCode.Value == ColorCode.Orange) {
                        mSymbol2Sprite.width = 13f;
                        mSymbol2Sprite.height = 12f;
                    }

                    RXWatcher.Watch(mSymbol2Sprite);
                    AddChild(mSymbol2Sprite);
                }
            }
        }

        /// <summary>
        /// Every symbol starts at 16×16 units except Yellow's, which is 14×14. Any colour other
        /// than Red, Yellow and Blue uses the same sprite as Blue.
        /// </summary>
        private FSprite getSprite(ColorCode color)
        {
            float size = 16f;

            switch(color) {
                case ColorCode.Red:
                {
                    FSprite sprite = new FSprite("cb-tri");
                    sprite.width = size;
                    sprite.height = size;
                    return sprite;
                }

                case ColorCode.Yellow:
                {
                    FSprite sprite = new FSprite("cb-box");
                    sprite.width = size - 2;
                    sprite.height = size - 2;
                    return sprite;
                }

                case ColorCode.Blue:
                {
                    FSprite sprite = new FSprite("cb-circ");
                    sprite.width = size;
                    sprite.height = size;
                    return sprite;
                }

                default:
                {
                    FSprite sprite = new FSprite("cb-circ");
                    sprite.width = size;
                    sprite.height = size;
                    return sprite;
                }
            }
        }
        #endregion
    }
}
