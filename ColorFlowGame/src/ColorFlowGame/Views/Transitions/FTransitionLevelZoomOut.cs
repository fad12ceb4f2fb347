using UnityEngine;
using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// The level page shrinks back into the level button it was opened from, fading out. Scale,
	/// position and alpha are put back when it ends.
	/// </summary>
	public class FTransitionLevelZoomOut : FTransition
	{
		private LevelButton mButton;
		private Vector2 mButtonCentre;
		private float mButtonScale;

		public FTransitionLevelZoomOut (InGameView scene, LevelButton button, float duration) : base(scene, duration)
		{
			mButton = button;
		}

		protected override void OnStart ()
		{
			// The button's page has left the stage; its last place still marks the slot.
			mButtonCentre = mButton.LocalToGlobal(Vector2.zero);
			mButtonScale = PackLevelsView.cLevelCardWidth / Futile.screen.width;
		}

		protected override void OnUpdate (float t)
		{
			float k = Ease(t);
			_scene.scale = Mathf.Lerp(1f, mButtonScale, k);
			_scene.SetPosition(mButtonCentre * k);
			_scene.alpha = 1f - t;
		}

		protected override void OnEnd ()
		{
			_scene.scale = 1f;
			_scene.SetPosition(Vector2.zero);
			_scene.alpha = 1f;
		}
	}
}
