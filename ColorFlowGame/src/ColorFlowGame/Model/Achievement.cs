namespace ColorFlowGame.Model
{
	/// <summary>
	/// Achievements; the names are saved and sent to the platforms, so they must not change.
	/// </summary>
	public enum Achievement
	{
		Complete15Levels,
		Complete25Levels,
		Complete50Levels,
		Complete100Levels,
		Complete200Levels,
		Complete270Levels,
		CompletePack1,
		CompletePack2,
		CompletePack3,
		CompletePack4,
		CompletePack5,
		CompletePack6,
		Collected50Stars,
		Collected100Stars,
		Collected250Stars,
		Collected500Stars,
		Collected800Stars,
		TimeTrial30Seconds,
		TimeTrial1Minute,
		TimeTrial2Minutes,
		TimeTrial4Minutes
	}
}
