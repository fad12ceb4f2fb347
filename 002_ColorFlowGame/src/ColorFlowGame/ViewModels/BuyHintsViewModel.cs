using System;
using System.Collections.Generic;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using UnityEngine;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// The hint products of the store, for the buy-hints card in the tips popup. Buying goes
	/// through the action given to BuyHintsView, so only loading and free hints are here.
	/// </summary>
	public class BuyHintsViewModel : BaseViewModel
	{
		private bool mAttached;
		private List<StoreProduct> mHints;

		public BuyHintsViewModel ()
			: base()
		{
			this.RetryLoadProducts = new RelayCommand<object>((p) => StoreManager.Instance.LoadProducts());
			this.GetFreeHints = new RelayCommand<object>((p) => CampaignManager.Instance.Share4HintsG.GetFreeHints());
			// The share label is shown only while free hints cannot yet be claimed.
			this.FreeHintsText = !CampaignManager.Instance.Share4HintsG.CanGetFreeHints() ? "3 hints - Fb Share" : "3 hints";
		}

		/// <summary>
		/// The free-hints notice shows while the feature notification is still allowed and the
		/// player holds fewer than 3 hints.
		/// </summary>
		public static bool ShowFreeHintsNotification
		{
			get { return UpdateNotifier.CanShowFeatureNotification(UpdateFeatureType.FreeHintsAdded) && StoreManager.Instance.Products.Hints < 3; }
		}

		/// <summary>
		/// Null until the products have loaded.
		/// </summary>
		public List<StoreProduct> Hints
		{
			get { return this.mHints; }
			set
			{
				this.mHints = value;
				NotifyPropertyChanged("Hints");
			}
		}

		public string FreeHintsText { get; set; }

		public ICommand RetryLoadProducts { get; set; }

		public ICommand GetFreeHints { get; set; }

		/// <summary>
		/// Subscribes first, then reuses a finished load or starts one.
		/// </summary>
		public override void Initialize ()
		{
			base.Initialize();

			this.attach();

			if (StoreManager.Instance.Products.ProductsLoadSuccessful)
			{
				this.handleProductsLoaded();
			}
			else if (!StoreManager.Instance.Products.ProductsLoadFailed)
			{
				StoreManager.Instance.LoadProducts();
			}
		}

		public override void Unload ()
		{
			base.Unload();

			this.detach();
		}

		private void Products_Changed (object sender, EventArgs e)
		{
			this.handleProductsLoaded();
		}

		private void handleProductsLoaded ()
		{
			Debug.Log("BuyHints -> products loaded");
			this.Hints = StoreManager.Instance.Products.GetConsumableHintProducts();
		}

		private void attach ()
		{
			this.mAttached = true;

			StoreManager.Instance.Products.OnProductsLoaded += Products_Changed;
			StoreManager.Instance.Products.OnProductPurchased += Products_Changed;
			StoreManager.Instance.Products.OnHintsRewarded += Products_Changed;
		}

		private void detach ()
		{
			if (this.mAttached)
			{
				StoreManager.Instance.Products.OnProductsLoaded -= Products_Changed;
				StoreManager.Instance.Products.OnProductPurchased -= Products_Changed;
				StoreManager.Instance.Products.OnHintsRewarded -= Products_Changed;

				this.mAttached = false;
			}
		}
	}
}
