/*
 * Implements a timed pause between hint elements using a property-less tween as a timer.
 * ContinueWith makes the next element start when the pause ends. It works whether it is called
 * before or after Start.
 */
using System;

namespace ColorFlowGame.Views.Controls
{
	public class SuggestionDelay : ISuggestionElement 
	{
		private float mDuration;
		private GoTween mAnimation;
		private Action<AbstractGoTween> mOnCompleteHandler;

		public SuggestionDelay (float duration)
		{
			this.mDuration = duration;
		}

		public ISuggestionElement Start ()
		{
			mAnimation = Go.to(this, mDuration, new GoTweenConfig());

			if (mOnCompleteHandler != null)
			{
				mAnimation.setOnCompleteHandler(mOnCompleteHandler);
			}

			return this;
		}

		public ISuggestionElement ContinueWith (ISuggestionElement element)
		{
			// The handler is kept so that a later Start can attach it to its new tween.
			mOnCompleteHandler = t => element.Start();

			if (mAnimation != null)
			{
				mAnimation.setOnCompleteHandler(mOnCompleteHandler);
			}

			return element;
		}

		public ISuggestionElement End ()
		{
			if (mAnimation != null)
			{
				// Destroying the tween also means the follow-on element is never started.
				mAnimation.destroy();
			}

			return this;
		}
	}

}
