// Stand-in for the platform billing services (Google Play, Windows Phone store): a store that answers unpaid.
// Reads no environment variable.
using UnityEngine;

/// <summary>
/// Platform store with no billing service behind it: the product list cannot be loaded, so no
/// product is bought; CanMakePurchases is false and every purchase fails.
/// </summary>
public abstract class UnpaidStoreManager : IStoreManager
{
	private readonly string mStoreName;
	private readonly ProductManager mProductManager;

	protected UnpaidStoreManager(string storeName, ProductManager productManager)
	{
		mStoreName = storeName;
		mProductManager = productManager;
	}

	public void Initialize()
	{
	}

	public void Attach()
	{
	}

	public void Detach()
	{
	}

	public void LoadStore()
	{
		Debug.Log(mStoreName + " (stand-in) -> no billing service, the products cannot be loaded");
		mProductManager.HandleProductsLoadFailed();
	}

	public bool CanMakePurchases()
	{
		return false;
	}

	public void PurchaseProduct(string productIdentifier)
	{
		Debug.Log(mStoreName + " (stand-in) -> no billing service, purchase failed: " + productIdentifier);
		mProductManager.HandleProductPurchaseFailed(productIdentifier);
	}

	public void RestorePurchases()
	{
		Debug.Log(mStoreName + " (stand-in) -> no billing service, nothing to restore");
	}
}
