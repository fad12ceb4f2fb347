namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// The store's hint products, for the buy-hints card in the tips popup: the store page's view
	/// model, of which BuyHintsView shows the hints and the free hints only. Buying goes through the
	/// action given to BuyHintsView.
	/// </summary>
	public class BuyHintsViewModel : StoreViewModel
	{
	}
}
