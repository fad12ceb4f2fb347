/*
 * Shows the available packs and handles a pack choice. An unlocked pack opens its level list,
 * while a locked pack starts a store purchase chosen by pack Id. Initialize subscribes to the
 * store's purchase events and Unload removes them. On either event the page is replaced by a fresh
 * PackListViewModel that keeps SelectedPack, and its constructor reloads Packs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	public class PackListViewModel: BaseViewModel
	{
		public PackListViewModel () : base()
		{
			PackSelected = new RelayCommand<LevelPack> (p => {
					selectPack(p);
			});
			
			Back = new RelayCommand<object> (p => {
			    FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
			});
			
			// Passes the current SelectedPack to the store view.
			GetMoreLevels = new RelayCommand<object>(b=>{
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StoreView, new StoreViewModel(){ParentSelectedPack=SelectedPack});
			});

			// The popup is shown only for existing installs that are allowed the notification, and
			// it is registered as shown at construction time.
			ShowNewPackPopup = !UpdateNotifier.IsNewInstall && UpdateNotifier.CanShowFeatureNotification(UpdateFeatureType.XmasPackAdded);
			if(ShowNewPackPopup){
				UpdateNotifier.RegisterFeatureNotificationShown(UpdateFeatureType.XmasPackAdded);
			}
			
			Packs = getAvailablePacks();

			// Forwards both callbacks straight to PlayerMeta, with no pack filtering or caching.
			GetFacebookFriends = new RelayCommand<GetFacebookFriendsRelayCommandParams>((GetFacebookFriendsRelayCommandParams p) =>
			{
				// get friends
				PlayerMeta.Instance.GetFacebookFriends(p.successAction,p.failedAction);
			});
		}

		List<LevelPack> mPacks;
		public List<LevelPack> Packs {
			get { return mPacks; }
			set {
				if (mPacks != value) {
					mPacks = value;
					NotifyPropertyChanged ("Packs");
				}
			}
		}

		public LevelPack SelectedPack {get;set;}
		
		public bool ShowNewPackPopup {get;set;}

		public ICommand PackSelected { get; set; }
		public ICommand GetMoreLevels {get;set;}
		public ICommand Back { get; set; }
		public ICommand GetFacebookFriends { get; set; }

		public override void Initialize ()
		{
			base.Initialize ();
			attach ();
		}
		
		public override void Unload ()
		{
			base.Unload ();
			detach ();
		}
		
		List<LevelPack> getAvailablePacks (){
			return ColorGraphGenerator.GetAvailablePacks().ToList ();
		}

		/// <summary>
		/// SelectedPack is set before the lock check, so the purchase handlers rebuild the list
		/// with the same pack selected. Only locked packs with Id 4 to 8 start a purchase; any
		/// other locked pack returns without doing anything.
		/// </summary>
		void selectPack (LevelPack p)
		{
			SelectedPack = p;
			
			if(SelectedPack.IsLocked){
				
				switch(SelectedPack.Id){
				case 4: StoreManager.Instance.PurchaseProduct("Pelmebex.WaterColors.ColorsFrenzy"); break;
				case 5: StoreManager.Instance.PurchaseProduct("Pelmebex.WaterColors.CrazyGrids"); break;
				case 6: StoreManager.Instance.PurchaseProduct("Pelmebex.WaterColors.ProPack"); break;
				case 7: StoreManager.Instance.PurchaseProduct("Pelmebex.WaterColors.Constelations");break;
				case 8: StoreManager.Instance.PurchaseProduct("Pelmebex.WaterColors.Xmas");break;
				}
				return;
			}
			
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackLevelsView, new PackLevelsViewModel (p), false);
		}

		/// <summary>
		/// Subscriptions have no guard, so each Initialize must be matched by one Unload.
		/// </summary>
		void attach() {
			mAttached = true;
			StoreManager.Instance.Products.OnProductPurchased += Products_OnProductPurchased;
			StoreManager.Instance.Products.OnProductPurchaseFailed += HandleProductsOnProductPurchaseFailed;
		}

		/// <summary>
		/// The flag makes Unload do nothing when attach never ran, and it stops a second detach
		/// from unsubscribing again.
		/// </summary>
		void detach() {
			if(mAttached) {
				StoreManager.Instance.Products.OnProductPurchased -= Products_OnProductPurchased;
				StoreManager.Instance.Products.OnProductPurchaseFailed -= HandleProductsOnProductPurchaseFailed;
				mAttached = false;
			}
		}

		/// <summary>
		/// Both handlers replace the page, differing only in the flag passed to GoToPage: true here
		/// and false on success.
		/// </summary>
		void HandleProductsOnProductPurchaseFailed (object sender, EventArgs e)
		{
			AndroidLogger.Log ("PURCHASE FAILED");
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel(){SelectedPack = SelectedPack},true);
		}

		void Products_OnProductPurchased (object sender, EventArgs e)
		{
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel(){SelectedPack = SelectedPack},false);
		}

		bool mAttached;
	}
}
