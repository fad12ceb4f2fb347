/*
 * Builds a settings screen: three on/off toggles (music, sound, colour-blind mode) that log
 * analytics and pass the new state to view-model commands, an optional restore-purchases button,
 * and a Facebook connect/logout button. The restore button is hidden when the cloud manager's
 * first user id is set and differs from the current Facebook id. restoreButtonRemoved records
 * whether it is present, and repositionButtons lays out the column from that flag. The connect
 * path locks the interface, re-checks restore visibility, clears local progress and the purchase
 * cache, then pulls cloud data and friends before syncFinished unlocks. The logout path clears
 * friend and pack data synchronously.
 */
using System;
using ColorFlowGame.ViewModels;
using UnityEngine;

using ColorFlowGame.Views.Controls;
using ColorFlowGame.Model;

using Parse;

using System.Collections.Generic;

namespace ColorFlowGame.Views
{
    public class GameSettingsView : BaseView
    {
        /// <summary>
        /// True when the restore button is not a child of the view; repositionButtons then gives
        /// its slot to the Facebook button.
        /// </summary>
        private bool restoreButtonRemoved = false;

        /// <summary>
        /// Set during a Facebook login/sync; while true, the done, connect and restore handlers
        /// return at once.
        /// </summary>
        private bool interfaceLocked = false;

        private FContainer mButtonsContainer;


        private ColorFlowGame.Views.Controls.Label mSoundLabel;
        private ColorFlowGame.Views.Controls.Label mColorBlindLabel;

        private GraphButton mSoundEnableButton;
        private GraphButton mColorblindModeButton;

        private LabelButton mToggleThemeButton;
        private LabelButton mResetProgressButton;
        private LabelButton mRestorePurchasesButton;
        private LabelButton mFacebookConnectButton;

        private ColorFlowGame.Views.Controls.Label mMusicLabel;
        private GraphButton mMusicEnabledButton;

        
        public GameSettingsView()
        {
            TransitionOn = new FTransitionSlideIn(this, 0.3f, FTransitionDirection.Up);
            TransitionOff = new FTransitionSlideOut(this, 0.3f, FTransitionDirection.Down);
        }

        public GameSettingsViewModel GameSettingsViewModel
        {
            get
            {
                return this.ViewModel as GameSettingsViewModel;
            }
        }

        public override void Start()
        {
            base.Start();

            AddBackground();
            mButtonsContainer = new FContainer();

            this.AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Title"));

            this.AddDoneButton();

            // Done is blocked during a sync so the screen cannot be left mid-login.
            mDoneButton.SignalRelease += (FButton b) =>
            {
                if (interfaceLocked == true)
                    return;

                GameSettingsViewModel.Back.RelayExecute();
            };

            mMusicLabel = new ColorFlowGame.Views.Controls.Label(Theme.Instance.RootkitBigFont,
                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Music"));

            mMusicLabel.scale = 0.8f;
            
            AddChild(mMusicLabel);

            mMusicEnabledButton = new GraphButton(string.Empty, ColorCode.Blue, 120, 40);
            mMusicEnabledButton.OnLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.On");
            mMusicEnabledButton.OffLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Off");

            // The initial state is assigned before the handler is attached, so any change signal
            // from this assignment reaches no listener.
            mMusicEnabledButton.Activated = GameSettingsViewModel.MusicEnabled;

            mMusicEnabledButton.SignalActivatedChanged += (FButton b) =>
            {
                // Logs the new state, then passes the same Activated value to the view-model
                // command.
                FlurryWrapper.LogEvent("Settings.MusicEnabled", new Dictionary<string, string>{{"State", mMusicEnabledButton.Activated ? "On" : "Off"}});

                GameSettingsViewModel.ToggleMusic.RelayExecute(mMusicEnabledButton.Activated);
            };

            AddChild(mMusicEnabledButton);

            mSoundLabel = new ColorFlowGame.Views.Controls.Label(Theme.Instance.RootkitBigFont,
                                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.SoundEffects"));

            mSoundLabel.scale = 0.8f;
            
            AddChild(mSoundLabel);
            
            mSoundEnableButton = new GraphButton(string.Empty, ColorCode.Blue, 120, 40);
            mSoundEnableButton.OnLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.On");
            mSoundEnableButton.OffLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Off");
            
            // Same pattern as music: read the state first, then subscribe.
            mSoundEnableButton.Activated = GameSettingsViewModel.SoundEnabled;
            
            mSoundEnableButton.SignalActivatedChanged += (FButton b) =>
            {
                FlurryWrapper.LogEvent("Settings.SoundEnabled", new Dictionary<string, string>{{"State", mSoundEnableButton.Activated ? "On" : "Off"}});
                GameSettingsViewModel.ToggleVolume.RelayExecute(mSoundEnableButton.Activated);
            };
            
            AddChild(mSoundEnableButton);

            mColorBlindLabel = new ColorFlowGame.Views.Controls.Label(Theme.Instance.RootkitBigFont,
                                    FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Colorblind"));

            mColorBlindLabel.scale = 0.8f;
            AddChild(mColorBlindLabel);
            
            mColorblindModeButton = new GraphButton(string.Empty, ColorCode.Blue, 120, 40);
            mColorblindModeButton.OnLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.On");
            mColorblindModeButton.OffLabel = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Off");

            mColorblindModeButton.Activated = GameSettingsViewModel.ColorBlindModeOn;

            mColorblindModeButton.SignalActivatedChanged += (FButton b) =>
            {
                FlurryWrapper.LogEvent("Settings.ColorBlindMode", new Dictionary<string, string>{{"State", mColorblindModeButton.Activated ? "On" : "Off"}});
                GameSettingsViewModel.ToggleColorBlindMode.RelayExecute(mColorblindModeButton.Activated);
            };
            
            AddChild(mColorblindModeButton);

            // Restore visibility is decided once at build time and re-evaluated after a successful
            // login.
            if (shouldHideRestoreButton())
            {
                restoreButtonRemoved = true;
            }
            else
            {
                AddChild(getRestorePurchasesButton());
                restoreButtonRemoved = false;
            }

            // The label shows login or logout depending on AcceptedFacebookConnection.
            mFacebookConnectButton = new LabelButton(getConnectButtonText(), "login_button_settings", "login_button_settings_pressed");
            mFacebookConnectButton.sprite.height = 35;
            mFacebookConnectButton.sprite.width = 140;
            mFacebookConnectButton.label.color = UnityEngine.Color.white;
            mFacebookConnectButton.SignalRelease += (FButton b) =>
            {
                if (interfaceLocked == true)
                    return;

                FlowGameMain.Instance.FixMysteryiOSProgressBug();
                
                // A connection that is not yet accepted starts the login chain; an accepted one
                // takes the logout branch.
                if(PlayerMeta.Instance.AcceptedFacebookConnection == false)
                {
                    interfaceLocked = true;

                    mFacebookConnectButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Connecting");

                    FacebookHelper.Instance.Login(()=>
                    {
                        // After login the FacebookId may now match or differ from firstUserId, so
                        // restore visibility is re-checked and the column relaid out.
                        if (shouldHideRestoreButton())
                        {
                            // Any exception from RemoveChild is logged, and the flow continues
                            // with the flag set to removed.
                            try
                            {
                                RemoveChild(getRestorePurchasesButton());
                            }
                            catch (Exception ex)
                            {
                                Debug.Log("Settings ->" + ex.Message);
                            }

                            restoreButtonRemoved = true;
                            repositionButtons();

                        }
                        else if (restoreButtonRemoved == true)
                        {
                            // The button is re-added only when it was previously removed, so it is
                            // never added twice.
                            AddChild(getRestorePurchasesButton());
                            restoreButtonRemoved = false;
                            repositionButtons();
                        }

                        // Local progress and the purchase cache are cleared before the cloud pull
                        // starts.
                        PlayerMeta.Instance.ResetProgress();
                        StoreManager.Instance.Products.ClearPurchaseCache();

                        Debug.Log("Settings -> Before pulling");
                        mFacebookConnectButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Syncing");

                        FlowGameMain.Instance.SetCloudContext(PlayerMeta.Instance.FacebookId);

                        FlowGameMain.Instance.PullCloudData(PlayerMeta.Instance.FacebookId, 
                        () => 
                        {
                            // Posting to the UniRx main-thread dispatcher keeps the friend fetch
                            // and the label update in syncFinished on Unity's main thread; both
                            // branches end in syncFinished.
                            UniRx.MainThreadDispatcher.Post(() => 
                            {
                                PlayerMeta.Instance.GetFacebookFriends((List<FacebookUser> friendsList) => 
                                {
                                    FacebookAvatarManager.Instance.GetFacebookAvatars(PlayerMeta.Instance.FacebookAvatarUrl, friendsList, () => {
                                        syncFinished();
                                    });
                                }, () =>
                                {
                                    syncFinished();
                                });
                            });
                        });

                    }, () => 
                    {
                        // On failure the lock is released and the label recomputed from the
                        // connection flag.
                        interfaceLocked = false;

                        AndroidLogger.Log("Login Failed");

                        mFacebookConnectButton.label.text = getConnectButtonText();
                    });
                }
                else
                {
                    // The logout branch runs synchronously without taking the lock, then
                    // recomputes the label from the connection flag.
                    PlayerMeta.Instance.ResetPaidPackIds();
                    PlayerMeta.Instance.ResetFriends();

                    FacebookHelper.Instance.LogoutUser();
                    FacebookAvatarManager.Instance.Reset();

                    mFacebookConnectButton.label.text = getConnectButtonText();
                }


            };

            AddChild(mFacebookConnectButton);

            this.AddChild(mButtonsContainer);

            repositionButtons();
            // Start ends unlocked, whatever state a previous run left.
            interfaceLocked = false;
        }

        protected override void Bind()
        {
            base.Bind();
            
            // Refreshes only the sound and colour-blind toggles. It runs only after Start has
            // created the controls and when a GameSettingsViewModel is bound.
            if(Started == true && GameSettingsViewModel != null)
            {
                mSoundEnableButton.Activated = GameSettingsViewModel.SoundEnabled;
                mColorblindModeButton.Activated = GameSettingsViewModel.ColorBlindModeOn;
            }
        }
        
        public override void HandleUpdate()
        {
            base.HandleUpdate();
            
            if (this.IsActive == true && Input.GetKeyDown(KeyCode.Escape))
            {
                GameSettingsViewModel.Back.RelayExecute();
            }
            
        }
        
        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            
            FlurryWrapper.StartTimedEvent("Settings");
        }
        
        public override void HandleRemovedFromStage()
        {
            base.HandleRemovedFromStage();
            
            FlurryWrapper.EndTimedEvent("Settings", null);
        }

        bool shouldHideRestoreButton()
        {
            // Returns true only when firstUserId is non-empty and differs from FacebookId. With
            // firstUserId "a1" and FacebookId "b2" it returns true; a null or empty firstUserId,
            // or "a1" against "a1", gives false.
            return !(string.IsNullOrEmpty(FlowGameMain.Instance.cloudManager.firstUserId) || 
                   FlowGameMain.Instance.cloudManager.firstUserId.Equals(PlayerMeta.Instance.FacebookId));
        }

        string getConnectButtonText()
        {
            // A connection that is not accepted gives the login text; otherwise the logout text.
            return PlayerMeta.Instance.AcceptedFacebookConnection == false ? 
                   FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Login") : 
                   FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.Logout");
        }

        /// <summary>
        /// Unlike the login screen, finishing a sync here shows no popup; it only unlocks and
        /// refreshes the label.
        /// </summary>
        void syncFinished()
        {
            interfaceLocked = false;

            Debug.Log("Settings -> After pulling");
            mFacebookConnectButton.label.text = getConnectButtonText();
        }

        void showResetProgresConfirmationPopup()
        {
            ConfirmationPopup popup = null;

            Action okAction = () =>
            {
                FlurryWrapper.LogEvent("Settings.ResetProgress");

                FSceneManager.Instance.PopScene(popup);
                this.IsEnabled = true;

                GameSettingsViewModel.ResetProgress.RelayExecute();
            };

            Action cancelAction = () =>
            {
                FSceneManager.Instance.PopScene(popup);
                this.IsEnabled = true;
            };

            popup = new ConfirmationPopup(200, 160, "Reset progress?", "This will reset all progress\nincluding levels completed\nand time trial scores", okAction, cancelAction);
            this.IsEnabled = false;
            FSceneManager.Instance.PushScene(popup, true);

        }

        /// <summary>
        /// Creates the button lazily and reuses the same instance, so RemoveChild and AddChild act
        /// on one object and its handler is attached only once.
        /// </summary>
        LabelButton getRestorePurchasesButton()
        {
            if (mRestorePurchasesButton == null)
            {
                mRestorePurchasesButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Settings.RestorePurchases"));
                mRestorePurchasesButton.sprite.color = Theme.Instance.Blue;

                mRestorePurchasesButton.sprite.height = 35;
                mRestorePurchasesButton.sprite.width = 140;

                mRestorePurchasesButton.SignalRelease += (FButton b) => 
                {
                    // Re-checks the hide condition at tap time, so a tap does nothing if the
                    // logged-in account no longer matches firstUserId.
                    if(shouldHideRestoreButton() == true)
                        return;

                    if(interfaceLocked == true)
                        return;

                    FlurryWrapper.LogEvent("Settings.RestorePurchases");
                    GameSettingsViewModel.RestorePurchases.RelayExecute();
                };
            }

            return mRestorePurchasesButton;
        }

        void repositionButtons()
        {


            // Lays out the column downward from y = (6 × 60) / 2 - 20 = 160. The rows come out as
            // music label 160, music toggle 120, sound label 60, sound toggle 20, colour-blind
            // label -40 and colour-blind toggle -80. Then the step becomes -45: restore at -150
            // and Facebook at -195. With restore removed, Facebook takes -150.
            var ypos = -60.0f;
            var y = (6.0f * -ypos) / 2.0f - 20.0f;

            mMusicLabel.y = y;
            // Each label-to-toggle step is 40 points (-60 + 20), and each toggle-to-next-label
            // step is 60.
            y += ypos + 20.0f;
            mMusicEnabledButton.y = y;
            y += ypos;

            mSoundLabel.y = y;
            y += ypos + 20.0f;
            mSoundEnableButton.y = y;
            y += ypos;

            mColorBlindLabel.y = y;
            y += ypos + 20.0f;
            mColorblindModeButton.y = y;
            // An extra 10 points of gap, so the step is 70, separates the toggles from the account
            // buttons.
            y += ypos - 10.0f;

            ypos = -45.0f;

            // The restore slot is used only when the button is present, so the Facebook button
            // moves up when it is hidden.
            if (restoreButtonRemoved == false)
            {
                getRestorePurchasesButton().y = y;
                y += ypos;
            }

            mFacebookConnectButton.y = y;
            y += ypos;
        }
    }
}
