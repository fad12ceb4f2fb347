namespace ColorFlowGame.Model
{
	/// <summary>
	/// Result of a level, saved as its number: None is 0 and each star adds one above Completed,
	/// so the star count is (int)score - (int)Completed.
	/// </summary>
	public enum LevelScoreType
	{
		None = 0,
		Completed = 1,
		OneStar = 2,
		TwoStars = 3,
		Perfect = 4,
		FirstStarFilled = OneStar,
		SecondStarFilled = TwoStars,
		ThirdStarFilled = Perfect
	}
}
