/*
 * Plays the game through a GameHost from the start page. The constructor reaches that page on a
 * fresh boot by skipping login and pressing Ok three times through the tutorial. Tests tap and
 * drag at screen coordinates, then check the top scene's type name (top), the in-game view model
 * (game), saved scores, or whether a node of some type appears anywhere on the Futile stage
 * (shown). Several tests register scores or jump to a level through FlowGameMain.GoToPage rather
 * than tapping their way there.
 */
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using UnityEngine;
using Xunit;

/// <summary>
/// The play jobs from the start page: packs, levels, playing and solving, the chart, the first
/// pack's suggestions, the last level's next pack, the new-pack teaser and the time trial.
/// </summary>
public class JobsPlayTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test boots its own host.
	/// </summary>
	readonly GameHost mHost = new GameHost();

	public JobsPlayTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		mHost.Boot();
		mHost.TapLabel("Not now");
		for (int i = 0; i < 3; i++) { mHost.Wait(2); mHost.TapLabel("Ok"); }
		mHost.Wait(3);
	}

	string top() { return FSceneManager.Instance.TopScene().GetType().Name; }

	/// <summary>
	/// Casts the top scene to InGameView, so calling it while another page is on top throws.
	/// </summary>
	InGameViewModel game() { return ((InGameView)FSceneManager.Instance.TopScene()).InGameViewModel; }

	/// <summary>
	/// Opens Packs, then taps the screen centre, where the first pack's button sits.
	/// </summary>
	void openFirstPack()
	{
		mHost.TapLabel("Packs"); mHost.Wait(3);
		mHost.Tap(0, 0); mHost.Wait(3);
	}

	[Fact]
	public void PackListOpensFreePackRefusesLockedOneAndGoesBack()
	{
		openFirstPack();
		Assert.Equal("PackLevelsView", top());
		// This point goes back one page: from the levels to the pack list, and later from the pack
		// list to the start page.
		mHost.Tap(-106, 211); mHost.Wait(2);
		Assert.Equal("PackListView", top());
		// Dragging left brings the next pack, which is locked, to the centre; tapping it opens an
		// InfoPopup instead of its levels.
		mHost.Drag(100, 0, -100, 5); mHost.Wait(2);
		mHost.Tap(0, 0); mHost.Wait(2);
		Assert.Equal("InfoPopup", top());
		mHost.TapLabel("Ok"); mHost.Wait(2);
		mHost.Tap(-106, 211); mHost.Wait(2);
		Assert.Equal("StartPageView", top());
	}

	[Fact]
	public void LevelPageScrollsRefusesLockedLevelAndOpensLevelOne()
	{
		openFirstPack();
		// After a drag to the next page of levels, the same point holds a locked level, so the tap
		// leaves the page unchanged. Dragging back puts level 1 there.
		mHost.Drag(100, 0, -100, 5); mHost.Wait(2);
		mHost.Tap(-75, 95); mHost.Wait(2);
		Assert.Equal("PackLevelsView", top());
		mHost.Drag(-100, 0, 100, 5); mHost.Wait(2);
		mHost.Tap(-75, 95); mHost.Wait(3);
		Assert.Equal("InGameView", top());
		Assert.Equal(1, game().Level);
	}

	[Fact]
	public void SolvingLevelOneByDragsScoresEarnsAnAchievementAndOffersNextAndReplay()
	{
		bool high;
		var pack = ColorGraphGenerator.GetAvailablePacks()[0];
		// Levels 2 to 15 are scored Perfect beforehand, so level 1 is the only one of the first
		// fifteen left when it is solved below.
		for (int l = 2; l <= 15; l++) PlayerMeta.Instance.RegisterScore(pack, l, LevelScoreType.Perfect, 1, out high);
		openFirstPack();
		mHost.Tap(-75, 95); mHost.Wait(3);
		var g = game().GraphViewModel;
		// A single drag colours node 1 blue; the tap at (0, -216) then restarts the level,
		// bringing moves back to 0.
		mHost.Drag(-56, 13, -54, 90);
		Assert.Equal((ColorCode?)ColorCode.Blue, g.FlowGraph.Nodes.First(n => n.Tag == "1").Color.CurrentColor);
		mHost.Tap(0, -216);
		Assert.Equal(0, g.FlowGraph.Moves);
		// This point opens the colour chart, and (-130, -230) closes it again.
		mHost.Tap(106, 206); mHost.Wait(1);
		Assert.Equal("ColorChartPopup", top());
		mHost.Tap(-130, -230); mHost.Wait(1);
		// Four numbers per drag (start x, y, end x, y), so 32 numbers give 8 drags. That matches
		// the 8 best moves asserted below.
		float[] path = { -56, 13, -54, 90, -56, 90, 56, 92, 56, 90, 54, 13, 56, 13, 0, -25, 0, -25, -56, -63, -56, -63, -54, -140, -56, -140, 56, -138, 56, -140, 54, -63 };
		for (int i = 0; i < path.Length; i += 4) mHost.Drag(path[i], path[i + 1], path[i + 2], path[i + 3]);
		mHost.Wait(2);
		Assert.Equal("AchievementPopup", top());
		Assert.Equal(8, PlayerMeta.Instance.GetScore(pack.Name, 1).BestMoves);
		// Replay sets moves back to 0, and the tap at (110, -216) then moves on to level 2.
		Assert.True(mHost.TapLabel("Replay")); mHost.Wait(2);
		Assert.Equal(0, game().GraphViewModel.FlowGraph.Moves);
		mHost.Tap(110, -216); mHost.Wait(3);
		Assert.Equal(2, game().Level);
	}

	[Fact]
	public void TappingTheEmptyGoalOfLevelThreeShowsTheNoDragSuggestion()
	{
		var pack = ColorGraphGenerator.GetAvailablePacks()[0];
		FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(pack, 3, GameMode.FreePlay));
		mHost.Wait(3);
		// On level 3, a tap on the empty goal node with no drag brings up the no-drag suggestion
		// somewhere on the stage.
		mHost.Tap(0, -120); mHost.Wait(1);
		Assert.True(shown<NoDragMarkedNodesSuggestion>(Futile.stage));
	}

	[Fact]
	public void SecondPackLevelOnePlaysItsDemoMovesAndRestoresTheBoard()
	{
		SuggestionsManager.sShowSuggestionCount[SuggestionType.Spartaaa] = 1; // as on a fresh launch
		var pack = ColorGraphGenerator.GetAvailablePacks()[1];
		FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(pack, 1, GameMode.FreePlay));
		var g = game().GraphViewModel.FlowGraph;
		var mixed = g.GetNode("5").Color;
		var start = mixed.CurrentColor;
		int changes = 0;
		// Counts colour changes on node 5. The demo must change the colour at least once, yet
		// leave it and the move count as they were.
		mixed.PropertyChanged += (s, e) => changes++;
		mHost.Wait(5);
		Assert.True(shown<SpartaSuggestion>(Futile.stage));
		Assert.NotEqual(0, changes);
		Assert.Equal(start, mixed.CurrentColor);
		Assert.Equal(0, g.Moves);
	}

	[Fact]
	public void TimeTrialAdvancesOnASolvedLevelAndEndsWithTheBestScoreListed()
	{
		// A fresh time-trial pack and a fixed random seed make the first trial level predictable,
		// so the single drag below can solve it.
		ColorGraphGenerator.TimeTrialPack = new LevelPack(0, "Time Trial", "", "", 0, false, DesignerDefinitions.GetLevelLoader("TimeTrialPackDefinitions"), "");
		Random.InitState(35);
		mHost.TapLabel("Time trial"); mHost.Wait(3);
		mHost.TapLabel("30 seconds"); mHost.Wait(3);
		// One continuous drag through all nine points, which solves the first level and advances
		// to level 2.
		mHost.Drag(-56, 13, -54, 90, 56, 92, 54, 13, 0, -25, -56, -63, -54, -140, 56, -138, 54, -63); mHost.Wait(1);
		Assert.Equal(2, game().Level);
		// Waiting out the rest of the 30 seconds ends the trial with one level done. Screen()
		// lists visible labels in quotes.
		mHost.Wait(27);
		Assert.Contains("\"You completed 1 levels in 30 seconds\"", mHost.Screen());
		Assert.Contains("\"New record!\"", mHost.Screen());
		Assert.Equal(1, PlayerMeta.Instance.GetTimeTrialScore(GameMode.TimeTrial30Seconds));
		mHost.TapLabel("Done"); mHost.Wait(3);
		Assert.Equal("TimeTrialView", top());
		Assert.True(shown<FLabel>(Futile.stage, "1 levels completed"));
	}

	[Fact]
	public void SolvingTheFirstPacksLastLevelOffersTheNextPack()
	{
		bool high;
		var pack = ColorGraphGenerator.GetAvailablePacks()[0];
		// Levels 1 to 44 are scored first, so level 45 is the pack's last unsolved level when it
		// is solved.
		for (int l = 1; l < 45; l++) PlayerMeta.Instance.RegisterScore(pack, l, LevelScoreType.Perfect, 1, out high);
		FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(pack, 45, GameMode.FreePlay));
		mHost.Wait(3);
		// Each multi-point drag is one stroke; these six strokes solve level 45.
		mHost.Drag(0, -15, -52, 7, -98, 57, -60, 95, 2, 105, 60, 95, 100, 55);
		mHost.Drag(2, 33, -40, 55, -98, 57, -40, 55, 2, 33, 42, 55, 100, 55);
		mHost.Drag(0, -15, -50, -43, -96, -73, -108, -117, -78, -155);
		mHost.Drag(0, -115, -28, -153, -78, -155);
		mHost.Drag(0, -115, 30, -79, 98, -75, 108, -121);
		mHost.Drag(0, -115, -32, -81, -96, -73, -50, -43, 0, -15, 50, -43, 98, -75, 30, -79, 0, -115, 36, -155, 82, -155);
		mHost.Wait(2);
		Assert.True(mHost.TapLabel("Next pack")); mHost.Wait(3);
		// Next pack opens the pack with Id 2 at level 1.
		Assert.Equal(2, game().Pack.Id);
		Assert.Equal(1, game().Level);
	}

	[Fact]
	public void AnUpgradingPlayerGetsTheNewPackTeaserWhoseTapOffersTheXmasPack()
	{
		// Reboots the same host as an upgrading player. Deleting the stored flag makes the Xmas
		// pack feature count as not yet shown.
		EngineLoop.Reset();
		UpdateNotifier.IsNewInstall = false;
		SecureStorage.DeleteKey("UpdateFeatureShown.XmasPackAdded");
		mHost.Boot(); mHost.Wait(3);
		mHost.TapLabel("Packs"); mHost.Wait(3);
		Assert.True(shown<NewPackNotification>(Futile.stage));
		// The teaser sits at this point on the pack list; tapping it opens a confirmation that
		// names the Xmas Pack.
		mHost.Tap(0, -45); mHost.Wait(2);
		Assert.Equal("ConfirmationPopup", top());
		Assert.Contains("Xmas Pack", mHost.Screen());
	}

	/// <summary>
	/// Searches the tree depth first. Because &amp;&amp; binds tighter than ||, a node matches when
	/// it is a T (with the same text when text is given), and any container is searched whether or
	/// not it matched.
	/// </summary>
	static bool shown<T>(FContainer c, string text = null)
	{
		return c.children.Any(n => n is T && (text == null || (n as FLabel).text == text) || n is FContainer f && shown<T>(f, text));
	}
}
