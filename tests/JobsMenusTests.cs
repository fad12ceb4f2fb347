/*
 * Drives the game through GameHost to check which page opens at launch and where the start page's
 * buttons lead. The constructor clears PlayerPrefs once; launch then resets the engine loop and
 * boots a new host without clearing prefs, so flags saved in one launch decide the next launch's
 * first page. page reads the top scene's type name, and tap presses a labelled control and
 * advances time. Shown replaces Social.Active for one test and records which social screens were
 * asked for.
 */
using System;
using System.Linq;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Controls;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// The first pages and the start page's menu, played from the start as the host does it.
/// </summary>
public class JobsMenusTests
{
	/// <summary>
	/// Replaced by every launch, so tap and the other helpers always act on the latest boot.
	/// </summary>
	GameHost h;

	public JobsMenusTests()
	{
		PlayerPrefs.DeleteAll();
		launch();
	}

	void launch()
	{
		EngineLoop.Reset();
		h = new GameHost();
		h.Boot();
		h.Frame(2);
	}

	static string page()
	{
		return FSceneManager.Instance.TopScene().GetType().Name;
	}

	/// <summary>
	/// The label is passed as the assert message, so a failed tap names the label that was not
	/// found before the host is advanced by wait.
	/// </summary>
	void tap(string label, float wait = 1f)
	{
		Assert.True(h.TapLabel(label), label);
		h.Wait(wait);
	}

	[Fact]
	public void FirstLaunchOpensThePageTheSavedStateCallsFor()
	{
		// On empty prefs the first page is the Facebook login page, and it is the only child on
		// the stage.
		Assert.Equal("FacebookLoginView", page());
		Assert.Single(Futile.stage.children);
		// Each passed flag is set and then relaunched, showing that the saved state alone moves
		// the first page from login to tutorial to start page.
		PlayerMeta.Instance.FacebookLoginScreenPassed = true;
		launch();
		Assert.Equal("IntroTutorialView", page());
		PlayerMeta.Instance.IntroTutorialPassed = true;
		launch();
		Assert.Equal("StartPageView", page());
	}

	[Fact]
	public void NoLoginGoesOnToTheTutorialAndIsRemembered()
	{
		// Skipping login stores that step as passed, so a relaunch opens the tutorial again rather
		// than the login page.
		tap("Not now");
		Assert.Equal("IntroTutorialView", page());
		launch();
		Assert.Equal("IntroTutorialView", page());
	}

	[Fact]
	public void TutorialCardsStepOnOkToTheStartPage()
	{
		tap("Not now");
		// Each Ok steps to the next card, and the expected order is HowToPlayCard5 then
		// HowToPlayCard2; a third Ok with a longer wait leaves for the start page, and the
		// relaunch shows that this was saved.
		foreach (var card in new[] { "HowToPlayCard5", "HowToPlayCard2" })
		{
			tap("Ok", 2);
			Assert.Equal(card, ((FContainer)FSceneManager.Instance.TopScene()).children.OfType<HowToPlayCard>().Single().GetType().Name);
		}
		tap("Ok", 3);
		Assert.Equal("StartPageView", page());
		launch();
		Assert.Equal("StartPageView", page());
	}

	[Fact]
	public void UpdateNoticeIsShownOnceAndLeadsToTheStoreAndToTheStartPage()
	{
		// Just after a fresh launch, no update notice type is pending.
		Assert.Null(UpdateNotifier.GetUpdateNotificationType());
		// A player from before the notice: past login and tutorial, nothing shown yet.
		PlayerPrefs.DeleteAll();
		// The passed flags are written straight into secure storage under PlayerMeta's keys, so
		// the relaunch treats this as an existing player.
		SecureStorage.Initialize();
		SecureStorage.SetInt(PlayerMeta.cFacebookLoginKey, 1);
		SecureStorage.SetInt(PlayerMeta.cIntroTutorialKey, 1);
		// Marking the install as not new is what makes the update notice show on the next launch.
		UpdateNotifier.IsNewInstall = false;
		launch();
		Assert.Equal("UpdateNotificationView", page());
		tap("Go to store");
		Assert.Equal("StoreView", page());
		tap("Done");
		Assert.Equal("StartPageView", page());
		// The second relaunch lands on the start page, so the notice is shown only once.
		launch();
		Assert.Equal("StartPageView", page());
		// The free-hints notice is opened directly through GoToPage; its Got it button also
		// returns to the start page.
		FlowGameMain.Instance.GoToPage(FlowGamePageType.UpdateNotificationView, new UpdateNotificationViewModel(UpdateNotificationType.FREE_HINTS_ADDED));
		h.Wait(1);
		tap("Got it");
		Assert.Equal("StartPageView", page());
	}

	[Fact]
	public void StartPageButtonsOpenTheirPages()
	{
		toStartPage();
		// Each pair is a button label and the page type it should open. After each one, the test
		// returns to the start page with GoToPage and waits, so every button is tapped on a fresh
		// start page.
		foreach (var (label, to) in new[] { ("Packs", "PackListView"), ("Time trial", "TimeTrialView"), ("How to play", "HowToPlayView"), ("Designer", "GraphEditorView"), ("Progress", "GameProgressView"), ("Settings", "GameSettingsView"), ("About", "AboutView") })
		{
			tap(label);
			Assert.Equal(to, page());
			FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
			h.Wait(1);
		}
		// Rate us opens the platform's store link, which Application.LastOpenedURL records; Escape
		// on the start page then quits.
		tap("Rate us");
		Assert.Equal(Assets.FlowColor.Sources.Utils.Platform.StoreLink, Application.LastOpenedURL);
		h.Key(KeyCode.Escape);
		Assert.True(Application.HasQuit);
	}

	[Fact]
	public void HowToPlayCardsSwipeAndAnimate()
	{
		toStartPage();
		tap("How to play");
		// The cards are read from the scroll container's content, in the order they are laid out.
		var cards = ((FScrollContainer)((FContainer)FSceneManager.Instance.TopScene()).children.Single(c => c is FScrollContainer)).contentContainer.children.Cast<HowToPlayCard>().ToList();
		Assert.True(cards[0].Animation.GraphView.Cursor.isVisible);
		// A leftward drag of 150 moves on to the second card. After the wait, only the card in
		// view has its cursor animating.
		h.Drag(50, 0, -150, 0);
		h.Wait(2);
		Assert.False(cards[0].Animation.GraphView.Cursor.isVisible);
		Assert.True(cards[1].Animation.GraphView.Cursor.isVisible);
		// This point returns to the start page here, as the same tap does on the pack pages.
		h.Tap(-106, 211);
		h.Wait(1);
		Assert.Equal("StartPageView", page());
	}

	[Fact]
	public void ProgressButtonsAskSocialToShowThem()
	{
		toStartPage();
		tap("Progress");
		// The real platform is kept and put back after the two taps, so later tests use it again.
		var social = Social.Active;
		var shown = new Shown();
		Social.Active = shown;
		tap("Leaderboards");
		tap("Achievements");
		Social.Active = social;
		// Calls grows one letter per request, so "LA" means leaderboards were shown first and
		// achievements second.
		Assert.Equal("LA", shown.Calls);
		tap("Done");
		Assert.Equal("StartPageView", page());
	}

	[Fact]
	public void AboutLinksOpenTheirAddresses()
	{
		toStartPage();
		tap("About");
		tap("http://www.brightfield.example");
		Assert.Equal("http://www.brightfield.example", Application.LastOpenedURL);
		tap("Like us on Facebook!");
		Assert.StartsWith("https://www.facebook.com/", Application.LastOpenedURL);
		tap("Send feedback");
		Assert.StartsWith("mailto:", Application.LastOpenedURL);
		tap("Done");
		Assert.Equal("StartPageView", page());
	}

	/// <summary>
	/// Marks login and tutorial as passed, then relaunches so the test starts on the start page.
	/// </summary>
	void toStartPage()
	{
		PlayerMeta.Instance.FacebookLoginScreenPassed = PlayerMeta.Instance.IntroTutorialPassed = true;
		launch();
	}

	/// <summary>
	/// Records only the two Show calls, as the letters L and A; reporting does nothing and
	/// localUser is null.
	/// </summary>
	class Shown : ISocialPlatform
	{
		public string Calls = "";
		public ILocalUser localUser => null;
		public void ReportProgress(string id, double progress, Action<bool> callback) { }
		public void ReportScore(long score, string board, Action<bool> callback) { }
		public void ShowAchievementsUI() { Calls += "A"; }
		public void ShowLeaderboardUI() { Calls += "L"; }
	}
}
