namespace ColorFlowGame.Views
{
	/// <summary>
	/// The phase of a touch being routed to a board element.
	/// </summary>
	public enum TouchMode
	{
		Started,
		Moved
	}
}
