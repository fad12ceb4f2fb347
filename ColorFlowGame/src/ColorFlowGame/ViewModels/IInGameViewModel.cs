namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// Marks the view model of the in-game page.
	/// </summary>
	public interface IInGameViewModel : IBaseViewModel
	{
	}
}
