namespace ColorFlowGame.Model
{
	/// <summary>
	/// The on-board suggestions; each one needs an entry in SuggestionsManager.sShowSuggestionCount.
	/// </summary>
	public enum SuggestionType
	{
		Noob,
		Combine,
		NoDragObjective,
		NoNoNoDragObjective,
		AhaGreenBeatsYellowAndBlue,
		ColorMarkedNodesWithIndicatedColor,
		ThereIsABridgeThere,
		Spartaaa,
		AhaSpartaa,
		UseLessMoves
	}
}
