/*
 * Gates and shows ads and grants hints as rewards. Awake makes this component the shared instance,
 * initializes AdColony and subscribes OnV4VCResult, so it must run before other code reads
 * Instance. Interstitials and free-hint videos go through AdColony zones, while rewarded
 * interstitials go through AppLovin and a net check. Every hint award is added through
 * StoreManager. AdColony video awards and share awards also store a timestamp, which GetFreeHints
 * uses to allow one free-hint award per 24 hours.
 */
using System;
using System.Linq;
using System.Globalization;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Views;

public class AdManager : MonoBehaviour
{
	#region Singleton
	public static AdManager Instance { get; private set; }
	#endregion
	
	private const string cLastShareForHintsKey = "LastShareForHintsKey";

	private InternetReachabilityVerifier internetReachabilityVerifier;

	public void Awake()
	{
		Debug.Log("AdManager Awake");
		// Each Awake overwrites Instance, so the last AdManager to wake is the one other code
		// reaches.
		Instance = this;

		//instantiate adcolony
		Debug.Log("AdManager -> Initializing AdColony");
		ADCAdManager.Instance.Initialize();

		//listen for adcolony's video events
		ADCAdManager.AddOnV4VCResultMethod(OnV4VCResult);

		// Keeps this object, and with it the V4VC subscription, alive across scene loads.
		DontDestroyOnLoad(this);
	}

	//Interstitial stuff

	public bool CanShowLevelInterstitial(GameMode gameMode, int packId, int level)
	{
		// Checks run in order and the first failing one returns false: no AdColony interstitial
		// ready, a mode other than NORMAL, any past purchase, or an ad already shown this session.
		// After that, a SessionLength of 180 or more is enough; otherwise at least 3 completed
		// levels are needed, e.g. 120 and 2 levels gives false.
		if (!CanShowInterstial())
		{
			return false;
		}

		//dont show in story packs
		if (gameMode != GameMode.NORMAL)
		{
			return false;
		}

		//never show if purchased
		if (StoreManager.Instance.Products.UserPerformedPurchase())
		{
			return false;
		}

		//oncel show per session
		if (FlurryWrapper.AddShown)
		{
			return false;
		}

		//always show after sessionlength
		if (FlurryWrapper.SessionLength >= 180f)
		{
			return true;
		}

		//otherwise only after 3 levels
		return FlurryWrapper.LevelsCompleted >= 3;
	}

	public bool CanShowInterstial()
	{
		return ADCAdManager.IsVideoAvailableByZoneKey(ADCVideoZoneKey.VideoInterstitial);
	}

	public void ShowInterstitial()
	{
		Debug.Log("AdManager -> ShowInterstitial");
		ADCAdManager.ShowVideoAdByZoneKey(ADCVideoZoneKey.VideoInterstitial, false, false);
	}

	//Reward
	public bool CanShowRewardInterstitial()
	{
		Debug.Log("AdManager -> CanShowRewardInterstitial HasNet: " + HasNet());
		Debug.Log("AdManager -> CanShowInterstial IsIncentInterstitialReady: " + AppLovin.IsIncentInterstitialReady());
		// The net check comes first, so AppLovin readiness alone never enables a rewarded
		// interstitial.
		return HasNet() && AppLovin.IsIncentInterstitialReady();
	}

	public void ShowRewardInterstitial()
	{
		Debug.Log("AdManager -> ShowRewardInterstitial");
		AppLovin.ShowRewardedInterstitial();
	}

	//Check Net Reachability

	public bool HasNet()
	{
		// The verifier is looked up in the scene; without one the device is treated as offline,
		// so rewarded interstitials are refused.
		if (internetReachabilityVerifier == null)
		{
			// The lookup is cached in the field, so the scene search repeats only while no
			// verifier has been found.
			internetReachabilityVerifier = FindObjectOfType<InternetReachabilityVerifier>();
		}
		if (internetReachabilityVerifier == null)
		{
			return false;
		}
		// Only NetVerified counts as online; any other status returns false.
		return (internetReachabilityVerifier.status == InternetReachabilityVerifier.Status.NetVerified);
	}

	public bool TimeSinceLastFreeHintsAwardElapsed()
	{
		// The result is in hours; with no stored award time it is float.MaxValue, so the first
		// request passes.
		double s = getTimeSinceLastShareForHints();
		Debug.Log("AdManager -> Time since last hint reward: " + Math.Round(s));

		// At least 24 hours must pass since the last recorded award, e.g. an award 23.5 hours ago
		// still blocks.
		return s >= 24;
	}

	//hints

	public bool CanViewAdForHints()
	{
		return ADCAdManager.IsVideoAvailableByZoneKey(ADCVideoZoneKey.GetFreeHints);
	} 

	public bool CanShareForHints()
	{
		return ADCAdManager.IsVideoAvailableByZoneKey(ADCVideoZoneKey.ShareOnFacebook);
	}

	public bool CanGetFreeHints() {
		return (CanViewAdForHints() || CanShareForHints());
	}

	public void GetFreeHints()
	{
		// The refusal dialog ends the call here; no ad is shown and nothing is recorded.
		if (!TimeSinceLastFreeHintsAwardElapsed())
		{
			DialogManager.Instance.SetLabel("OK", "Cancel", "OK");
			DialogManager.Instance.ShowSubmitDialog("You can only get 3 free hints once a day. Try again tomorrow or buy more hints!", 
			(result) => {});
			return;
		}

		Debug.Log("ADCAdManager -> Check free hints available:");
		// The video zone is preferred; its hints are granted later by OnV4VCResult, not here.
		if (ADCAdManager.IsVideoAvailableByZoneKey(ADCVideoZoneKey.GetFreeHints))
		{
			Debug.Log("Free hints available, showing video");
			ADCAdManager.ShowVideoAdByZoneKey(ADCVideoZoneKey.GetFreeHints, false, false);
		}
		else
		{
			Debug.Log("ADCAdManager -> Check free hints for sharing available:");
			if (ADCAdManager.IsVideoAvailableByZoneKey(ADCVideoZoneKey.ShareOnFacebook))
			{
				Debug.Log("Try Fb share:");
				// Sharing grants a fixed 3 hints, and only when the callback reports success; a
				// failed share leaves the daily timer untouched.
				FacebookHelper.Instance.ShareAppForHints((success) =>
				{
					if (success)
					{
						StoreManager.Instance.Products.IncrementHints(3);
						registerFreeHintsAwarded();
					}
				});
			}
			else
			{
				// Neither zone is ready, so the dialog tells the player whether the net is missing
				// or the option is just unavailable.
				if (!HasNet())
				{
					DialogManager.Instance.SetLabel("OK", "Cancel", "OK");
					DialogManager.Instance.ShowSubmitDialog("No internet connection. Please try again later.",
					(result) => { });
				}
				else
				{
					DialogManager.Instance.SetLabel("OK", "Cancel", "OK");
					DialogManager.Instance.ShowSubmitDialog("Option not available. Please try again later.",
					(result) => { });
				}
			}
		}
	}
	
	//-------------------------------------------------------------------
	//Private methods
	//-------------------------------------------------------------------

	private void netStatusChanged(InternetReachabilityVerifier.Status newStatus)
	{
		Debug.Log("InternetReachabilityVerifier.Status: " + newStatus);
		if (newStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			if (!AppLovin.HasPreloadedInterstitial()) AppLovin.PreloadInterstitial();
			if (!AppLovin.IsIncentInterstitialReady()) AppLovin.LoadRewardedInterstitial();
		}
	}

	//AppLovin events

	void onAppLovinEventReceived(string eventz) //THIS IS THE METHOD THAT RECEIVES CALLBACKS
	{

		//forget success/fail for now, it will always show if its loaded
		AndroidLogger.Log("APPLOVIN EVENT RECEIVED: " + eventz);

		if (FSceneManager.Instance.TopScene() is InGameView)
		{
			InGameView gv = (InGameView)FSceneManager.Instance.TopScene();

			if (eventz.Equals("HIDDENINTER"))
			{

			}
			else if (eventz.Equals("LOADFAILED"))
			{

				//Applovin is wayyy unreliable, and caching doesn't work all that well. 
				//we swallow any failed loads for checking if we can show due to it being unreliable.... 
				//leaving some possiblity that someone showing who we don't intend it to show for / showing more times than we want (max once per session).
			}

		}


		// Reward events carry fields split by '|': index 1 is the amount and index 2 the currency,
		// e.g. "REWARDAPPROVEDINFO|3.0|hints" gives 3 hints. The amount is parsed with the
		// invariant culture so a '.' decimal point reads the same on any locale, then truncated to
		// int.
		if (eventz.Contains("REWARDAPPROVEDINFO"))
		{
			char[] delim = { '|' };
			string[] splits = eventz.Split(delim);

			int amount = (int)double.Parse(splits[1], CultureInfo.InvariantCulture);
			string currency = splits[2];

			AndroidLogger.Log("Rewarded: " + amount + " " + currency);

			// Unlike the AdColony and share paths, this award records no time, so it does not
			// start the 24-hour wait.
			StoreManager.Instance.Products.IncrementHints(amount);
		}


		// After an interstitial is hidden, both AppLovin ad kinds are requested again so the next
		// ones can be ready.
		if (eventz.Equals("HIDDENINTER"))
		{
			AppLovin.PreloadInterstitial();
			AppLovin.LoadRewardedInterstitial();
		}
	}

	//Video Incentivized

	private void OnV4VCResult(bool success, String name, int amount) {
		// Only a successful view grants the amount AdColony reports and starts the 24-hour wait.
		if (success) {
			Debug.Log("AdManager -> V4VC SUCCESS: name = " + name + ", amount = " + amount );
			StoreManager.Instance.Products.IncrementHints(amount);
			registerFreeHintsAwarded();
		} else {
			Debug.LogWarning( "AdManager -> V4VC FAILED!" );
		}
	}


	//Facebook

	private double getTimeSinceLastShareForHints()
	{
		if (!SecureStorage.HasKey(cLastShareForHintsKey))
		{
			return float.MaxValue;
		}

		double lastShareTime = SecureStorage.GetFloat(cLastShareForHintsKey, 0);
		Debug.Log("FB -> Last app sharing time: " + lastShareTime);
		// Hours since DateTime.MinValue serve as an absolute clock in local time, matching what
		// registerFreeHintsAwarded stores.
		double now = (DateTime.Now - DateTime.MinValue).TotalHours;

		return now - lastShareTime;
	}

	private void registerFreeHintsAwarded()
	{
		// SecureStorage holds a float, so the hour count is narrowed from double before saving.
		float gameTime = (float)(DateTime.Now - DateTime.MinValue).TotalHours;
		Debug.Log("FB -> Setting last hint reward time: " + gameTime);
		SecureStorage.SetFloat(cLastShareForHintsKey, gameTime);
	}
}
