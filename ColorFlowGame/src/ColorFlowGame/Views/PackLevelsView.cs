/*
 * Lays out a pack's levels as pages of nine buttons in a horizontally scrolling, magnet-snapping
 * container and relays the view model's LevelSelected or Back commands. Start and Bind each run
 * initialize once, guarded by mInitialized; initialize reads the view model's Pack, so the view
 * model must be set before the first of those calls. displayLevelPages builds every page up front,
 * but virtualizePages keeps only the current page and its neighbours attached to the scroll
 * content. When a Facebook connection is accepted, friends' progress is fetched asynchronously and
 * attached to the matching level buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;

using ColorFlowGame.ViewModels;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Services;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Views
{
	public class PackLevelsView : BaseView
	{
		public const float cPageGap = 18;
		public const float cLevelCardWidth = 70;
		public const float cLevelGap = 5;
		/// <summary>
		/// Width of one page of three cards: 18 + 3*70 + 2*5 = 238.
		/// </summary>
		private static float PageWidth { get{ return cPageGap + 3 * cLevelCardWidth + 2 * cLevelGap;}}
		
		private FContainer mButtonsContainer;
		
		private bool mInitialized;
		
		private HScrollContainer mLevelButtonsContainer;
		
		
		private HScrollContainer mScrollContainer;
		private float mContentWidth;
		
		private Label mFpsLabel;
		
		public PackLevelsView () : base()
		{	
			
		}
		
		public PackLevelsViewModel PackLevelsViewModel
		{
			get {return ViewModel as PackLevelsViewModel;}
		}
		
		public List<ColorFlowGame.Views.Controls.LevelButton> LevelButtons { get; set; }
		public List<FContainer> LevelPages { get; set; }
		
		/// <summary>
		/// Arriving from the pack list uses the level cards' fly-in transition; other callers keep
		/// whatever TransitionOn already holds.
		/// </summary>
		protected override void OnCallingFromView ()
		{
			if(mCallingFromView is PackListView)
			{
				TransitionOn = new FTransitionLevelCardsIn(this, 0.7f);
			}
			
		}
		
		public override void Start ()
		{
			base.Start();
			
			if(!mInitialized)
			{
				initialize();
			}
		}
		
		protected override void Bind ()
		{
			base.Bind();
			// Returning from the graph view shows the page without an entry transition, which also
			// makes displayLevelPage place first-page buttons directly.
			if(mCallingFromView is ColorGraphView && PackLevelsViewModel != null)
			{
				TransitionOn = null;
			}

			if(!mInitialized)
			{
				initialize();
			}
		}
		
		public override void HandleUpdate()
		{
			base.HandleUpdate();
			
			if(IsActive && Input.GetKeyDown(KeyCode.Escape))
			{
				goBack();
			}
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			
			// Starts a timed analytics event tagged with the pack name; HandleRemovedFromStage
			// ends it under the same key.
			Dictionary<string, string> flurryParams = new Dictionary<string, string>();
			flurryParams.Add("SelectedPack", this.PackLevelsViewModel.Pack.Name);
			FlurryWrapper.StartTimedEvent("PackLevels", flurryParams);
		}

		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			
			FlurryWrapper.EndTimedEvent("PackLevels");
		}

		private void initialize()
		{
			mLevelButtonsContainer = new HScrollContainer(Futile.screen.width, Futile.screen.height);
			mLevelButtonsContainer.SetContentSize(Futile.screen.width, 600);
			mLevelButtonsContainer.x = 0;
			AddChild(mLevelButtonsContainer);
			
			// Draws a screen-wide band 80 units high anchored at the top-left corner in the
			// background color; the scroll container is added later, so its content draws over it.
			FDrawingSprite upper = new FDrawingSprite("my-white");
			
			upper.Clear();
			upper.SetLineColor(Theme.Instance.BackgroundColor);
			upper.DrawFillRect(new Vector2(
				-Futile.screen.halfWidth, 
				Futile.screen.halfHeight),
			                   new Vector2(
				Futile.screen.width,
				80));
			AddChild(upper);
			
			
			// prepare containers
			mButtonsContainer = new FContainer();
			
			AddBackButton();
			mBackButton.SignalRelease += (b) => 
			{
				this.goBack();
			};
			AddChild(mBackButton);
			
			AddPageTitle(this.PackLevelsViewModel.Pack.Name);
			
			AddChild(mButtonsContainer);
			
			displayLevelPages();
			
			mFpsLabel = new Label(Theme.Instance.RootkitFont, string.Empty);
			mFpsLabel.scale = 1f;
			mFpsLabel.y = -Futile.screen.halfHeight + 8;
			
			mInitialized = true;
		}
		
		private void displayFriendsProgress ()
		{
			PackLevelsViewModel.GetFacebookFriends(
				(facebookFriendList) =>
			{
				foreach(FacebookUser fb in facebookFriendList)
				{
					Debug.Log("PackLevelsView -> " + fb.toString());
				}
				
				// Button order matches level order across pages, so levelIndex is the level number
				// minus one; a friend whose LastLevelCompleted is 3 appears on the level 4 button.
				for(int levelIndex = 0; levelIndex < LevelButtons.Count; levelIndex++)
				{
					ColorFlowGame.Views.Controls.LevelButton levelButton = LevelButtons[levelIndex];
					List<FacebookUser> friends = new List<FacebookUser>();
					foreach(FacebookUser fb in facebookFriendList)
					{
						if(fb.LastLevelCompleted == levelIndex ||
						   (this.PackLevelsViewModel.Pack.Id == 8 && 
						 levelIndex == 44 && 
						 fb.LastLevelCompleted == 45)
						   )
						{
							friends.Add(fb);
						}
					}
					
					Debug.Log("PackLevelsView -> Found " + friends.Count + " friends for level " + (levelIndex+1));
					
					// The player is added as You on the button whose index equals the number of
					// score entries for this pack, e.g. 5 entries puts them on level 6.
					if(PlayerMeta.Instance.GetScore(this.PackLevelsViewModel.Pack.Name).Count == levelIndex)
						friends.Add(new FacebookUser(PlayerMeta.Instance.FacebookId, "You"));
					
					levelButton.Friends = friends;
				}
			},
				() =>
			{
				Debug.Log("PackLevelsView -> Get Friends Error");
			});
		}
		
		private void hideFriendsProgress()
		{
			for(int levelIndex = 0; levelIndex < LevelButtons.Count; levelIndex++)
			{
				ColorFlowGame.Views.Controls.LevelButton levelButton = LevelButtons[levelIndex];
				List<FacebookUser> friends = new List<FacebookUser>();
				
				levelButton.Friends = friends;
			}
		}
		
		private void displayLevelPages()
		{
			
			
			LevelButtons = new List<ColorFlowGame.Views.Controls.LevelButton>();
			LevelPages = new List<FContainer>();
			
			
			mScrollContainer = new HScrollContainer(Futile.screen.width, Futile.screen.height-120);
			AddChild(mScrollContainer);
			
			// Nine levels per page, rounded up: 20 levels give 1 + 19/9 = 3 pages and 9 give 1;
			// integer division also makes 0 levels give 1 page.
			int cPages = 1 + (PackLevelsViewModel.Pack.LevelCount - 1) / 9;
			
			mContentWidth = PageWidth * cPages;
			
			// Content gets one extra page width on each side, e.g. 3 pages give 714 + 476.
			mScrollContainer.SetContentSize(mContentWidth + 2 * PageWidth, Futile.screen.height-120);
			mScrollContainer.y = -25;
			
			// Pages are centered on the content origin: with 3 pages they sit at x = -238, 0 and
			// 238, each also registered as a scroll magnet.
			float xpos = -mContentWidth/2.0f + PageWidth/2.0f;
			
			mScrollContainer.magnets.Clear();
			for(int p=0; p<cPages; p++)
			{
				FContainer levelPage = new FContainer();
				displayLevelPage(levelPage, p);
				
				levelPage.x =  xpos;
				mScrollContainer.magnets.Add(new Vector2(xpos, 0));
				
				xpos += PageWidth;
				
				LevelPages.Add(levelPage);
			}
			
			slideToLevelPage(PackLevelsViewModel.SelectedLevel);
			
			mScrollContainer.SignalWillReachMagnet += mScrollContainer_SignalWillReachMagnet;
			
			if(PlayerMeta.Instance.AcceptedFacebookConnection)
			{
				this.displayFriendsProgress();
			}
			else
			{
				this.hideFriendsProgress();
			}
		}
		
		
		private void slideToLevelPage(int level)
		{
			// Levels are 1-based: level 10 becomes 9 and lands on page 1, moving content to 357 -
			// 119 - 238 = 0 with 3 pages; level 0 gives -1/9 = 0, page 0.
			level -= 1;
			
			int page = level/9;
			virtualizePages(page);
			
			mScrollContainer.MoveContentTo(new Vector2(mContentWidth/2 - PageWidth/2 - PageWidth * page, 0), 0f);
		}
		
		private void mScrollContainer_SignalWillReachMagnet (FScrollContainer scrollContainer, int magnetIdx)
		{
			// Magnet indices map to pages in reverse: with 3 pages, magnet 0 attaches page 2 and
			// its neighbour.
			virtualizePages(mScrollContainer.magnets.Count - 1 - magnetIdx);
		}
		private void virtualizePages(int pageIndex)
		{
			// Out-of-range pages are ignored, leaving the currently attached pages in place.
			if(pageIndex < 0 || pageIndex >= LevelPages.Count)
				return;
			
			LevelPages.ForEach(p => p.RemoveFromContainer());
			mScrollContainer.contentContainer.AddChild(LevelPages[pageIndex]);
			if(pageIndex > 0)mScrollContainer.contentContainer.AddChild(LevelPages[pageIndex - 1]);
			if(pageIndex < LevelPages.Count - 1)mScrollContainer.contentContainer.AddChild(LevelPages[pageIndex + 1]);
			
			
		}
		
		void displayLevelPage(FContainer levelPage, int page)
		{
			
			
			float dx = cLevelCardWidth;
			
			
			// Page p holds levels 9p+1 to 9p+9, cut at LevelCount: page 1 of a 15-level pack shows
			// 10 to 15.
			int start = page * 9 + 1;
			int end = Mathf.Min(this.PackLevelsViewModel.Pack.LevelCount, start + 8);
			
			Debug.Log(string.Format("Displaying levels{0}->{1}", start, end));
			
			for(int l = start; l <= end; l++)
			{
				ColorFlowGame.Views.Controls.LevelButton levelButton = new ColorFlowGame.Views.Controls.LevelButton(
					this.PackLevelsViewModel.Pack.Color, 
					l, 
					PlayerMeta.Instance.GetScore(this.PackLevelsViewModel.Pack.Name, l),
					this.PackLevelsViewModel.Pack.IsLevelLocked(l),
					dx);
				
				Vector2 position = GetLevelPosition(l);
				
				// While an entry transition is set, levels 1 to 9 are left unpositioned here.
				if(TransitionOn == null || l > 9){
					levelButton.x = position.x;
					levelButton.y = position.y;
				}
				
				int level = l;
				ColorFlowGame.Views.Controls.LevelButton lb = levelButton;
				PackLevelsView scene = this;
				levelButton.SignalRelease += (FButton b) => {					
					// Set at press time so leaving for the level uses a delayed exit in place of
					// any earlier TransitionOff.
					TransitionOff = new FTransitionDelayedOut(scene, 0.6f);
					CommandExtentions.RelayExecute(this.PackLevelsViewModel.LevelSelected, new KeyValuePair<int, ColorFlowGame.Views.Controls.LevelButton>(level, lb));
				};
				
				levelPage.AddChild(levelButton);
				LevelButtons.Add(levelButton);
			}
		}
		
		private void goBack()
		{
			mTitleLabel.isVisible = false;
			TransitionOff = new FTransitionLevelCardsOut(this, 0.7f);
			CommandExtentions.RelayExecute(PackLevelsViewModel.Back, null);
		}

		public static float GetDx ()
		{
			return 75f;
		}

		public static Vector2 GetLevelPosition (int level)
		{
			level -= 1;

			float dx = GetDx();
			float dy = -120f;

			float x1 = -1 * dx;
			float y1 = -1 * dy;

			// Positions repeat every nine levels in a 3 by 3 grid starting at (-75, 120): level 5
			// gives index 4, x = -75 + 1*75 = 0, y = 120 + 1*-120 = 0; level 10 maps back to (-75,
			// 120).
			return new Vector2(x1 + (level % 3) * dx, y1 + (level/3 % 3) * dy);
		}
	}
}
