/*
 * An in-game test store that StoreManager uses on platforms without a listed back end. LoadStore
 * builds a fixed list of eight products, keeps it and hands it to the ProductManager.
 * PurchaseProduct looks the identifier up in that kept list and shows a confirmation popup; yes
 * pops the popup and reports the purchase to the ProductManager, no only pops it. PurchaseProduct
 * reads the list that LoadStore filled, so LoadStore must run first. Restoring only writes a log
 * line.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using ColorFlowGame.Views.Controls;

#pragma warning disable 0168 // variable declared but not used
#pragma warning disable 0219 // variable assigned but not used
#pragma warning disable 0414 // private field assigned but not used

public class TestStoreManager : IStoreManager
{
	/// <summary>
	/// Null until LoadStore runs; PurchaseProduct dereferences it.
	/// </summary>
	private List<StoreProduct> mTestData;
	private ProductManager mProductManager;
	
	// ---------------------------------------------
	
  	public TestStoreManager(ProductManager productManager)
	{
		this.mProductManager = productManager;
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
		WatercolorsDebug.Log("TestStoreManager", "LoadStore", "Loading test store");
		
		// getTestData returns a new list each call, so reloading replaces the kept products.
		mTestData = getTestData();
		mProductManager.HandleProductsLoaded(mTestData);
	}
	
	public bool CanMakePurchases()
	{
		return true;
	}
	
	public void PurchaseProduct(string productIdentifier)
	{
		WatercolorsDebug.Log("TestStoreManager", "LoadStore", "Purchase test product: " + productIdentifier);
		// Takes the first product whose identifier matches exactly; an unknown identifier gives
		// null and nothing is shown.
		StoreProduct p = mTestData.FirstOrDefault(item => item.ProductIdentifier == productIdentifier);
		if(p != null)
			showConfirmPurchaseDialog(p);
	}
	
	public void RestorePurchases()
	{
		WatercolorsDebug.Log("TestStoreManager", "RestorePurchases", "Restore asked: the test store keeps no purchases to restore");
	}
	
	private void showConfirmPurchaseDialog(StoreProduct product)
	{
		// Declared before the callbacks so both capture this variable and see the popup assigned
		// below; they only run after the popup is pushed, when it is no longer null.
		ConfirmationPopup confirmDialog = null;
	
		Action onYes = delegate()
		{
			FSceneManager.Instance.PopScene(confirmDialog);
			
			// confirm purchase
			mProductManager.HandleProductPurchased(product.ProductIdentifier);
		};
		
		Action onNo = delegate()
		{
			FSceneManager.Instance.PopScene(confirmDialog);
		};
		
		// The message uses the product's title and price strings, e.g. "Purchase *5 hints" then
		// "for only $0.99?" on a second line.
		confirmDialog = new ConfirmationPopup(200, 160, 
		                             "Test Store", 
		                             string.Format("Purchase {0}\nfor only {1}?", product.Title, product.Price), 
		                             onYes, 
		                             onNo);
		                             
		FSceneManager.Instance.PushScene(confirmDialog, true);
	}
	
	/// <summary>
	/// Prices are display strings, not numbers.
	/// </summary>
	private List<StoreProduct> getTestData()
	{
		List<StoreProduct> data = new List<StoreProduct>();
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.ManyHints",
			Title = "*20 hints",
			Description = string.Empty,
			Price = "$1.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.SomeHints",
			Title = "*5 hints",
			Description = string.Empty,
			Price = "$0.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.UnlockAllPacks",
			Title = "*Unlock all Packs",
			Description = "*Includes: Pro Pack, 3 Colors  Pack, Grid Pack 2, Constelations Pack and X-mass Pack",
			Price = "$1.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.ProPack",
			Title = "*Pro Pack",
			Description = "*For players who need a challenge.",
			Price = "$0.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.CrazyGrids",
			Title = "*Grid Pack 2",
			Description = "*For the lovers fof Grid Pack 1!",
			Price = "$0.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.ColorsFrenzy",
			Title = "*3 Colors Pack (2)",
			Description = "*For the fans of 3 Color Pack!",
			Price = "$0.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.Constelations",
			Title = "*Constelations Pack",
			Description = "*For the superstition ones!",
			Price = "$0.99"
		});
		
		data.Add(new StoreProduct
		{
			ProductIdentifier = "Pelmebex.WaterColors.Xmas",
			Title = "*Xmas Pack",
			Description = "*For that merry time of the year!",
			Price = "$0.99"
		});
		
		return data;
	}
}
