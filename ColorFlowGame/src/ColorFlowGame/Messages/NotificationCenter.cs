namespace ColorFlowGame.Messages
{
	/// <summary>
	/// Named by BuyHintsView's using alias only; no member is read.
	/// </summary>
	public static class NotificationCenter
	{
	}
}
