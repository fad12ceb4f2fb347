/*
 * A Unity singleton component that picks a store back end from the runtime platform and forwards
 * every store call to it. Awake sets Instance, creates the ProductManager, builds the back end
 * around it and initializes it. OnEnable and OnDisable attach and detach the back end, and Start
 * loads the store. Because only Awake creates the back end, the other lifecycle methods and all
 * public calls rely on Awake having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreManager : MonoBehaviour
{
	public static StoreManager Instance { get; private set; }
	
	public ProductManager Products { get; set; }
	
	private IStoreManager mPlatformSpecificStoreManager;
	
	// ---------------------------------------------
	
	public void Awake()
	{
		Debug.Log("StoreManager Awake");
		
		// Instance is overwritten on every Awake, so a second StoreManager would replace the first
		// as the shared instance.
		Instance = this;
		
		// Products must exist before the back end is built, because each back end receives it in
		// its constructor.
		Products = new ProductManager();
		setPlatformSpecificStoreManager();
		
		mPlatformSpecificStoreManager.Initialize();
		
		// Renames the hosting GameObject to the class name, "StoreManager".
		Instance.gameObject.name = Instance.GetType().ToString();
		DontDestroyOnLoad(this);
	}
	
	public void OnEnable()
	{
		Debug.Log("StoreManager OnEnable");
		mPlatformSpecificStoreManager.Attach();
	}
	
	public void Start()
	{
		Debug.Log("StoreManager Starting");
		
		mPlatformSpecificStoreManager.LoadStore();
	}
	
	public void OnDisable()
	{
		Debug.Log("StoreManager OnDisable");
		mPlatformSpecificStoreManager.Detach();
	}
	
	// ---------------------------------------------
  
	public void LoadProducts()
	{
		Debug.Log("StoreManager LoadProducts...");
		mPlatformSpecificStoreManager.LoadStore();
	}

	public bool CanMakePurchases()
	{
		bool result = mPlatformSpecificStoreManager.CanMakePurchases();
		Debug.Log("StoreManager CanMakePurchases = " + result);
		return result;
	}
	
	public void PurchaseProduct(string productIdentifier)
	{
		// The attempt is logged with the product identifier before forwarding, so the event
		// records tries, not completed purchases.
		String eventName = "Store.TryPurchase";
		Dictionary<String, String> eventParams = new Dictionary<string, string>();
		eventParams.Add("product", productIdentifier);
		FlurryWrapper.LogEvent(eventName, eventParams);
		mPlatformSpecificStoreManager.PurchaseProduct(productIdentifier);
	}
	
    public void RestorePurchases()
    {
    	mPlatformSpecificStoreManager.RestorePurchases();
    }
	
	private void setPlatformSpecificStoreManager()
	{
		WatercolorsDebug.Log("StoreManager", "setPlatformSpecificStoreManager", "RuntimePlatform :" + Application.platform);
		// Any platform not listed below, such as the editor or a desktop player, falls through to
		// TestStoreManager.
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				mPlatformSpecificStoreManager = new IosStoreManager(Products);
				break;
			case RuntimePlatform.Android:
				mPlatformSpecificStoreManager = new AndroidStoreManager(Products);
				break;
			case RuntimePlatform.WP8Player:
                mPlatformSpecificStoreManager = new WindowsPhoneStoreManager(Products);
				break;
			default:
				mPlatformSpecificStoreManager = new TestStoreManager(Products);
				break;
		}
	}
}
