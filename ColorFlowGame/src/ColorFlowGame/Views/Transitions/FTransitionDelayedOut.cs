namespace ColorFlowGame.Views
{
	/// <summary>
	/// Leaves the scene as it is for the duration before it goes, so the page that comes next
	/// can animate in over it.
	/// </summary>
	public class FTransitionDelayedOut : FTransition
	{
		public FTransitionDelayedOut (FScene scene, float duration) : base(scene, duration)
		{
		}
	}
}
