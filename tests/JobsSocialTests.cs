/*
 * Runs the settings, Facebook and cloud features against local data chosen through environment
 * variables. The constructor points COLORFLOW_PARSE_DATA and COLORFLOW_DATA at a new temporary
 * folder; user writes Facebook user files there, and boot names one through
 * COLORFLOW_FACEBOOK_USER before clearing prefs and starting a new host. login boots fresh storage
 * for a given id and waits for the login popup. settle and waitFor run frames with short sleeps so
 * cloud and avatar work can finish. Dispose logs out, resets avatars and colour-blind mode, and
 * restores the variables.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// Settings, Facebook login and logout, cloud sync and friends' progress, played from the start
/// with the Facebook and Parse stand-ins' settings.
/// </summary>
public class JobsSocialTests : IDisposable
{
	/// <summary>
	/// A new folder per test instance, so users and cloud data never carry over between tests.
	/// </summary>
	readonly string mDir = Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// The values from before the test, put back in Dispose.
	/// </summary>
	readonly string mParse = Environment.GetEnvironmentVariable("COLORFLOW_PARSE_DATA");
	readonly string mData = Environment.GetEnvironmentVariable("COLORFLOW_DATA");
	GameHost mHost;

	public JobsSocialTests()
	{
		Directory.CreateDirectory(mDir);
		Environment.SetEnvironmentVariable("COLORFLOW_PARSE_DATA", mDir);
		Environment.SetEnvironmentVariable("COLORFLOW_DATA", mDir);
	}

	public void Dispose()
	{
		settle();
		Facebook.Unity.FB.LogOut();
		FacebookAvatarManager.Instance.Reset();
		GameSettings.ColorBlindModeOn = false;
		Environment.SetEnvironmentVariable("COLORFLOW_PARSE_DATA", mParse);
		Environment.SetEnvironmentVariable("COLORFLOW_DATA", mData);
		Environment.SetEnvironmentVariable("COLORFLOW_FACEBOOK_USER", null);
	}

	[Fact]
	public void SettingsTogglesAreKeptForTheNextLaunch()
	{
		boot(null);
		toStartPage();
		mHost.TapLabel("Settings");
		mHost.Wait(1);
		// These two taps turn colour-blind mode on and sounds off, as the asserts below and after
		// the reboot check.
		mHost.Tap(0, 20);
		mHost.Wait(2);
		mHost.Tap(0, -80);
		mHost.Wait(2);
		Assert.False(GameSettings.SoundsEnabled);
		// With sounds off, PlaySound does not reach FSoundManager, so the last sound played is not
		// drop1.
		SoundManager.PlaySound("drop1");
		Assert.NotEqual("drop1", FSoundManager.LastSound);
		mHost.Key(KeyCode.Escape);
		Assert.IsType<StartPageView>(FSceneManager.Instance.TopScene());

		// The in-memory setting is flipped back before rebooting, so the false read afterward can
		// only come from what was saved.
		GameSettings.SoundsEnabled = true;
		EngineLoop.Reset();
		new GameHost().Boot();
		Assert.False(GameSettings.SoundsEnabled);
		Assert.True(GameSettings.ColorBlindModeOn);
	}

	[Fact]
	public void FacebookLoginSyncsAndLogoutForgetsFriends()
	{
		boot(null);
		mHost.TapLabel("Log in with Facebook");
		// With no user file set, login does not succeed: the label is still there to tap and the
		// login page stays on top.
		Assert.True(mHost.TapLabel("Log in with Facebook"));
		Assert.IsType<FacebookLoginView>(FSceneManager.Instance.TopScene());

		// Two users who list each other as friends. 2002 logs in first on its own storage, then
		// 1001 on a fresh one and sees 2002 as its only friend.
		user("1001", "2002");
		user("2002", "1001");
		login("2002");
		login("1001");
		Assert.Equal("2002", friends().Single().Id);
		// Waits until the avatar image has been loaded into the atlas under the player's avatar
		// URL.
		waitFor(() => Futile.atlasManager.DoesContainElementWithName(PlayerMeta.Instance.FacebookAvatarUrl));
		mHost.TapLabel("Ok");
		toStartPage();
		mHost.TapLabel("Settings");
		mHost.Wait(1);
		mHost.TapLabel("Log out");
		mHost.Wait(1);
		// Logging out clears the connection flag, and the friend list comes back empty.
		Assert.False(PlayerMeta.Instance.AcceptedFacebookConnection);
		Assert.Empty(friends());
	}

	[Fact]
	public void CloudEventsAreReplayedInASecondStorage()
	{
		user("1001");
		login("1001");
		var pack = ColorGraphGenerator.GetAvailablePacks()[0];
		solve(pack);
		StoreManager.Instance.Products.IncrementHints(3);
		// Waits until the score and the hint purchase have reached the cloud as at least two
		// events.
		waitFor(() => events("1001") >= 2);

		// Logging in again boots on cleared prefs, so the Perfect score and the 3 hints can only
		// come back by replaying the cloud events.
		login("1001");
		Assert.Equal(LevelScoreType.Perfect, PlayerMeta.Instance.GetScore(pack.Name, 1).Score);
		Assert.Equal(3, StoreManager.Instance.Products.Hints);
	}

	[Fact]
	public void FriendsProgressShowsOnPackAndLevelButtons()
	{
		user("2002", "1001");
		// 2002 boots without logging in and solves level 1; login(null) then logs in on that same
		// storage, so the solved level syncs to 2002's cloud data.
		boot("2002");
		solve(ColorGraphGenerator.GetAvailablePacks()[0]);
		login(null);
		user("1001", "2002");
		login("1001");
		mHost.TapLabel("Ok");
		FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel());
		mHost.Wait(1);
		var packs = (PackListView)FSceneManager.Instance.TopScene();
		// After 1001 logs in, the first pack's button lists 2002 as a friend with progress, and so
		// does a level button on that pack's page.
		Assert.Equal("2002", packs.PackButtons.Single(b => b.Pack.Id == 1).Friends.Single().Id);
		FlowGameMain.Instance.GoToPage(FlowGamePageType.PackLevelsView, new PackLevelsViewModel(packs.PackButtons[0].Pack));
		mHost.Wait(1);
		var levels = (PackLevelsView)FSceneManager.Instance.TopScene();
		Assert.Contains(levels.LevelButtons[1].Friends, f => f.Id == "2002");
	}

	void user(string id, params string[] friends)
	{
		// Builds the JSON by concatenation, so ids should not contain quotes. user("1001", "2002")
		// writes {"id":"1001","name":"U 1001","friends":[{"id":"2002","name":"F 2002"}]}.
		File.WriteAllText(Path.Combine(mDir, id + ".json"), "{\"id\":\"" + id + "\",\"name\":\"U " + id + "\",\"friends\":["
			+ string.Join(",", friends.Select(f => "{\"id\":\"" + f + "\",\"name\":\"F " + f + "\"}")) + "]}");
	}

	void boot(string id)
	{
		// Settling first lets the previous host's work end before the loop is reset and prefs are
		// cleared.
		settle();
		Facebook.Unity.FB.LogOut();
		FacebookAvatarManager.Instance.Reset();
		Environment.SetEnvironmentVariable("COLORFLOW_FACEBOOK_USER", id == null ? null : Path.Combine(mDir, id + ".json"));
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		mHost = new GameHost();
		mHost.Boot();
	}

	/// <summary>Logs in on the first page (of a fresh storage when id is given) and waits for the sync.</summary>
	void login(string id)
	{
		// A null id keeps the current host and its storage, and logs in there.
		if (id != null) boot(id);
		mHost.TapLabel("Log in with Facebook");
		waitFor(() => FSceneManager.Instance.TopScene() is ColorFlowGame.Views.Controls.FacebookLoginPopup);
		mHost.Wait(1);
	}

	void solve(LevelPack pack)
	{
		var graph = pack.GetGraph(1);
		// Setting moves to the level's best before EndLevel records a Perfect score for level 1
		// without playing it.
		graph.Moves = graph.Best;
		new GameStatus(graph, pack, 1, GameMode.FreePlay).EndLevel();
	}

	void toStartPage()
	{
		mHost.TapLabel("Not now");
		for (int i = 0; i < 3; i++)
		{
			mHost.Wait(2);
			mHost.TapLabel("Ok");
		}
		mHost.Wait(3);
	}

	static System.Collections.Generic.List<FacebookUser> friends()
	{
		System.Collections.Generic.List<FacebookUser> found = null;
		// The failure callback stands for "no friends" as an empty list. If neither callback runs
		// before returning, the result is null.
		PlayerMeta.Instance.GetFacebookFriends(f => found = f, () => found = new System.Collections.Generic.List<FacebookUser>());
		return found;
	}

	static int events(string id)
	{
		var cloud = Parse.ParseObject.GetQuery("UserProgress").WhereEqualTo("fbId", id).FirstAsync().Result;
		return cloud.Get<System.Collections.IList>("events").Count;
	}

	/// <summary>Lets the last scene's cloud and avatar work end before the next launch.</summary>
	void settle()
	{
		// At most 20 frames with 10 ms sleeps. This is skipped before the first boot, when no host
		// exists yet.
		for (int i = 0; i < 20 && mHost != null; i++)
		{
			mHost.Frame(1);
			Thread.Sleep(10);
		}
	}

	void waitFor(Func<bool> done)
	{
		// Up to 500 frames of about 10 ms each. The final assert fails the test if the condition
		// never came true.
		for (int i = 0; i < 500 && !done(); i++)
		{
			mHost.Frame(1);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}
}
