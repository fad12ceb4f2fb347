using UnityEngine;
using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// The level page grows out of the level button it was opened from, to full screen, and is
	/// enabled once it has arrived (InGameView starts disabled when opened from a button).
	/// </summary>
	public class FTransitionLevelZoomIn : FTransition
	{
		private InGameView mInGame;
		private LevelButton mButton;
		private Vector2 mButtonCentre;
		private float mButtonScale;

		public FTransitionLevelZoomIn (InGameView scene, LevelButton button, float duration) : base(scene, duration)
		{
			mInGame = scene;
			mButton = button;
		}

		protected override void OnStart ()
		{
			mButtonCentre = mButton.LocalToGlobal(Vector2.zero);
			mButtonScale = PackLevelsView.cLevelCardWidth / Futile.screen.width;
		}

		protected override void OnUpdate (float t)
		{
			float k = Ease(t);
			_scene.scale = Mathf.Lerp(mButtonScale, 1f, k);
			_scene.SetPosition(mButtonCentre * (1f - k));
			_scene.alpha = Mathf.Clamp01(t * 2f);
		}

		protected override void OnEnd ()
		{
			mInGame.EnableScene();
		}
	}
}
