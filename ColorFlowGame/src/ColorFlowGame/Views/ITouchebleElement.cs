namespace ColorFlowGame.Views
{
	/// <summary>
	/// A board element (node or edge view) that ColorGraphView can hit-test and hand a touch to.
	/// </summary>
	public interface ITouchebleElement
	{
		/// <summary>
		/// True when the touch hits the element and the element accepts it in this phase.
		/// </summary>
		bool IsTouched (FTouch touch, TouchMode touchMode);

		/// <summary>
		/// Distance from the touch to the element, used to pick the closest of several hits.
		/// </summary>
		float GetTouchDistance (FTouch touch);

		void OnTouchStarted (FTouch touch);

		void OnTouchMoved (FTouch touch);

		void OnTouchEnded (FTouch touch);
	}
}
