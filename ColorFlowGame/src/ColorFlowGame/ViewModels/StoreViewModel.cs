/*
 * Backs the store page by keeping three product lists (packs, themes and hint packs) in step with
 * the shared StoreManager product catalog, and by turning user commands into purchases, navigation
 * and free-hint requests. Initialize subscribes to the catalog's events and then either fills the
 * lists at once or starts a load. Each later load, purchase or hint reward refills all three
 * lists, and each assignment raises PropertyChanged so the view rebinds. Unload must follow
 * Initialize to remove the four handlers, because the catalog is a shared singleton that would
 * otherwise keep calling this instance.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using UnityEngine;
using ColorFlowGame.Views.Command;
using System;

namespace ColorFlowGame.ViewModels
{
    public class StoreViewModel:BaseViewModel
    {
        /// <summary>
        /// True between attach and detach, so detach skips removing handlers that were never added.
        /// </summary>
        private bool mAttached;
        private List<StoreProduct> mPacks;
        private List<StoreProduct> mThemes;
        private List<StoreProduct> mHints;

        public StoreViewModel()
            : base()
        {
            // Only Themes starts as an empty list; Packs and Hints stay null until products have
            // loaded.
            this.Themes = new List<StoreProduct>();
            this.ProductSelected = new RelayCommand<StoreProduct>((p) => selectProduct(p));
            this.RetryLoadProducts = new RelayCommand<object>((p) => tryLoadProducts());
            // Returns to the pack list and passes ParentSelectedPack back as its selection. Back
            // has a public setter, so a creator can replace this default;
            // UpdateNotificationViewModel does this with an object initializer, which runs after
            // this constructor.
            this.Back = new RelayCommand<object>((p) => { FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel() { SelectedPack = this.ParentSelectedPack }, false); });
            this.GetFreeHints = new RelayCommand<object>((p) => CampaignManager.Instance.Share4HintsG.GetFreeHints());
            // The label drops the share suffix once CanGetFreeHints reports true, and the text is
            // computed once in the constructor.
            this.FreeHintsText = !CampaignManager.Instance.Share4HintsG.CanGetFreeHints() ? "3 hints - Fb Share" : "3 hints";
            // True only if the free-hints feature notice may still be shown and the player owns
            // fewer than 3 hints; for example, 2 hints gives true and 3 gives false.
            this.ShowFreeHintsNotification = UpdateNotifier.CanShowFeatureNotification(UpdateFeatureType.FreeHintsAdded) && StoreManager.Instance.Products.Hints < 3;
        }

        public bool UserPerformedPurchase
        {
            get
            {
                return StoreManager.Instance.Products.UserPerformedPurchase();
            }
        }

        public LevelPack ParentSelectedPack { get; set; }

        public List<StoreProduct> Packs
        {
            get { return this.mPacks; }
            set
            {
                this.mPacks = value;
                NotifyPropertyChanged("Packs");
            }
        }

        public List<StoreProduct> Themes
        {
            get { return this.mThemes; }
            set
            {
                this.mThemes = value;
                NotifyPropertyChanged("Themes");
            }
        }

        public List<StoreProduct> Hints
        {
            get { return this.mHints; }
            set
            {
                this.mHints = value;
                NotifyPropertyChanged("Hints");
            }
        }

        public bool ShowFreeHintsNotification { get; set; }

        public string FreeHintsText { get; set; }

        public ICommand ProductSelected { get; set; }

        public ICommand RetryLoadProducts { get; set; }

        public ICommand GetFreeHints { get; set; }

        public ICommand Back { get; set; }

        public override void Initialize()
        {
            base.Initialize();

            this.attach();

            // Handlers are attached before the state is checked, so a load that finishes later
            // still reaches handleProductsLoaded. If products are already loaded the lists fill
            // now, if loading already failed the failure path runs, and otherwise a load starts
            // and its result arrives through the events.
            if (StoreManager.Instance.Products.ProductsLoadSuccessful)
            {
                this.handleProductsLoaded();
            }
            else if (StoreManager.Instance.Products.ProductsLoadFailed)
            {
                this.handleProductsLoadFailed();
            }
            else tryLoadProducts();
        }

        public override void Unload()
        {
            base.Unload();

            this.detach();
        }

        private void tryLoadProducts()
        {
            Debug.Log("Loading products");
            // When the catalog is already loaded the lists are refilled at once, and LoadProducts
            // is still requested afterwards.
            if (StoreManager.Instance.Products.ProductsLoadSuccessful)
            {
                this.handleProductsLoaded();
            }

            StoreManager.Instance.LoadProducts();
        }

        private void selectProduct(StoreProduct p)
        {
            // Logs the analytics click with the product identifier before asking StoreManager to
            // buy it; p must be non-null because its identifier is read.
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("product", p.ProductIdentifier);
            FlurryWrapper.LogEvent("Store.BuyProductClick", eventParams);

            StoreManager.Instance.PurchaseProduct(p.ProductIdentifier);
        }

        private void Products_OnProductsLoaded(object sender, EventArgs e)
        {
            this.handleProductsLoaded();
        }

        private void Products_OnProductsLoadFailed(object sender, EventArgs e)
        {
            this.handleProductsLoadFailed();
        }

        /// <summary>
        /// A purchase refills the lists from the not-purchased queries, so a bought pack or theme
        /// is no longer listed once those queries exclude it.
        /// </summary>
        private void Products_OnProductPurchased(object sender, EventArgs e)
        {
            this.handleProductsLoaded();
        }

        private void handleProductsLoadFailed()
        {
        }

        /// <summary>
        /// Reassigns all three lists through their setters, and each setter raises its own
        /// PropertyChanged.
        /// </summary>
        private void handleProductsLoaded()
        {
            Debug.Log("Handle loading products");
            
            this.Packs = StoreManager.Instance.Products.GetNotPurchasedPacks();
            this.Themes = StoreManager.Instance.Products.GetNotPurchasedThemes();
            this.Hints = StoreManager.Instance.Products.GetConsumableHintProducts();
        }

        private void attach()
        {
            this.mAttached = true;

            // Each handler is wrapped in a new delegate; detach can still remove it because
            // delegates compare equal when their target and method match.
            StoreManager.Instance.Products.OnProductPurchased += new EventHandler(Products_OnProductPurchased);
            StoreManager.Instance.Products.OnProductsLoaded += new EventHandler(Products_OnProductsLoaded);
            StoreManager.Instance.Products.OnProductsLoadFailed += new EventHandler(Products_OnProductsLoadFailed);
            StoreManager.Instance.Products.OnHintsRewarded += new EventHandler(Products_OnHintsRewarded);
        }

        private void detach()
        {
            if (this.mAttached)
            {
                StoreManager.Instance.Products.OnProductPurchased -= new EventHandler(Products_OnProductPurchased);
                StoreManager.Instance.Products.OnProductsLoaded -= new EventHandler(Products_OnProductsLoaded);
                StoreManager.Instance.Products.OnProductsLoadFailed -= new EventHandler(Products_OnProductsLoadFailed);
                StoreManager.Instance.Products.OnHintsRewarded -= new EventHandler(Products_OnHintsRewarded);

                this.mAttached = false;
            }
        }


        /// <summary>
        /// A hint reward goes through the same refill as a purchase, which keeps the hint product
        /// list current.
        /// </summary>
        private void Products_OnHintsRewarded(object sender, EventArgs e)
        {
            this.handleProductsLoaded();
        }

    }
}
