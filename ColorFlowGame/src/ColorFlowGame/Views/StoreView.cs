/*
 * Store screen that shows a spinning loading gear until the view model supplies both the pack list
 * and the hint list, then draws the remaining-hints summary, an optional free-hints button and one
 * buy button per hint product. Start and Bind both call showLoadingIndicator and then
 * showStoreContents. A change to Packs or Hints calls showStoreContents again, and each render
 * detaches its old container and builds a new one. If the gear's five-second spin finishes, a
 * retry prompt replaces it, and retry restarts the gear and asks the view model to reload
 * products.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using UnityEngine;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Views.Command;
using ColorFlowGame.ViewModels;
using System.ComponentModel;

namespace ColorFlowGame.Views
{
	public class StoreView : BaseView
	{
		private FContainer mButtonsContainer;
		/// <summary>
		/// Pack and hint sections each get a fresh container per render; any previous one is
		/// detached first so rows never stack.
		/// </summary>
		private FContainer mPackProductsContainer;
		private FContainer mTipsContainer;
		/// <summary>
		/// Holds the current gear or retry prompt. It is null when neither is shown, and each call
		/// that shows one replaces it.
		/// </summary>
		private FContainer mLoadingContainer;
		
		public StoreView ()
		{
		}
		
		public StoreViewModel StoreViewModel
		{
			get { return ViewModel as StoreViewModel; }
		}
		
		/// <summary>
		/// Y coordinate where the hints section starts. showStoreContents resets it near the top
		/// edge, and showPacks sets it below the pack rows.
		/// </summary>
		private float mPy;
		/// <summary>
		/// Only when opened from the pack list, the game screen or the update notice does the store
		/// slide up on arrival and down on exit.
		/// </summary>
		protected override void OnCallingFromView ()
		{
			if (mCallingFromView is PackListView || mCallingFromView is InGameView || mCallingFromView is UpdateNotificationView)
			{
				this.TransitionOn = new FTransitionSlideIn (this, 0.3f, FTransitionDirection.Up);
				this.TransitionOff = new FTransitionSlideOut (this, 0.3f, FTransitionDirection.Down);
			}
		}
		
		public override void Start ()
		{
			base.Start ();
		
			AddBackground ();
			
			mButtonsContainer = new FContainer ();
			
			AddDoneButton ();
			// The done button only forwards to the view model's Back command, the same path the
			// Escape key takes in HandleUpdate.
			mDoneButton.SignalRelease += delegate (FButton b) { StoreViewModel.Back.RelayExecute (null); };
			
			AddPageTitle (FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Store.Title"));
			// If both lists are already loaded, showStoreContents removes the gear at once, so the
			// indicator stays only while data is missing.
			showLoadingIndicator ();
			showStoreContents ();
		
			AddChild (mButtonsContainer);

			// Detaching and re-adding the done button, title and line moves them after the
			// containers added above, so they draw over store content.
			mDoneButton.RemoveFromContainer ();
			AddChild (mDoneButton);
			
			mTitleLabel.RemoveFromContainer ();
			AddChild (mTitleLabel);
			
			mHline.RemoveFromContainer ();
			AddChild (mHline);
			
		}
		
		protected override void Bind ()
		{
			base.Bind ();
				
			if (StoreViewModel != null)
			{
				// Before Start nothing is drawn here, because Start renders on its own. After
				// Start a new view model resets the screen to the gear and redraws.
				if (Started)
				{
					showLoadingIndicator ();
					showStoreContents ();
				}
			}
			
		}
		
		protected override void ViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.ViewModelPropertyChanged (sender, e);
			Debug.Log (string.Format ("Propery changed: " + e.PropertyName));
			
			// Only the two lists that gate the store contents trigger a redraw.
			if (e.PropertyName == "Packs" || e.PropertyName == "Hints")
			{
				showStoreContents ();
			}
		}
		
		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			// The timed event opened here is closed in HandleRemovedFromStage, so it measures how
			// long the store stays on stage.
			FlurryWrapper.StartTimedEvent ("Store");
		}
		
		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			FlurryWrapper.EndTimedEvent ("Store", null);
		}
		
		public override void HandleUpdate ()
		{
			base.HandleUpdate ();
			// Escape fires Back only while IsActive is true.
			if (IsActive && Input.GetKeyDown (KeyCode.Escape))
			{		
				StoreViewModel.Back.RelayExecute (null);
			}
		}
		
		
		private void showLoadingIndicator ()
		{
			// Clears any gear or retry prompt first, so repeated calls never stack indicators.
			removeLoadingIndicator ();
			mLoadingContainer = new FContainer ();
			AddChild (mLoadingContainer);
			
			FSprite loadingIndicator = new FSprite ("gear");

			loadingIndicator.scale = 0.7f;
			loadingIndicator.color = Theme.Instance.Blue;
			// Colour goes from blue to green over 2.5 s, then a chained tween turns it yellow over
			// another 2.5 s, matching the 5 s spin below.
			GoTweenConfig t = new GoTweenConfig ()
				.colorProp ("color", Theme.Instance.Green, false)
				.onComplete (delegate (AbstractGoTween tween){
					
					Go.to (loadingIndicator, 2.5f, new GoTweenConfig ()
						.colorProp ("color", Theme.Instance.Yellow, false));
				});
			
			Go.to (loadingIndicator, 2.5f, t);
				
			// The spin acts as a timeout: after 5 s it calls showRetry even if loading finished.
			// If the lists arrived meanwhile, showRetry ends in showStoreContents, which removes
			// the prompt again.
			GoTweenConfig t2 = new GoTweenConfig ()
				.floatProp ("rotation", 360, false)
				.colorProp ("color", Theme.Instance.Green, false)
				.onComplete (delegate (AbstractGoTween tween){
					showRetry (); 
				});	
			
				
			Go.to (loadingIndicator, 5f, t2);

				
						
			Label loadingLabel = new Label (Theme.Instance.RootkitFont,
								FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.Loading"));

			
			// Gear left of centre and label right, so the pair reads as one roughly centred line.
			loadingIndicator.x = -40f;
			
			loadingLabel.x = 30f;
			mLoadingContainer.AddChild (loadingIndicator);
			mLoadingContainer.AddChild (loadingLabel);
		}
		
		private void showRetry ()
		{
			removeLoadingIndicator ();
			
			mLoadingContainer = new FContainer ();
			AddChild (mLoadingContainer);
			
			Label label = new Label (Theme.Instance.RootkitFont,
						FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.NoConnect"));
			
			label.y = 30f;
			mLoadingContainer.AddChild (label);
			
			LabelButton retryButton = new LabelButton (
						FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.Retry"));
			retryButton.y = -30f;
			// Retry removes its own label and button, and showLoadingIndicator replaces the
			// container and restarts the 5 s timeout before the reload command runs.
			retryButton.SignalRelease += delegate (FButton b) 
					{ label.RemoveFromContainer ();
						retryButton.RemoveFromContainer ();
						
						showLoadingIndicator ();
						
						StoreViewModel.RetryLoadProducts.RelayExecute (null);
						};
			mLoadingContainer.AddChild (retryButton);
			showStoreContents ();
		}
		
		private void removeLoadingIndicator ()
		{
			// Does nothing when no indicator exists. Otherwise it detaches the indicator and
			// clears the field so later checks see none.
			if (mLoadingContainer != null)
			{
				mLoadingContainer.RemoveFromContainer ();
				mLoadingContainer = null;
			}
		}
		
		private void showStoreContents ()
		{
			Debug.Log ("p=>" + StoreViewModel.Packs);
			Debug.Log ("t=>" + StoreViewModel.Themes);
			
			// Until both lists are non-null, the gear or retry prompt stays and nothing else is
			// drawn. Once they are, the hints section starts 75 units below the top edge.
			if(StoreViewModel.Packs != null && StoreViewModel.Hints!= null)
			{
				removeLoadingIndicator ();
				
				mPy = Futile.screen.halfHeight - 75f;				
				showBuyTips ();
			
			}
		}
		
		private void showThemes ()
		{
		}
		
		private void showPacks ()
		{
			if (mPackProductsContainer != null)
			{
				mPackProductsContainer.RemoveFromContainer ();
			}
			mPackProductsContainer = new FContainer ();
			
			AddChild (mPackProductsContainer);
			
			// Every pack identifier must be a key in both tables. An unknown one makes the indexer
			// throw KeyNotFoundException and leaves the layout half built.
			Dictionary<string, string> saleImgNames = new Dictionary<string, string> {
			                       			{"Pelmebex.WaterColors.UnlockAllPacks", "all-packs"},
			                       			{"Pelmebex.WaterColors.ProPack", "pro-pack"},
			                       			{"Pelmebex.WaterColors.CrazyGrids", "orange"},
											{"Pelmebex.WaterColors.ColorsFrenzy", "3colors"},
											{"Pelmebex.WaterColors.Constelations", "constellations"},
											{"Pelmebex.WaterColors.Xmas", "xmas"}
			};

			Dictionary<string, Color> saleBGColors = new Dictionary<string, Color> {
								{"Pelmebex.WaterColors.UnlockAllPacks", Theme.Instance.StoreButtonColor},
			                       			{"Pelmebex.WaterColors.ProPack", Theme.Instance.Green},
			                       			{"Pelmebex.WaterColors.CrazyGrids", Theme.Instance.Orange},
											{"Pelmebex.WaterColors.ColorsFrenzy", Theme.Instance.Purple},
			                       			{"Pelmebex.WaterColors.Constelations", Theme.Instance.Blue},
											{"Pelmebex.WaterColors.Xmas", Theme.Instance.Red}
			};			
			
			float h = -60f;
			
			float dy = Futile.screen.halfHeight - 105f;
			
			foreach (StoreProduct product in StoreViewModel.Packs)
			{
				Debug.Log(product.ProductIdentifier);
				FSprite packSprite = new FSprite (saleImgNames[product.ProductIdentifier]);
				// Scales each pack image to 50 units tall whatever its texture size; for example,
				// a 100-unit texture gets scale 0.5.
				packSprite.scale = 50f / packSprite.textureRect.height;
				packSprite.x = -Futile.screen.halfWidth + 35f;
				packSprite.y = dy;
				mPackProductsContainer.AddChild (packSprite);
				
				BuyButton buyButton = new BuyButton (
					product.Title,
					product.Price,
					200f,
					30f,
					saleBGColors[product.ProductIdentifier],
					product.ProductIdentifier == "Pelmebex.WaterColors.UnlockAllPacks");
				
				buyButton.x = 28f;
				buyButton.y = dy + 8f;
				// Copying per iteration gives each handler its own product, since older C#
				// compilers share one foreach variable across all iterations.
				StoreProduct p = product;
				buyButton.SignalRelease += delegate (FButton b) {
						StoreViewModel.ProductSelected.RelayExecute (p);
					};
						
				mPackProductsContainer.AddChild (buyButton);
				
				Label descriptionLabel = new Label (Theme.Instance.RootkitFont, product.Description, new FTextParams(){LineWidth = 200f});
				descriptionLabel.scale = 0.9f;
				descriptionLabel.alignment = FLabelAlignment.Left;
				
				descriptionLabel.x = -68f;
				// Puts the description's centre 10 units below the row plus half its height, so
				// its top edge sits 10 units under the row.
				descriptionLabel.y = dy - 10f - descriptionLabel.textRect.height / 2;
				
				if (product.ProductIdentifier == "Pelmebex.WaterColors.UnlockAllPacks"
				    || product.ProductIdentifier == "Pelmebex.WaterColors.ProPack")
				{
					descriptionLabel.y -= 10f;			
				}
				
				mPackProductsContainer.AddChild (descriptionLabel);
				
				// Worked step: a 30-unit-tall description gives dy += -60 + 5 - 15, so the next
				// row is 70 units lower. The extra 10 for the two bundles is not added here.
				dy += h + 5f - descriptionLabel.textRect.height / 2;
			}

			// With no packs, a message takes the first row's position.
			if (StoreViewModel.Packs.Count == 0)
			{
				Label emptyMessageLabel = new Label (Theme.Instance.RootkitFont, 
						FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.NoPacks"));
				emptyMessageLabel.scale = 1.1f;
				
				emptyMessageLabel.y = dy;
				mPackProductsContainer.AddChild (emptyMessageLabel);
			}
			
			// Hints start at whichever is lower: just below the packs, or 140 above the bottom
			// edge. For example, halfHeight 240 and dy 50 give mPy -100.
			mPy = Mathf.Min (dy, -Futile.screen.halfHeight + 140f);
		}		
		private void showBuyTips ()
		{
			if (mTipsContainer != null)
			{
				mTipsContainer.RemoveFromContainer ();
			}
			mTipsContainer = new FContainer ();
			
			AddChild (mTipsContainer);
		
			// The count is read from StoreManager, not from the view model.
			int remainingHints = StoreManager.Instance.Products.Hints;					
 			
			// The placeholders are 0 for the text colour, 1 for the highlight colour, 2 for the
			// count and 3 for the prefix. One hint reads "Only 1 hint remaining."; zero reads "0
			// hints remaining." without "Only".
			string hintsDescription = string.Format(
			                                "<style text-color='#{0:x}'>{3}</style><style text-color='#{1:x}'>{2}</style><style text-color='#{0:x}'> remaining.</style>", 
			                                RXUtils.GetHexFromColor (Theme.Instance.TextColor),
			                                RXUtils.GetHexFromColor (Theme.Instance.StoreButtonColor),
			                                string.Format ("{0} hint{1}", remainingHints, remainingHints == 1 ? string.Empty : "s"),
	                                            remainingHints != 0 ? "Only " : string.Empty)
				                                     ;
			
			FPseudoHtmlText hintsLabel = new FPseudoHtmlText (Theme.Instance.RootkitFont, hintsDescription, 
			                                                  new FTextParams{ kerningOffset = 0, lineHeightOffset=0}, 
				Futile.screen.width - 20f, PseudoHtmlTextAlign.center, 1f, this);
			hintsLabel.scale = 1f;
			hintsLabel.y = mPy;
			
			mTipsContainer.AddChild (hintsLabel);
			
			Label moreHintsLabel = new Label (Theme.Instance.RootkitFont, 
				FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Store.MoreHints"));
			moreHintsLabel.scale = 1f;
			
			moreHintsLabel.y = mPy - 15f;
			
			mTipsContainer.AddChild (moreHintsLabel);
			
			
			float h = -40f;
					
			// Rows step 40 units down, and the first button sits 29 below the more-hints label,
			// which is 44 below mPy.
			float py = moreHintsLabel.y - 29f	;
			
			BuyButton freeHintsButton = new BuyButton (
				StoreViewModel.FreeHintsText,
				" Free",
				200f,
				32f,
				false);			
			freeHintsButton.y = py;
			
			freeHintsButton.SignalRelease += delegate (FButton b) {
					StoreViewModel.GetFreeHints.RelayExecute (null);
				};	
			
			// The button and its handler are always built, but the button is added only when
			// GetFreeHints exists and can execute.
			if (StoreViewModel.GetFreeHints != null && StoreViewModel.GetFreeHints.CanExecute (null))
			{
				mTipsContainer.AddChild (freeHintsButton);
			
			
				// The tip label, the limited-offer label and the arrow fill the button's original
				// row, from 5 above to 30 below. The button then moves 60 units down beneath the
				// arrow, so py 121 becomes 61.
				if (StoreViewModel.ShowFreeHintsNotification)
				{
					Label freeHintsLabel = new Label (Theme.Instance.RootkitFont, 
						FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.TapGetFreeHints"));
					freeHintsLabel.color = Theme.Instance.SuggestionTextColor;
					
					freeHintsLabel.y = py + 5f;
					mTipsContainer.AddChild (freeHintsLabel);
					RXWatcher.Watch (freeHintsLabel);
					
																		
					Label newLabel = new Label (Theme.Instance.RootkitFont, 
						FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.LimitedOffer"));
					
					newLabel.scale = 0.8f; 
					newLabel.color = FlowColors.GetRGBColor (125, 59, 69);
					newLabel.y = py - 10f;
					mTipsContainer.AddChild (newLabel);
					RXWatcher.Watch (newLabel);
					
					
					FSprite arrowSprite = new FSprite ("down_arrow");
					arrowSprite.y = py - 30f;
					mTipsContainer.AddChild (arrowSprite);
					RXWatcher.Watch (arrowSprite);
					
					// Records the free-hints feature notice as shown, each time this branch
					// renders.
					UpdateNotifier.RegisterFeatureNotificationShown (UpdateFeatureType.FreeHintsAdded);
				
					py += h - 20f;				
					freeHintsButton.y = py;				
				}
			
				// The next row is 40 units below the free-hints button, for example 61 down to 21.
				py += h;			
			}

			foreach (StoreProduct product in StoreViewModel.Hints)
			{
				
				
				BuyButton buyButton = new BuyButton (
					product.Title,
					product.Price,
					200f,
					32f,				
					product.ProductIdentifier == "Pelmebex.WaterColors.ManyHints");			
				buyButton.y = py;
				
				StoreProduct p = product;
				buyButton.SignalRelease += delegate (FButton b) {
						StoreViewModel.ProductSelected.RelayExecute (p);
					};
						
				mTipsContainer.AddChild (buyButton);
				
				py += h;
	
			}
		}
	}
}
