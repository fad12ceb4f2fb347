using UnityEngine;

#pragma warning disable 0168 // variable declared but not used
#pragma warning disable 0219 // variable assigned but not used
#pragma warning disable 0414 // private field assigned but not used

public class IosStoreManager : IStoreManager
{
	private StoreKitEventHandler mStoreKitEventHandler;
	
	private ProductManager mProductManager;
	
	// ---------------------------------------------

	public IosStoreManager(ProductManager productManager)
	{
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

	// ---------------------------------------------
  
	public void LoadStore()
	{
	}
	
	public bool CanMakePurchases()
	{
		return false;
	}

	public void PurchaseProduct(string productIdentifier)
	{
	}
	
    public void RestorePurchases()
    {
    }
    
	public void FinishTransactions()
	{
		#if UNITY_IPHONE
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		#endif
	}
	
	public void FinishTransaction(string transactionIdentifier)
	{
		#if UNITY_IPHONE
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		#endif
	}
}
