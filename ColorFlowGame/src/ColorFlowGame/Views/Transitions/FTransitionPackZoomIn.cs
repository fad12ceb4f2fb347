using UnityEngine;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// Back from a pack's levels: the pack list shrinks from a close-up of the selected pack,
	/// which sits at the centre, to its normal size while fading in.
	/// </summary>
	public class FTransitionPackZoomIn : FTransition
	{
		private const float cZoom = 3f;

		public FTransitionPackZoomIn (PackListView scene, float duration) : base(scene, duration)
		{
		}

		protected override void OnUpdate (float t)
		{
			_scene.scale = Mathf.Lerp(cZoom, 1f, Ease(t));
			_scene.alpha = t;
		}
	}
}
