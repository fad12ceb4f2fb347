/*
 * Boots the game as a Unity MonoBehaviour and then acts as its central hub for navigation, cloud
 * sync and first-session analytics. Start sets the static Instance and brings up services,
 * storage, theme, Futile rendering, player data, settings and sound, in that order, and then opens
 * the first page. GoToPage builds each view by reflection from the page-type name and hands it to
 * FSceneManager. Cloud calls are forwarded to the Zenject-injected CloudManager and do nothing
 * when none is injected. A timed Flurry event measures the first session and is closed on the
 * first pause that gets past the guard.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Model;
using ColorFlowGame.Localization;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UnityEngine;
using Zenject;
using UniRx;
using Object = UnityEngine.Object;

namespace ColorFlowGame
{
	public class FlowGameMain: MonoBehaviour
	{	
		public GameObject GameObjectHook;
		/// <summary>
		/// A 50×50 rectangle centred on the origin, spanning -25 to 25 on both axes.
		/// </summary>
		public static Rect ButtonHitRect = new Rect(-25, -25, 50, 50);	
		private void Start()
		{
		    // Set first, so that code run during the rest of Start can reach this object through
		    // the static field.
		    Instance = this;
		    MainThreadDispatcher.Initialize();
		    GameObjectHook = new GameObject("GameObjectHook");
            LeanLoader.init();
            FacebookHelper.Instance.Initialize();
		    FlurryWrapper.Start();
            CheckForPreviousCrashes();
		

            // Must run before HasKey is called. A missing "IntroTutorial" key is treated as a
            // fresh install, and the install date is saved in the current culture's short-date
            // format.
            SecureStorage.Initialize();
            if (!SecureStorage.HasKey("IntroTutorial"))
            {
                
                
                UpdateNotifier.IsNewInstall = true;
                PlayerPrefs.SetString("InstallDate", DateTime.Now.ToShortDateString());
            }
		    
            // The theme must be set before initializeFutile, because loadFonts reads its font
            // names from Theme.Instance.
            Theme.SetTheme(ThemeType.Watercolorsv3);
            initializeFutile();
            // PlayerMeta has to exist before the page choice below and before OnApplicationPause,
            // which returns early while it is null.
            PlayerMeta.Instance = new PlayerMeta();
            PlayerMeta.Instance.Initialize();

		    StoreManager.Instance.Products.UserPerformedPurchase();
            // Settings are loaded before MusicEnabled is read.
            GameSettings.LoadGameSettings();
            FSoundManager.isMuted = false;
            FSoundManager.Init();
            if (GameSettings.MusicEnabled)
            {
                MusicManager.PlayMusic();
            }
            
		    
            GameObjectHook.AddComponent<CampaignManager>();
			VersionUpdater.CheckVersionUpdateActionRequired();

            // The first page is picked in priority order: the Facebook login screen, then the
            // intro tutorial, then a pending update notice, and finally the start page.
            if (!PlayerMeta.Instance.FacebookLoginScreenPassed)
            {
                GoToPage(FlowGamePageType.FacebookLoginView, new FacebookLoginViewModel());
            }
            else if (!PlayerMeta.Instance.IntroTutorialPassed)
            {
                GoToPage(FlowGamePageType.IntroTutorialView, new IntroTutorialViewModel());
            }
            else
            {
                var updateNotificationType = UpdateNotifier.GetUpdateNotificationType();

                if (updateNotificationType.HasValue)
                {
                    GoToPage(FlowGamePageType.UpdateNotificationView, new UpdateNotificationViewModel(updateNotificationType.Value));
                }
                else
                {
                    GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
                }
                
            }
        	
            Debug.Log("Flurry -> Is first session: " + setIsFirstSession());
		    // This is true when the first available pack has no completed levels, or when reading
		    // the packs throws, for example on an empty pack list. Only then is the
		    // FirstSessionLength timer started.
		    isFirstSession = setIsFirstSession();
		    if (isFirstSession)
		    {
                Debug.Log("Flurry -> Starting first session lenght");
                FlurryWrapper.StartTimedEvent("FirstSessionLength");
		    }
		    
		}

        void getFacebookFriends()
        {
            if (!String.IsNullOrEmpty(PlayerMeta.Instance.FacebookId) && PlayerMeta.Instance.AcceptedFacebookConnection)
            {
                PlayerMeta.Instance.GetFacebookFriends(null, () =>
                {

                    if (!FacebookHelper.Instance.Initialized)
                    {
                        FacebookHelper.Instance.initFinishedAction = () => getFacebookFriends();
                    }
                    
                });
            }
            
        }
        private bool isFirstSession;
        /// <summary>
        /// Computes the value without storing it. Any exception counts as a first session.
        /// </summary>
        private bool setIsFirstSession()
		{
            try
            {
                var lp = ColorGraphGenerator.GetAvailablePacks();
                	return lp[0].CompletedLevels <= 0;	
            }
            catch (Exception)
            {
                return true;
            }
			
		}

		private void CheckForPreviousCrashes()
		{
		}

		private void OnDestroy()
		{
		    FlurryWrapper.Stop();
		}

        void OnApplicationPause(bool pauseStatus)
        {
            // Storage is saved before the guard, so it is persisted on every pause, even during a
            // Facebook login or achievement authentication.
            SecureStorage.Save();
            // While any of these holds, the first-session event stays open and is ended on a later
            // pause instead.
            if (FacebookHelper.Instance.IsLogginIn || PlayerMeta.Instance == null || PlayerMeta.Instance.AchievementManager.IsAuthentificating) return;
            if (isFirstSession)
            {
                // The flag is cleared before logging, so the event is ended at most once per run,
                // even if logging fails.
                isFirstSession = false;
                try
                {
                    FlurryWrapper.EndTimedEvent("FirstSessionLength", null);
                    LevelPack lastPack = null;

                    // Keeps the last pack in list order that has progress, not the pack with the
                    // most levels. With completed counts 5, 0 and 2, the third pack is chosen.
                    foreach (var packObj in ColorGraphGenerator.GetAvailablePacks())
                    {
                        if (packObj.CompletedLevels > 0)
                        {
                            lastPack = packObj;
                        }
                    }

                    // Jumps to the catch block, which reports the first pack at level 0.
                    if (lastPack == null) throw new NullReferenceException();


                    Debug.Log("Flurry -> First session level: " + lastPack.Name + " " + lastPack.CompletedLevels);
                    FlurryWrapper.LogEvent("FirstSessionLevel", new Dictionary<string, string>() 
                    { 
                        {"LevelCode", String.Format("P{0}_L{1}", lastPack.Id, lastPack.CompletedLevels.ToString())},
                        {"Pack", lastPack.Name},
                        {"Level", lastPack.CompletedLevels.ToString()}
                    }); 
                }

                catch (Exception)
                {
                    Debug.Log("Flurry -> First session level: 1 0");
                    FlurryWrapper.LogEvent("FirstSessionLevel", new Dictionary<string, string>() 
                    { 
                        {"LevelCode", String.Format("P{0}_L{1}", ColorGraphGenerator.GetAvailablePacks()[0].Id, "0")},
                        {"Pack", ColorGraphGenerator.GetAvailablePacks()[0].Name},
                        {"Level", "0"}
                    }); 
                }
            }
        }

        void OnApplicationQuit()
        {
            SecureStorage.Save();
        }

        public void FixMysteryiOSProgressBug()
        {
        }

        public void SetCloudContext(string userId)
        {
            // cloudManager is filled by Zenject. When it is null, these cloud methods return
            // without doing anything.
            if (cloudManager != null)
            {
                cloudManager.SetUserContext(userId);
            }
        }

        public void PullCloudData(string userId, Action completedPullAction = null)
        {
            Debug.Log("FlowGameMain -> Pulling Cloud with fb id: " + PlayerMeta.Instance.FacebookId);
            if (cloudManager == null)
            {
                Debug.Log("FlowGameMain -> Cloud manager is null");
            }
            if (cloudManager != null)
            {
                cloudManager.PullData(userId, completedPullAction);
            }
        }

        public void AddEvent(WCEvent wcEvent)
        {
            if (cloudManager == null)
            {
                Debug.Log("FlowGameMain -> Cloud manager is null");
            }
            if (cloudManager != null)
            {
                // The event is tagged with PlayerMeta's FacebookId, not a parameter, so
                // PlayerMeta.Instance must already be set.
                cloudManager.AddEvent(wcEvent, PlayerMeta.Instance.FacebookId);
            }
        }

        public void ResetCloudProgress(string userId)
        {
            if (cloudManager != null)
            {
                cloudManager.ResetCloud(userId);
            }
        }

        public void GetFacebookFriendsProgress(string id, List<FacebookUser> friends, Action<List<FacebookUser>> findFriendsOnServerSuccessAction, Action findFriendsFailed)
        {
            if (cloudManager != null)
            {
                cloudManager.GetFacebookFriendsProgress(id, friends, findFriendsOnServerSuccessAction, findFriendsFailed);
            }
        }

		public void GoToPage(FlowGamePageType pageType, BaseViewModel viewModel)
		{
		    // By default the new page starts on top.
		    GoToPage(pageType, viewModel, true);
		}

	    public void GoToPage(FlowGamePageType pageType, BaseViewModel viewModel, bool startsOnTop)
		{
			// The class name comes from the enum member's name, so StartPageView resolves to
			// "ColorFlowGame.Views.StartPageView". Each page type therefore needs a matching
			// BaseView subclass in that namespace with a parameterless constructor.
			var viewReference = "ColorFlowGame.Views." + pageType;
            Debug.Log("Creating view of type: " + viewReference);
			var type = Type.GetType(viewReference);

			var view = Activator.CreateInstance(type) as BaseView;
		    // The current top scene is recorded as the caller before SetScene replaces it.
		    view.SetCallingFromView(FSceneManager.Instance.TopScene());
			
			if (view != null)
			{
				// The view model is attached before SetScene and view.Start, so the view can read
				// it. viewModel.Initialize runs only after the view has started, and is skipped
				// when the model is null.
				view.ViewModel = viewModel;
				FSceneManager.Instance.SetScene(view, startsOnTop);
                view.Start();

                 if (viewModel != null)
				{
					viewModel.Initialize();
				}
			}

		}

	    public void QuitGame()
	    {
	        Application.Quit();
	    }

	    public static FlowGameMain Instance;

	    private void loadFonts()
        {
            loadFonts(Theme.Instance.ActionManFont              , 0.0f, 0.0f);
            loadFonts(Theme.Instance.NixieOneFont               , 0.0f, 0.0f);
            loadFonts(Theme.Instance.RootkitFont                , 0.0f, 0.0f);
            loadFonts(Theme.Instance.RootkitBigFont, 0.0f, 0.0f);
            loadFonts(Theme.Instance.RootkitXXLFont, 0.0f, 0.0f);
        }

        /// <summary>
        /// The font name doubles as the element name. The atlas path adds Futile.resourceSuffix,
        /// for example "_Scale2", so the font matches the chosen resolution.
        /// </summary>
        private void loadFonts(string fontName, float offsetX, float offsetY)
        {
            Futile.atlasManager.LoadFont(fontName, fontName, "Atlases/" + fontName + Futile.resourceSuffix, offsetX, offsetY);
        }

        void initializeFutile()
        {
            // All tweens default to linear easing, and a new tween on a property that is already
            // animating removes the running one.
            Go.defaultEaseType = GoEaseType.Linear;
            Go.duplicatePropertyRule = GoDuplicatePropertyRuleType.RemoveRunningProperty;
            // Any device whose model name contains "iPad" uses native size and lerps to the native
            // texture.
            bool usesNativeSize = UnityEngine.SystemInfo.deviceModel.Contains("iPad");
            bool shouldLerpToNativeTexture = usesNativeSize;
            FutileParams fparams = new FutileParams(false, false,  true, shouldLerpToNativeTexture);
            
            // add the iPhone resolutions
            fparams.AddResolutionLevel(480.0f, 1.0f, 2.0f, "_Scale2");
            // The arguments are the maximum screen length, the display scale, the resource scale
            // and the asset suffix. A 960-pixel screen, for example, gets display scale 2 and
            // "_Scale2" assets.
            fparams.AddResolutionLevel(800.0f, 1.66f, 2.0f, "_Scale2");
            fparams.AddResolutionLevel(960.0f, 2.0f, 2.0f, "_Scale2");
            fparams.AddResolutionLevel(1136.0f, 2.36f, 2.0f, "_Scale2");
            fparams.AddResolutionLevel(2210.0f, 3.0f, 4.0f, "_Scale4");
            fparams.AddResolutionLevel(2560.0f, 4.5f, 4.0f, "_Scale4");

            // add the iPad resolutions
            fparams.AddResolutionLevel(1024.0f, 2.13f, 2.0f, "_Scale2");
            fparams.AddResolutionLevel(1280.0f, 2.66f, 2.0f, "_Scale2");
            fparams.AddResolutionLevel(1920.0f, 4.0f, 4.0f, "_Scale4");
            fparams.AddResolutionLevel(2048.0f, 4.26f, 4.0f, "_Scale4");

            // Places (0,0) at the centre of the screen.
            fparams.origin = new Vector2(0.5f,0.5f);
            Futile.instance.Init (fparams);
            // Atlases are loaded after Init, once Futile is set up. Fonts are loaded last.
            Futile.atlasManager.LoadAtlas("Atlases/Elements");
            Futile.atlasManager.LoadAtlas("Atlases/Achievements");
            Futile.atlasManager.LoadAtlas("Atlases/Misc");
            Futile.atlasManager.LoadAtlas("Atlases/Mask");
            Futile.atlasManager.LoadAtlas("Atlases/Fonts");
            Futile.atlasManager.LoadAtlas("Atlases/FontsExtended");
            loadFonts(); }
	    /// <summary>
	    /// Both fields are set by Zenject injection, not in Start.
	    /// </summary>
	    [Inject]
        public CloudManager cloudManager;
        [Inject]
	    public LanguageManagerWrapper LanguageManagerWrapper;
	}
}
