using UnityEngine;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// The level cards of the first page rise one after another from below the screen into
	/// their slots. PackLevelsView leaves those cards unplaced while this transition is set.
	/// </summary>
	public class FTransitionLevelCardsIn : FTransition
	{
		private PackLevelsView mLevels;

		public FTransitionLevelCardsIn (PackLevelsView scene, float duration) : base(scene, duration)
		{
			mLevels = scene;
		}

		protected override void OnUpdate (float t)
		{
			// The view may build its cards after the transition has started.
			if (mLevels.LevelButtons == null)
			{
				return;
			}

			// The list holds the cards in level order, so card i shows level i + 1.
			for (int i = 0; i < mLevels.LevelButtons.Count && i < 9; i++)
			{
				// Each card starts 0.05 later than the one before; all land exactly at t = 1.
				float cardT = Mathf.Clamp01(t * 1.4f - i * 0.05f);
				Vector2 slot = PackLevelsView.GetLevelPosition(i + 1);
				mLevels.LevelButtons[i].SetPosition(slot + new Vector2(0f, -Futile.screen.height * (1f - Ease(cardT))));
			}
		}
	}
}
