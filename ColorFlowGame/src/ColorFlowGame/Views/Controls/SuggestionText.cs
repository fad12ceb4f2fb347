/*
 * Implements a themed text label used as a hint element, plus two static caption heights near the
 * screen edges. Start, ContinueWith and End only return an element.
 */
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
    public class SuggestionText : FLabel, ISuggestionElement
    {
		public SuggestionText (string text):
			base (Theme.Instance.ActionManFont, text, new FTextParams () { kerningOffset = 0.7f, lineHeightOffset = -4 })
		{
			this.color = Theme.Instance.SuggestionTextColor;
			this.scaleY = 1.1f;
		}

		public static float TopPossition
		{
			get { 
				// With halfHeight 480, this gives 365 and the bottom position gives -415.
				return Futile.screen.halfHeight - 115f;
			}
		}
		
		public static float BottomPossition
		{
			get { 
				return -Futile.screen.halfHeight + 65f;
			}
		}

		public ISuggestionElement Start()
		{
			return this;
		}

		public ISuggestionElement ContinueWith (ISuggestionElement element)
		{
			return element;
		}

		public ISuggestionElement End ()
		{
			return this;
		}
	}
	
}
