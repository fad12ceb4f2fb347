using System;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame;
using ColorFlowGame.Model.Generator;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UnityEngine;

/// <summary>
/// The player's hint balance and bought products, kept in SecureStorage, and the product list the
/// platform store loaded. Only the store's report of a purchase (HandleProductPurchased) adds
/// bought hints or unlocks a paid pack. Values are read from storage on each use, because the
/// StoreManager builds this before SecureStorage is initialized.
/// </summary>
public class ProductManager
{
	public const string cManyHintsId = "Pelmebex.WaterColors.ManyHints";
	public const string cSomeHintsId = "Pelmebex.WaterColors.SomeHints";
	public const string cUnlockAllPacksId = "Pelmebex.WaterColors.UnlockAllPacks";

	private const string cHintsKey = "ProductsHints";
	private const string cPurchasedKey = "ProductsPurchased";
	private const string cUserPurchasedKey = "ProductsUserPurchased";
	private const char cIdSeparator = ',';

	/// <summary>
	/// Hints granted by each consumable product.
	/// </summary>
	private static readonly Dictionary<string, int> sHintProducts = new Dictionary<string, int>
	{
		{ cManyHintsId, 20 },
		{ cSomeHintsId, 5 }
	};

	private List<StoreProduct> mProducts = new List<StoreProduct>();

	public event EventHandler OnProductPurchased;
	public event EventHandler OnProductsLoaded;
	public event EventHandler OnProductsLoadFailed;
	public event EventHandler OnHintsRewarded;
	public event EventHandler OnProductPurchaseFailed;

	public bool ProductsLoadSuccessful { get; private set; }

	public bool ProductsLoadFailed { get; private set; }

	public int Hints
	{
		get { return SecureStorage.GetInt(cHintsKey, 0); }
	}

	/// <summary>
	/// True once the store reported any purchase on this device.
	/// </summary>
	public bool UserPerformedPurchase()
	{
		return SecureStorage.GetBool(cUserPurchasedKey, false);
	}

	// ---------------------------------------------

	public void HandleProductsLoaded(List<StoreProduct> products)
	{
		mProducts = products.ToList();
		ProductsLoadSuccessful = true;
		ProductsLoadFailed = false;
		raise(OnProductsLoaded);
	}

	public void HandleProductsLoadFailed()
	{
		ProductsLoadFailed = true;
		raise(OnProductsLoadFailed);
	}

	/// <summary>
	/// A consumable adds its hints; any other product is kept as bought, and a pack purchase is
	/// sent to the cloud as PackPurchased for each pack it unlocks.
	/// </summary>
	public void HandleProductPurchased(string productId)
	{
		Debug.Log("ProductManager -> Purchased: " + productId);
		SecureStorage.SetBool(cUserPurchasedKey, true);

		if (sHintProducts.ContainsKey(productId))
		{
			addHints(sHintProducts[productId], true);
		}
		else
		{
			var purchased = loadPurchased();
			if (!purchased.Contains(productId))
			{
				purchased.Add(productId);
				SecureStorage.SetString(cPurchasedKey, string.Join(cIdSeparator.ToString(), purchased.ToArray()));
			}
			SecureStorage.Save();

			var packIds = productId == cUnlockAllPacksId ? ColorGraphGenerator.paidPacks.Keys.ToList() : new List<string> { productId };
			var timestamp = DateTime.UtcNow;
			var i = 0;
			foreach (var id in packIds.Where(id => ColorGraphGenerator.paidPacks.ContainsKey(id)))
			{
				// Events count as equal when type and time match, so each pack gets its own tick.
				FlowGameMain.Instance.AddEvent(new PackPurchased(timestamp.AddTicks(i++), ColorGraphGenerator.paidPacks[id].Id));
			}
		}

		raise(OnProductPurchased);
	}

	public void HandleProductPurchaseFailed(string productId)
	{
		Debug.Log("ProductManager -> Purchase failed: " + productId);
		raise(OnProductPurchaseFailed);
	}

	// ---------------------------------------------

	/// <summary>
	/// Adds hints that were not bought (rewards, shares, cloud replays) and raises
	/// OnHintsRewarded.
	/// </summary>
	public void IncrementHints(int amount)
	{
		IncrementHints(amount, true);
	}

	/// <param name="addCloudEvent">False when the hints come from a cloud event being replayed.</param>
	public void IncrementHints(int amount, bool addCloudEvent)
	{
		addHints(amount, addCloudEvent);
		raise(OnHintsRewarded);
	}

	/// <summary>
	/// Spends one hint, never going below zero. The caller sends the HintUsed event.
	/// </summary>
	public void UseHint()
	{
		SecureStorage.SetInt(cHintsKey, Math.Max(0, Hints - 1));
		SecureStorage.Save();
	}

	/// <summary>
	/// Forgets the hint balance and the bought products, so the account's cloud events rebuild
	/// them.
	/// </summary>
	public void ClearPurchaseCache()
	{
		SecureStorage.DeleteKey(cHintsKey);
		SecureStorage.DeleteKey(cPurchasedKey);
		SecureStorage.Save();
	}

	/// <summary>
	/// Product ids of the bought packs, the keys of ColorGraphGenerator.paidPacks; UnlockAllPacks
	/// stands for all of them.
	/// </summary>
	public List<string> GetPurchasedPackIds()
	{
		var purchased = loadPurchased();
		if (purchased.Contains(cUnlockAllPacksId))
		{
			return ColorGraphGenerator.paidPacks.Keys.ToList();
		}

		return purchased.Where(id => ColorGraphGenerator.paidPacks.ContainsKey(id)).ToList();
	}

	/// <summary>
	/// Loaded pack products not bought yet; UnlockAllPacks is listed while any pack is still
	/// locked.
	/// </summary>
	public List<StoreProduct> GetNotPurchasedPacks()
	{
		var bought = GetPurchasedPackIds();
		return mProducts.Where(p => isPack(p.ProductIdentifier) && !bought.Contains(p.ProductIdentifier) &&
			(p.ProductIdentifier != cUnlockAllPacksId || bought.Count < ColorGraphGenerator.paidPacks.Count)).ToList();
	}

	/// <summary>
	/// Loaded products that are neither hints nor packs and are not bought yet.
	/// </summary>
	public List<StoreProduct> GetNotPurchasedThemes()
	{
		var purchased = loadPurchased();
		return mProducts.Where(p => !sHintProducts.ContainsKey(p.ProductIdentifier) && !isPack(p.ProductIdentifier) &&
			!purchased.Contains(p.ProductIdentifier)).ToList();
	}

	/// <summary>
	/// Loaded hint products, fewest hints first.
	/// </summary>
	public List<StoreProduct> GetConsumableHintProducts()
	{
		return mProducts.Where(p => sHintProducts.ContainsKey(p.ProductIdentifier))
			.OrderBy(p => sHintProducts[p.ProductIdentifier]).ToList();
	}

	// ---------------------------------------------

	private void addHints(int amount, bool addCloudEvent)
	{
		SecureStorage.SetInt(cHintsKey, Hints + amount);
		SecureStorage.Save();

		if (addCloudEvent)
		{
			FlowGameMain.Instance.AddEvent(new HintsAwarded(DateTime.UtcNow, amount));
		}
	}

	private static bool isPack(string productId)
	{
		return productId == cUnlockAllPacksId || ColorGraphGenerator.paidPacks.ContainsKey(productId);
	}

	private static List<string> loadPurchased()
	{
		return SecureStorage.GetString(cPurchasedKey, string.Empty)
			.Split(new[] { cIdSeparator }, StringSplitOptions.RemoveEmptyEntries).ToList();
	}

	private void raise(EventHandler handler)
	{
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
}
