/// <summary>
/// One platform store. It reports loaded products and completed purchases to the ProductManager
/// it was built with; nothing else grants a bought product.
/// </summary>
public interface IStoreManager
{
	void Initialize();

	void Attach();

	void Detach();

	void LoadStore();

	bool CanMakePurchases();

	void PurchaseProduct(string productIdentifier);

	void RestorePurchases();
}
