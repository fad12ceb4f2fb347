namespace ColorFlowGame.Views
{
	/// <summary>
	/// Keeps the scene hidden for the duration, then shows it at once, so the page it replaces
	/// can finish leaving first.
	/// </summary>
	public class FTransitionDelayedIn : FTransition
	{
		public FTransitionDelayedIn (FScene scene, float duration) : base(scene, duration)
		{
		}

		protected override void OnUpdate (float t)
		{
			_scene.isVisible = t >= 1f;
		}
	}
}
