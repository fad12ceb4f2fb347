namespace ColorFlowGame.Views.Controls
{
	/// <summary>
	/// The shape of a suggestion arrow: bending left, straight, or bending right.
	/// </summary>
	public enum SuggestionArrowType
	{
		Left,
		Straight,
		Right
	}
}
