/*
 * Draws three stars in a row for a level score, filled up to the score reached and centred on the
 * container; a None score draws nothing.
 */
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls
{
    public class LevelScoreSprite : FContainer
    {
        public LevelScoreSprite(LevelScoreType score, float size)
        {
            int smalllSize = 10;
            float offset = 1;
            if (score != LevelScoreType.None)
            {

                // A size of 10 or more picks the "big" textures, and anything smaller picks
                // "small".
                string sizePrefix = size >= smalllSize ? "big" : "small";

                // The >= tests rely on LevelScoreType values increasing from the first to the
                // third filled star.
                FSprite star1 = new FSprite(string.Format("star_{0}_{1}", score >= LevelScoreType.FirstStarFilled ? "filled" : "empty", sizePrefix));
                // Scaling by size over texture width makes each star size units wide: size 20 on a
                // 40-wide texture gives 0.5.
                star1.scale = size / star1.textureRect.width;
                // Stars sit at x -(size + 1), 0 and size + 1, a 1-unit gap apart.
                star1.x = -offset - size;
                AddChild(star1);

                FSprite star2 = new FSprite(string.Format("star_{0}_{1}", score >= LevelScoreType.SecondStarFilled ? "filled" : "empty", sizePrefix));
                star2.scale = size / star2.textureRect.width;
                AddChild(star2);

                FSprite star3 = new FSprite(string.Format("star_{0}_{1}", score >= LevelScoreType.ThirdStarFilled ? "filled" : "empty", sizePrefix));
                star3.scale = size / star3.textureRect.width;
                star3.x = offset + size;
                AddChild(star3);
            }
        }
    }
}
