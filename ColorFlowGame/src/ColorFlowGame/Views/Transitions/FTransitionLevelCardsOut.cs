using System.Collections.Generic;
using UnityEngine;
using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// The level cards drop one after another below the screen before the page goes.
	/// </summary>
	public class FTransitionLevelCardsOut : FTransition
	{
		private PackLevelsView mLevels;
		private List<Vector2> mStarts = new List<Vector2>();

		public FTransitionLevelCardsOut (PackLevelsView scene, float duration) : base(scene, duration)
		{
			mLevels = scene;
		}

		protected override void OnStart ()
		{
			mStarts.Clear();
			foreach (LevelButton button in mLevels.LevelButtons)
			{
				mStarts.Add(button.GetPosition());
			}
		}

		protected override void OnUpdate (float t)
		{
			for (int i = 0; i < mStarts.Count; i++)
			{
				// The cards of each page fall in reading order, 0.05 apart.
				float cardT = Mathf.Clamp01(t * 1.4f - (i % 9) * 0.05f);
				mLevels.LevelButtons[i].SetPosition(mStarts[i] + new Vector2(0f, -Futile.screen.height * cardT * cardT));
			}
		}
	}
}
