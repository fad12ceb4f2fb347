using UnityEngine;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// Into a pack: the pack list grows around the chosen pack button, which stays in place,
	/// while fading out. Scale, position and alpha are put back when it ends.
	/// </summary>
	public class FTransitionPackZoomOut : FTransition
	{
		private const float cZoom = 3f;

		private PackListView mPackList;
		private int mPackIndex;
		private Vector2 mCentre;

		public FTransitionPackZoomOut (PackListView scene, int packIndex, float duration) : base(scene, duration)
		{
			mPackList = scene;
			mPackIndex = packIndex;
		}

		protected override void OnStart ()
		{
			mCentre = mPackList.GlobalToLocal(mPackList.PackButtons[mPackIndex].LocalToGlobal(Vector2.zero));
		}

		protected override void OnUpdate (float t)
		{
			float scale = Mathf.Lerp(1f, cZoom, Ease(t));
			_scene.scale = scale;
			// Keeps the pack's point fixed on screen while everything grows around it.
			_scene.SetPosition(mCentre * (1f - scale));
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
