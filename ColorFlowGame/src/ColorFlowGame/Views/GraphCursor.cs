/*
 * A touch cursor made of a translucent circle and an optional hand sprite. Show and Hide switch it
 * between its device-dependent scale and scale 0, together with full or zero alpha. Move places
 * it, and it starts far off screen until the first move.
 */
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class GraphCursor : FContainer
	{
        #region Instance properties
        private float mCursorScale;

        public FSprite Circle { get; protected set; }
        public FSprite Hand { get; protected set; }
        public bool HandVisible {
            get{ return Hand.isVisible; }
            set {
                Hand.isVisible = value;
            }
        }

        #endregion

        #region create/start/stop
        public GraphCursor() {
            Circle = new FSprite("obiectiv_centru-alb");
            
            Hand = new FSprite("hand");
            Hand.scale = 0.8f;
            // Shifts the hand right and down from the circle's centre by half its scaled size.
            Hand.x = Hand.width/2 * Hand.scale;
            Hand.y = -Hand.height/2 * Hand.scale;

            HandVisible = false;

            AddChild(Circle);
            AddChild(Hand);

            // On iPhone-player builds with an iPad screen size the circle is scaled to 25 units
            // tall, and to 45 otherwise. This scale is applied only by Show.
            if(Application.platform == RuntimePlatform.IPhonePlayer && this.isIPad()) {
                mCursorScale = 25f / Circle.textureRect.height;
            }
            else {
                mCursorScale = 45f / Circle.textureRect.height;
            }

            this.Move(new Vector2(99999, 99999));
        }
        #endregion

        #region API Methods
        public void Show() {
            this.alpha = 1f;
            this.scale = mCursorScale;
        }

        public void Hide() {
            this.alpha = 0f;
            this.scale = 0f;
        }

        public void SetColor(Color color) {
            Circle.color = color;
            Circle.alpha = 0.5f;
        }

        public void Move(Vector2 position) {
			this.x = position.x;
			this.y = position.y;
		}
        #endregion

        #region Private methods
        private bool isIPad()
        {
            // Compares the longer and shorter pixel sides, so the check works in either
            // orientation. Only 1024×768 and 2048×1536 match.
            float width = Mathf.Max(Futile.screen.pixelWidth, Futile.screen.pixelHeight);
            float height =  Mathf.Min(Futile.screen.pixelWidth, Futile.screen.pixelHeight);

            if(width == 1024 && height == 768)
                return true;

            if(width == 2048 && height == 1536)
                return true;

            return false;
        }
        #endregion
    }
}
