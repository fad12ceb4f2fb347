namespace ColorFlowGame.Views.Controls
{
	/// <summary>
	/// One step of a suggestion (arrow, text, delay or animated hint). Steps can be chained, so
	/// the next one starts when this one has finished.
	/// </summary>
	public interface ISuggestionElement
	{
		ISuggestionElement Start ();

		/// <summary>
		/// Starts the given element when this one has finished; returns the given element, so
		/// calls can be chained.
		/// </summary>
		ISuggestionElement ContinueWith (ISuggestionElement element);

		/// <summary>
		/// Stops the step and removes what it shows.
		/// </summary>
		ISuggestionElement End ();
	}
}
