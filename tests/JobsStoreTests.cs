/*
 * Exercises the store from the start page. The constructor boots once on cleared prefs, marks
 * login and tutorial as passed, and relaunches so each test begins on StartPageView. tap presses a
 * label and waits; hints reads the hint count from StoreManager's products. Tests buy through the
 * test store's confirmation popups, then check the hint count, a new ProductManager's count and
 * pack locks, in some cases after a relaunch.
 */
using System;
using System.IO;
using System.Linq;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Views.Controls;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UnityEngine;
using Xunit;

/// <summary>
/// The store page, buying hints and packs through the test store, hints in a level, free hints and restore, from the start page.
/// </summary>
public class JobsStoreTests
{
	GameHost h;

	public JobsStoreTests()
	{
		PlayerPrefs.DeleteAll();
		launch();
		PlayerMeta.Instance.FacebookLoginScreenPassed = true;
		PlayerMeta.Instance.IntroTutorialPassed = true;
		launch();
	}

	void launch()
	{
		EngineLoop.Reset();
		h = new GameHost();
		h.Boot();
		h.Frame(2);
	}

	static string page() => FSceneManager.Instance.TopScene().GetType().Name;

	static int hints() => StoreManager.Instance.Products.Hints;

	void tap(string label, float wait = 1f)
	{
		Assert.True(h.TapLabel(label), label);
		h.Wait(wait);
	}

	[Fact]
	public void StorePageBuysHintsOnYesAndGoesBackWhereItCameFrom()
	{
		tap("Packs");
		tap("More levels");
		Assert.Equal("StoreView", page());
		// Cancel on the 5-hint offer buys nothing. Ok on the 20-hint offer adds 20, and a new
		// ProductManager reads the same 20 back from storage.
		tap("*5 hints");
		tap("Cancel");
		Assert.Equal(0, hints());
		tap("*20 hints");
		tap("Ok");
		Assert.Equal(20, hints());
		Assert.Equal(20, new ProductManager().Hints);
		Assert.Contains("\"20 hints\"", h.Screen());
		tap("Done");
		// Done goes back to the pack list, where the store was opened from.
		Assert.Equal("PackListView", page());
	}

	[Fact]
	public void StoreThatDoesNotAnswerOffersRetry()
	{
		// A product list the store never filled: the page times out as on a device with no store.
		StoreManager.Instance.Products = new ProductManager();
		tap("Packs");
		// The longer wait lets the store page give up loading so that Retry is offered; Retry
		// shows the loading text again.
		tap("More levels", 6);
		tap("Retry");
		Assert.Contains("Loading the store...", h.Screen());
	}

	[Fact]
	public void ALockedPackIsBoughtFromThePackListAndStaysBought()
	{
		var grid = ColorGraphGenerator.freePacks[2];
		// freePacks[2] has 45 levels, so opening level 45 puts the player on its last level.
		// Solving it then offers Select pack.
		Assert.Equal(45, grid.LevelCount);
		FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new ColorFlowGame.ViewModels.InGameViewModel(grid, 45, GameMode.FreePlay));
		h.Wait(3);
		h.Drag(-20, -125, -60, -123, -58, -85, -20, -83, -18, -45, -60, -43, -58, -5, 0, 35, 60, 75);
		h.Drag(20, -125, 60, -123, 58, -85, 20, -83, 18, -45, 60, -43, 58, -5, 0, 35, -60, 75);
		h.Wait(2);
		tap("Select pack", 3);
		var pack = ColorGraphGenerator.paidPacks["Pelmebex.WaterColors.ColorsFrenzy"];
		// The drag brings the paid pack into view. Cancel on its offer leaves it listed but still
		// locked, and Ok unlocks it.
		h.Drag(100, 0, -120, 0); h.Wait(1);
		tap("Colors Frenzy");
		tap("Cancel");
		Assert.True(ColorGraphGenerator.GetAvailablePacks().Contains(pack) && pack.IsLocked);
		tap("Colors Frenzy");
		tap("Ok");
		Assert.Equal("PackListView", page());
		Assert.False(pack.IsLocked);
		// After a relaunch, GetAvailablePacks loads the packs again and the pack stays unlocked.
		launch();
		ColorGraphGenerator.GetAvailablePacks();
		Assert.False(pack.IsLocked);
	}

	[Fact]
	public void AHintIsBoughtAndSpentInALevel()
	{
		tap("Packs", 3);
		h.Tap(0, 0);
		h.Wait(3);
		h.Tap(-75, 95);
		h.Wait(3);
		Assert.Equal("InGameView", page());
		// With no hints, the first tap on the hint button shows the free-hints notice. After the
		// store round trip, the next tap opens the hint popup.
		tap("0 x");
		Assert.Equal("FreeHintsNotification", page());
		tap("Get more levels");
		Assert.Equal("StoreView", page());
		tap("Done");
		Assert.Equal("InGameView", page());

		tap("0 x");
		Assert.Equal("AnimatedTipPopup", page());
		tap("Unlock");
		tap("*5 hints");
		tap("Ok");
		Assert.Equal(5, hints());
		// Buying 5 hints and unlocking one leaves 4. The unlocked hint's card starts animating,
		// and a HintUsed event is saved for the cloud.
		tap("Unlock");
		Assert.Equal(4, hints());
		Assert.True(Hint.IsHintUnlocked(1, 0, 0));
		var card = ((FScrollContainer)((FContainer)FSceneManager.Instance.TopScene()).children.Single(c => c is FScrollContainer)).contentContainer.children.OfType<AnimatedTipCard>().Single();
		Assert.True(card.Animation.GraphView.Cursor.isVisible);
		var events = new EventStore();
		events.Load();
		Assert.Contains(events.GetEvents(), e => e is HintUsed);
	}

	[Fact]
	public void FreeHintsComeOnceADayForAFacebookShare()
	{
		var user = Path.GetTempFileName();
		// The user file says the user can share. The first tap on 3 hints grants them; a second
		// tap right after shows an InfoPopup and adds nothing.
		File.WriteAllText(user, "{\"id\":\"s1\",\"name\":\"Ann Lee\",\"canShare\":true}");
		Environment.SetEnvironmentVariable("COLORFLOW_FACEBOOK_USER", user);
		try
		{
			tap("Packs");
			tap("More levels");
			tap("3 hints");
			Assert.Equal(3, hints());
			tap("3 hints");
			Assert.Equal("InfoPopup", page());
			Assert.Equal(3, hints());
		}
		finally
		{
			// Clears the variable and deletes the file even when an assert fails, so later tests
			// see no Facebook user.
			Environment.SetEnvironmentVariable("COLORFLOW_FACEBOOK_USER", null);
			File.Delete(user);
		}
	}

	[Fact]
	public void RestorePurchasesFromSettingsAsksTheStore()
	{
		tap("Settings");
		var output = new StringWriter();
		var stdout = Console.Out;
		// Console output is captured because the test store only logs the restore request; the
		// original writer is put back in finally.
		Console.SetOut(output);
		try { tap("Restore purchases"); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("TestStoreManager.RestorePurchases", output.ToString());
	}
}
