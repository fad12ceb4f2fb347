/*
 * Builds a Facebook login screen: a background of positioned sprites, five stacked title labels,
 * and a login and a cancel button. The cancel button records that the connection was declined and
 * routes to the start page or the intro tutorial, depending on PlayerMeta.IntroTutorialPassed. The
 * login button runs an async chain: FacebookHelper login, then setting the cloud context and
 * pulling cloud data for the Facebook id, then fetching friends and avatars on the main thread. It
 * ends in syncFinished, which shows a popup whose OK performs the same routing. Both buttons share
 * interfaceLocked, which is held from the login tap until a failure or the end of the sync.
 */
using System;
using System.Collections.Generic;
using Parse;
using ColorFlowGame.ViewModels;
using UnityEngine;

using ColorFlowGame.Views.Controls;

using ColorFlowGame.Model;

namespace ColorFlowGame.Views
{
    public class FacebookLoginView : BaseView	
    {
        /// <summary>
        /// Set when a login starts; while true, both button handlers return at once. Cleared by
        /// Start, by the login failure callback and by syncFinished.
        /// </summary>
        private bool interfaceLocked = false;
        
		private LabelButton mLoginButton;
		private LabelButton mCancelButton;

        private FContainer mLoadingContainer;

        private GameObject parseGameObject;
        
		public FacebookLoginView()
		{
            // Background sprites are added before the titles and buttons so that everything added
            // later sits above them in the child order.
            addEllipsesForBackground();
            addPageTitles();

            // Only an exit transition is set: the view slides down over 0.3 seconds.
            TransitionOff = new FTransitionSlideOut(this, 0.3f, FTransitionDirection.Down);

			mCancelButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.NoLogin"), "login_button_no", "login_button_no_pressed");
            mCancelButton.sprite.width = 103;
			mCancelButton.sprite.height = 29;

			mCancelButton.x = 0;
			// Offsets are measured from the screen centre, so this is 60 points above the bottom
			// edge; with a screen height of 480, halfHeight is 240 and y is -180.
			mCancelButton.y = -Futile.screen.halfHeight + 60;

			this.AddChild(mCancelButton);
			
			mCancelButton.SignalRelease += (FButton b) =>
			{
				// Ignores the tap while a login chain is still running, so the user cannot leave
				// mid-sync.
				if (interfaceLocked == true)
					return;

                // Both flags are written on PlayerMeta before navigating away.
                PlayerMeta.Instance.FacebookLoginScreenPassed = true;
                PlayerMeta.Instance.AcceptedFacebookConnection = false;
                // The same routing rule is used by the popup's OK action in showInfoPopup.
                if (PlayerMeta.Instance.IntroTutorialPassed == true)
				{
					FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
				}
				else
				{
					FlowGameMain.Instance.GoToPage(FlowGamePageType.IntroTutorialView, new IntroTutorialViewModel());
				}
			};

			mLoginButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Login"), "login_button", "login_button_pressed");
			mLoginButton.label.color = Color.white;
            mLoginButton.sprite.width = 203;
            mLoginButton.sprite.height = 41;

			mLoginButton.x = 0;
			mLoginButton.y = -60;

			this.AddChild(mLoginButton);

            // Initialized once when the view is built, before any Login call can come from the
            // button handler below.
            FacebookHelper.Instance.Initialize();

            mLoginButton.SignalRelease += (FButton b) =>
			{
				if (interfaceLocked == true)
					return;

                // Locked before the asynchronous login so that repeated taps, or the cancel
                // button, cannot start a second flow.
                interfaceLocked = true;

                mLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Connecting");

                FlowGameMain.Instance.FixMysteryiOSProgressBug();

                // Login takes a success callback and a failure callback; only the failure path
                // unlocks the interface directly.
                FacebookHelper.Instance.Login(()=>
                {
                    Debug.Log("Facebook login great success");

                    mLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Syncing");

                    // The cloud context is set before the pull, and both use the FacebookId held
                    // by PlayerMeta when this callback runs.
                    FlowGameMain.Instance.SetCloudContext(PlayerMeta.Instance.FacebookId);

                    FlowGameMain.Instance.PullCloudData(PlayerMeta.Instance.FacebookId, () => 
                    {
                        Debug.Log("Account sync great success");

                        // Posting to the UniRx main-thread dispatcher runs the friend fetch, and
                        // the label and popup changes in syncFinished, on Unity's main thread,
                        // whatever thread the pull completion arrives on.
                        UniRx.MainThreadDispatcher.Post ( () => {
                            // The success and failure branches both end in syncFinished, so a
                            // failed friend fetch still unlocks the view and shows the popup, only
                            // without avatars.
                            PlayerMeta.Instance.GetFacebookFriends((List<FacebookUser> friendsList) => 
                            {
                                FacebookAvatarManager.Instance.GetFacebookAvatars(PlayerMeta.Instance.FacebookAvatarUrl, friendsList, () => {
                                    syncFinished();
                                });
                            }, () =>
                            {
                                syncFinished();
                            });
                        } );
                    });
                    
                }, () => 
                {
                    // On failure the lock is released and the label restored, so the user can tap
                    // again.
                    interfaceLocked = false;

                    Debug.Log("Facebook login great fail");

                    mLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Login");
                });
            };

            
		}
		
		/// <summary>
		/// Uses an "as" cast, so it returns null when the bound ViewModel is of another type.
		/// </summary>
		public FacebookLoginViewModel FacebookLoginViewModel
		{
			get 
			{ 
				return this.ViewModel as FacebookLoginViewModel;
			}
		}

		public override void Start ()
		{
			base.Start();

            // Clears the lock again whenever the view starts.
            interfaceLocked = false;
		}

		public override void HandleUpdate()
		{
			base.HandleUpdate();
		}

		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
		}

		public override void HandleRemovedFromStage()
		{
			base.HandleRemovedFromStage();
		}

        #region Login Splash background

        /// <summary>
        /// Places 18 decorative sprites relative to the screen edges via halfWidth and halfHeight,
        /// so the layout follows the screen size. Most positions go through setSpritePosition.
        /// </summary>
        private void addEllipsesForBackground()
        {
            // Ellipse 1
            FSprite ellipse1 = new FSprite("login_ellipse_1");
            ellipse1.x = -Futile.screen.halfWidth + 18;
            ellipse1.y = Futile.screen.halfHeight - 13;
            this.AddChild(ellipse1);

            // Ellipse 2
            FSprite ellipse2 = new FSprite("login_ellipse_2");
            ellipse2.x = -Futile.screen.halfWidth / 2;
            ellipse2.y = Futile.screen.halfHeight - 15;
            this.AddChild(ellipse2);

            // Ellipse 3
            FSprite ellipse3 = new FSprite("login_ellipse_3");
            setSpritePosition(ellipse3, Futile.screen.halfWidth - 17, Futile.screen.halfHeight - 15);
            this.AddChild(ellipse3);

            // Ellipse 4
            FSprite ellipse4 = new FSprite("login_ellipse_4");
            setSpritePosition(ellipse4, -Futile.screen.halfWidth + 50, Futile.screen.halfHeight - 46);
            this.AddChild(ellipse4);

            // Ellipse 5
            float ellipse5Size = Futile.screen.height * 0.47f;
            FSprite ellipse5 = new FSprite("login_ellipse_5");
            ellipse5.width = ellipse5Size;
            ellipse5.height = ellipse5Size;
			// Passing width/2 as x cancels the half-width shift in setSpritePosition, so this
			// sprite's x ends up at 0.
			setSpritePosition(ellipse5, ellipse5.width / 2, Futile.screen.halfHeight - 20);

            this.AddChild(ellipse5);

            // Ellipse 6
            FSprite ellipse6 = new FSprite("login_ellipse_6");
            setSpritePosition(ellipse6, Futile.screen.halfWidth - 5, Futile.screen.halfHeight - 91);

            this.AddChild(ellipse6);
            
            float scale = 0.83f;
            // Ellipse 7
            FSprite ellipse7 = new FSprite("login_ellipse_7");
            // The position is computed from the unscaled width; the 0.83 scale applied afterwards
            // changes the size but not x or y.
            setSpritePosition(ellipse7, -Futile.screen.halfWidth + 18 + ellipse7.width, Futile.screen.halfHeight - 190);
            ellipse7.width *= scale;
            ellipse7.height *= scale;

            this.AddChild(ellipse7);
            // Moved behind every sprite added so far; the titles and buttons are added later and
            // stay in front.
            ellipse7.MoveToBack();
            
            // Ellipse 8
            FSprite ellipse8 = new FSprite("login_ellipse_8");
            setSpritePosition(ellipse8, Futile.screen.halfWidth - 16, Futile.screen.halfHeight - 190);
            ellipse8.width *= scale;
            ellipse8.height *= scale;
            
            this.AddChild(ellipse8);
            
            // Ellipse 9
            FSprite ellipse9 = new FSprite("login_ellipse_9");
            setSpritePosition(ellipse9, -10, Futile.screen.halfHeight - 250);

            this.AddChild(ellipse9);
            
            // Ellipse 10
            FSprite ellipse10 = new FSprite("login_ellipse_10");
			setSpritePosition(ellipse10, 71, Futile.screen.halfHeight - 258);
            
            this.AddChild(ellipse10);
            
            // Ellipse 11
            FSprite ellipse11 = new FSprite("login_ellipse_11");
            setSpritePosition(ellipse11, -Futile.screen.halfWidth + 40, -101);
            
            this.AddChild(ellipse11);
            
            // Ellipse 12
            FSprite ellipse12 = new FSprite("login_ellipse_12");
            setSpritePosition(ellipse12, -25, -105);
            
            this.AddChild(ellipse12);
            
            // Ellipse 13
            FSprite ellipse13 = new FSprite("login_ellipse_13");
            setSpritePosition(ellipse13, 18, -122);
            
            this.AddChild(ellipse13);
            
            // Ellipse 14
            FSprite ellipse14 = new FSprite("login_ellipse_14");
			setSpritePosition(ellipse14, Futile.screen.halfWidth - 25, -121);
            
            this.AddChild(ellipse14);
            
            // Ellipse 15
            FSprite ellipse15 = new FSprite("login_ellipse_15");
			setSpritePosition(ellipse15, -Futile.screen.halfWidth + 75, - Futile.screen.halfHeight + 100);
            
            this.AddChild(ellipse15);
            
            // Ellipse 16
            FSprite ellipse16 = new FSprite("login_ellipse_16");
			setSpritePosition(ellipse16, -Futile.screen.halfWidth + 37, -Futile.screen.halfHeight + 33);
            
            this.AddChild(ellipse16);
            
            // Ellipse 17
            FSprite ellipse17 = new FSprite("login_ellipse_17");
			setSpritePosition(ellipse17, 15, -Futile.screen.halfHeight + 35);
            
            this.AddChild(ellipse17);
            
            // Ellipse 18
            FSprite ellipse18 = new FSprite("login_ellipse_18");
            // This sprite is scaled first, so its offsets below use the scaled size.
            ellipse18.width *= scale;
            ellipse18.height *= scale;
            // x and y sit a quarter of the scaled width and height inside the right and bottom
            // edges.
            ellipse18.x = Futile.screen.halfWidth - ellipse18.width / 4;
            ellipse18.y = -Futile.screen.halfHeight + ellipse18.height / 4;
            
            this.AddChild(ellipse18);
        }
		
		/// <summary>
		/// Shifts the given point left by half the sprite's width and down by half its height. For
		/// a 40×20 sprite at (100, 50), x becomes 80 and y becomes 40, so the result depends on the
		/// sprite's current size.
		/// </summary>
		private void setSpritePosition(FSprite sprite, float x, float y)
		{
			sprite.x = x - (sprite.width / 2);
			sprite.y = y - (sprite.height / 2);	
		}
		
		/// <summary>
		/// Stacks five centred, white, localized labels at 80, 105, 135, 153 and 176 points below
		/// the top edge. The first, second and fifth use the XXL font at scale 1.0; the third and
		/// fourth use the big font at 1.1.
		/// </summary>
		private void addPageTitles()
		{
			FLabel progressLabel = new FLabel(Theme.Instance.RootkitXXLFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PageTitle1"));
			progressLabel.y = Futile.screen.halfHeight - 80;
			
			progressLabel.color = Color.white;
			progressLabel.scale = 1.0f;
			
			this.AddChild(progressLabel);
			
			FLabel achievementsLabel = new FLabel(Theme.Instance.RootkitXXLFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PageTitle2"));
			achievementsLabel.y = Futile.screen.halfHeight - 105;
			
			achievementsLabel.color = Color.white;
			achievementsLabel.scale = 1.0f;
			
			this.AddChild(achievementsLabel);

			FLabel completeLabel = new FLabel(Theme.Instance.RootkitBigFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PageTitle3"));
			completeLabel.y = Futile.screen.halfHeight - 135;
			
			completeLabel.color = Color.white;
			completeLabel.scale = 1.1f;
			
			this.AddChild(completeLabel);
			
			FLabel achievementsCompleteLabel = new FLabel(Theme.Instance.RootkitBigFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PageTitle4"));
			achievementsCompleteLabel.y = Futile.screen.halfHeight - 153;
			
			achievementsCompleteLabel.color = Color.white;
			achievementsCompleteLabel.scale = 1.1f;
			
			this.AddChild(achievementsCompleteLabel);

			FLabel missedOutLabel = new FLabel(Theme.Instance.RootkitXXLFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.PageTitle5"));
			missedOutLabel.y = Futile.screen.halfHeight - 176;
			
			missedOutLabel.color = Color.white;
			missedOutLabel.scale = 1.0f;

			this.AddChild(missedOutLabel);
		}

        /// <summary>
        /// Ends the login chain: unlocks, shows the popup and restores the login label. Navigation
        /// is left to the popup's OK action.
        /// </summary>
        private void syncFinished()
        {
            interfaceLocked = false;
            showInfoPopup();
            mLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Login");
        }

        private void showInfoPopup()
        {
            // Captured before the popup is pushed, so that okAction re-enables this scene and not
            // the popup.
            FScene topScene = FSceneManager.Instance.TopScene();

            // Declared before the lambda so the closure can pop the instance assigned below;
            // okAction only runs after that assignment.
            FacebookLoginPopup popup = null;

            Action okAction = () => 
            {
                FSceneManager.Instance.PopScene(popup);
                topScene.IsEnabled = true;

                // Only FacebookLoginScreenPassed is set here; AcceptedFacebookConnection is not
                // written on this path.
                PlayerMeta.Instance.FacebookLoginScreenPassed = true;

                if (PlayerMeta.Instance.IntroTutorialPassed == true)
                {
                    FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
                }
                else
                {
                    FlowGameMain.Instance.GoToPage(FlowGamePageType.IntroTutorialView, new IntroTutorialViewModel());
                }
            };

            popup = new FacebookLoginPopup(200, 160, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Title"), okAction);
            // The underlying scene is disabled while the popup is shown and re-enabled in
            // okAction.
            topScene.IsEnabled = false;
            FSceneManager.Instance.PushScene(popup, true);
        }

        #endregion
    }
}
