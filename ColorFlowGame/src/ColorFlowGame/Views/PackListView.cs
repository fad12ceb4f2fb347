/*
 * Shows the level packs as a horizontally scrolling, magnet-snapping row of buttons, plus a back
 * button, a store button and an optional new-pack popup, and relays choices to the view model's
 * commands. initialize runs once from Start or Bind. displayPacks builds the row and reruns
 * whenever the view model raises a Packs change, replacing the previous scroll container and store
 * button. Reaching a magnet writes SelectedPack back to the view model, and ScrollToPack moves the
 * row to the selected pack on each rebuild. When a Facebook connection is accepted, friends'
 * current packs are fetched through a view model command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ColorFlowGame.ViewModels;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Services;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Views
{
	public class PackListView : BaseView
	{
		FContainer mButtonsContainer;
		
		bool mInitialized = false;
		
		float mContentWidth;
		float mDx;
		HScrollContainer mScrollContainer;
		
		public PackListView () : base()
		{
			
		}
		
		public PackListViewModel PackListViewModel
		{
			get {return ViewModel as PackListViewModel;}
		}
		
		public LabelButton GetMoreLevels { get; set; }
		public List<PackButton> PackButtons { get; set;	}
		
		protected override void OnCallingFromView ()
		{
			if(mCallingFromView is PackLevelsView)
			{
				TransitionOn = new FTransitionPackZoomIn(this, 0.7f);
			}
		}
		
		public override void Start ()
		{
			base.Start();
			
			if(!mInitialized)
			{
				intialize();
			}
		}
		
		protected override void Bind ()
		{
			base.Bind();
			// Unlike Start, Bind initializes only once a view model is present, since initialize
			// reads it.
			if(PackListViewModel != null && !mInitialized)
			{
				intialize();
			}
		}
		
		protected override void ViewModelPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.ViewModelPropertyChanged (sender, e);
			
			if(e.PropertyName == "Packs")
			{
				// Rebuilds the list whenever Packs changes; each rebuild replaces the scroll
				// container and store button.
				displayPacks();
			}

		}
		
		public override void HandleBeforeExit ()
		{
			base.HandleBeforeExit ();
			// Zero scale hides the title while the view exits.
			mTitleLabel.scale = 0;
		}
		
		public override void HandleUpdate()
		{
			if(IsActive && Input.GetKeyDown(KeyCode.Escape))
			{
				CommandExtentions.RelayExecute(PackListViewModel.Back, null);
			}
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			
			FlurryWrapper.StartTimedEvent("PackList");
		}

		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			
			FlurryWrapper.EndTimedEvent("PackList");
		}

		/// <summary>
		/// Assigns the view model before Start and calls Initialize after it; Back is set to pop
		/// this same store scene before it is pushed.
		/// </summary>
		private void goToStoreView()
		{
			StoreView storeView = new StoreView();
			storeView.SetCallingFromView(this);
			
			storeView.ViewModel = new StoreViewModel();
			storeView.Start();
			storeView.StoreViewModel.Initialize();
			storeView.StoreViewModel.Back = new RelayCommand<object>((object p) => 
			                                                         {
				FSceneManager.Instance.PopScene(storeView);
			});
			
			FSceneManager.Instance.PushScene(storeView, true);
		}
		
		List<FButton> getNewPackNotificationButtons (BasePopup popup)
		{
			LabelButton buttonHitArea = new LabelButton("", "btn", "btn-pressed");
			buttonHitArea.sprite.alpha = 0f;
			
			// Guards against repeat releases, so the popup is removed and the pack or store is
			// opened at most once.
			bool once1 = false;
			
			buttonHitArea.SignalRelease += (FButton b) => 
			{
				if(once1)
					return;
				
				FlurryWrapper.LogEvent("PackListView.TryNewPack");
				
				once1 = true;
				popup.RemoveFromContainer();
				// If no pack with Id 8 is in the list, the store opens instead.
				LevelPack pack = PackListViewModel.Packs.FirstOrDefault(p=> p.Id == 8);
				
				if(pack != null)
				{
					CommandExtentions.RelayExecute(PackListViewModel.PackSelected, pack);
				}
				else
				{
					goToStoreView();
				}
			};
			
			RXWatcher.Watch(buttonHitArea);
			
			return new List<FButton>()
			{
				buttonHitArea
			};
		}
		

		
		private void showNewPackPopup ()
		{
			NewPackNotification popup = new NewPackNotification(240, 370);
			
			popup.Buttons = getNewPackNotificationButtons(popup);
			
			AddChild(popup);
		}
		
		private void intialize ()
		{
			// prepare containers
			mButtonsContainer = new FContainer();
			
			AddBackButton();
			mBackButton.SignalRelease += (b) => 
			{
				CommandExtentions.RelayExecute(PackListViewModel.Back, null);
			};
			AddChild(mBackButton);
			
			AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.PackList.Title"));
			
			AddChild(mButtonsContainer);
			
			displayPacks();
			
			if(PackListViewModel.ShowNewPackPopup)
			{
				showNewPackPopup();
			}
			
			mInitialized = true;
		}

		void displayPacks ()
		{
			int cPackWidth = 180;
			
			float cPageHeight = 24;
			mDx = 220;
			
			if(mScrollContainer != null)
			{
				// Unsubscribing before removal keeps the discarded container from writing
				// SelectedPack.
				mScrollContainer.SignalMagnetReach -= mScrollContainer_SignalMagnetReach;
				mScrollContainer.RemoveFromContainer();
			}
			mScrollContainer = new HScrollContainer(Futile.screen.width, 
			                                        Futile.screen.height-160);
			AddChild(mScrollContainer);
			
			// Packs are 220 apart: 4 packs give content width 880 plus 440 of margin, at x
			// positions -330, -110, 110 and 330, each a magnet.
			mContentWidth = mDx * PackListViewModel.Packs.Count;
			mScrollContainer.SetContentSize(mContentWidth + 2 * mDx, Futile.screen.height-160);
			
			float xpos = -mContentWidth/2.0f + mDx/2.0f;
			
			PackButtons = new List<PackButton>();
			mScrollContainer.magnets.Clear();
			int index = 0;
			foreach(LevelPack pack in PackListViewModel.Packs)
			{
				

				PackButton packButton = new PackButton(pack, pack.CompletedLevels, cPackWidth);
				packButton.x = xpos;
				
				LevelPack p = pack;
				PackListView scene = this;
				// Copies for the closure, so each button keeps its own pack and position index.
				int i = index;
				packButton.SignalRelease += delegate(FButton b) {
					// Packs 2 and 3, and locked packs without an unlockable, only show the locked
					// popup; other locked packs are still relayed to PackSelected but without the
					// zoom-out transition.
					if(p.IsLocked)
					{
						if(p.Id == 2 || p.Id == 3)
						{
							showPackLockedPopup(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Locked"));
							return;
						}
						
						if(!ColorGraphGenerator.isPaidPackWithUnlockable(p.Id))
						{
							showPackLockedPopup(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Locked"));
							return;
						}
					}
					else
					{
						TransitionOff = new FTransitionPackZoomOut(scene, i, 0.7f);
					}
					CommandExtentions.RelayExecute(PackListViewModel.PackSelected, p);
				};
				
				mScrollContainer.contentContainer.AddChild(packButton);
				mScrollContainer.magnets.Add(new Vector2(xpos, 0));
				
				xpos += mDx;
				index++;
				
				PackButtons.Add(packButton);
			}
			
			ScrollToPack(PackListViewModel.SelectedPack);
			
			mScrollContainer.SignalMagnetReach += mScrollContainer_SignalMagnetReach;
			
			
			// Removes the store button from a previous build so rebuilds do not stack copies.
			if(GetMoreLevels != null)
			{
				GetMoreLevels.RemoveFromContainer();
			}
			GetMoreLevels = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.PackList.StoreButton"), "btn", "btn-pressed");
			GetMoreLevels.sprite.color = Theme.Instance.StoreButtonColor;
			GetMoreLevels.y = -Futile.screen.halfHeight + 50;
			GetMoreLevels.SignalRelease += (FButton b) => 
			{
				TransitionOff = new FTransitionDelayedOut(this, 0.5f);
				CommandExtentions.RelayExecute(PackListViewModel.GetMoreLevels, null);
			};
			AddChild(GetMoreLevels);
			
			if(!PlayerMeta.Instance.AcceptedFacebookConnection)
			{
				hideFriendsProgress();
			}
			else
			{
				displayFacebookFriends();
			}
		}
		
		private void hideFriendsProgress()
		{
				foreach(PackButton packButton in PackButtons)
				{
					List<FacebookUser> friends = new List<FacebookUser>();
					
					packButton.Friends = friends;
					
				}
		}

		private void displayFacebookFriends ()
		{
			CommandExtentions.RelayExecute(PackListViewModel.GetFacebookFriends, new GetFacebookFriendsRelayCommandParams(
				new Action<List<FacebookUser>>((facebookFriendList)=>{
					Debug.Log("LeanLoader -> Adding pack list stuffs");
					
					// Each pack button gets the friends whose CurrentPackId equals its pack's Id,
					// or an empty list when none match.
					foreach(PackButton packButton in PackButtons)
					{
						List<FacebookUser> friends = new List<FacebookUser>();
						foreach(FacebookUser f in facebookFriendList)
						{
							if(packButton.Pack.Id == f.CurrentPackId)
							{
								friends.Add(f);
							}
						}
					
						packButton.Friends = friends;
					}
					
					Debug.Log("LeanLoader -> Done adding pack list stuffs");
				}),
				
				new Action(()=>{
					// On failure, when no login is in progress, waits 0.65 seconds through an
					// empty tween; then, if the connection is accepted and the view was opened
					// from the start page, logs in and retries this method.
					if(!FacebookHelper.Instance.IsLogginIn)
					{
						Go.to(this, 0.65f, new GoTweenConfig().onComplete((p) => 
	        	            { 
							if(PlayerMeta.Instance.AcceptedFacebookConnection && mCallingFromView is StartPageView)
							{
								FacebookHelper.Instance.Login(() => 
								{
									displayFacebookFriends();
								});
							}
						}));
					}
					
					Debug.Log("PackLevelsViewModel -> Get Friends Error");
				})));
		}
		
		private void mScrollContainer_SignalMagnetReach (FScrollContainer scrollContainer, int magnetIdx)
		{
			// Magnet indices run opposite to pack order: with 4 packs, magnet 0 selects Packs[3].
			PackListViewModel.SelectedPack = PackListViewModel.Packs[PackListViewModel.Packs.Count - magnetIdx - 1];
		}
		
		public void ScrollToPack (LevelPack pack)
		{
			
		
			// A null pack means index 0; a pack missing from the list gives -1 and, like an empty
			// list, leaves the row where it is.
			int i = 0;
			if(pack != null)
			{
				i = PackListViewModel.Packs.IndexOf(pack);
			}
		
			
			if(i < 0 || i >= PackListViewModel.Packs.Count)
				return;
			
		
			// Moves the content by the negative of the pack's x: with 4 packs, index 0 gives 440 -
			// 110 - 0 = 330.
			mScrollContainer.MoveContentTo(new Vector2(mContentWidth/2 - mDx/2 - mDx * i, 0), 0f);
		}
		
		private void showPackLockedPopup(string text)
		{
			// Declared before the action so the lambda can refer to the popup created after it and
			// pop it on dismissal.
			InfoPopup popup = null;
			Action action = () => 
			{
				FSceneManager.Instance.PopScene(popup);
			};
			
			popup = new InfoPopup(200, 160, "Pack Locked!", text, action);
			FSceneManager.Instance.PushScene(popup, true);
		}

	}
}
