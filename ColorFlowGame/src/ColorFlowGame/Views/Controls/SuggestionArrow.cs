/*
 * Shows a directional arrow sprite as one step of a hint. It is placed either midway between two
 * points and turned along the line between them, or at a given position and angle. Start, End and
 * ContinueWith do nothing beyond returning an element.
 */
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class SuggestionArrow : FContainer, ISuggestionElement
    {
        private FSprite mArrow;

		private SuggestionArrow (SuggestionArrowType arrowType)
		{
			mArrow = new FSprite(getArrowSpriteName(arrowType));
			AddChild(mArrow);
			RXWatcher.Watch(this);
		}

        public SuggestionArrow(Vector2 startPosition, Vector2 endPosition, SuggestionArrowType arrowType):
            this(arrowType)
        {
			Vector2 p0 = startPosition;
			Vector2 p1 = endPosition;
			// Calculate the position of the arrow
			Vector2 dp = p1 - p0;
			// The arrow sits at the midpoint. For example, (0,0) to (100,0) gives (50,0).
			Vector2 mp = p0 + dp / 2;
			float angle = RXUtils.GetAngle(dp);
			
			// Position the arrow
			this.x = mp.x;
			this.y = mp.y;
			// The added 90 degrees turns the sprite to lie along the start-to-end direction.
			this.rotation = angle + 90;

        }

		public SuggestionArrow(Vector2 position, float angle, SuggestionArrowType arrowType):
            this(arrowType)
        {

			this.x = position.x;
			this.y = position.y;
			this.rotation = angle;
			this.AddChild(mArrow);
        }

		public ISuggestionElement Start ()
        {
			return this;
        }

        public ISuggestionElement ContinueWith(ISuggestionElement element)
        {
            // The next element is returned but not started.
            return element;
        }

        public ISuggestionElement End()
        {
			return this;
        }

		private string getArrowSpriteName(SuggestionArrowType arrowType)
		{
			switch (arrowType)
			{
			case SuggestionArrowType.Left:
				return "arrow-left";
			case SuggestionArrowType.Straight:
				return "arrow-straight";
			case SuggestionArrowType.Right:
				return "arrow-right";
			}

			// Any other arrow type falls back to the straight sprite.
			return "arrow-straight";
		}
    }
	
}
