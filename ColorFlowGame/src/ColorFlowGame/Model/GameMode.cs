namespace ColorFlowGame.Model
{
	/// <summary>
	/// How a level is played. Free play has no timer and offers previous/next; the views also name
	/// it ZenMode and the ad code NORMAL, so those are the same value. The time-trial names are
	/// storage keys for their best results and must not change.
	/// </summary>
	public enum GameMode
	{
		FreePlay = 0,
		ZenMode = FreePlay,
		NORMAL = FreePlay,
		TimeTrial30Seconds = 1,
		TimeTrial1Minute = 2,
		TimeTrial2Minutes = 3,
		TimeTrial4Minutes = 4
	}
}
