/*
 * Checks that every page type can be opened through the main controller and ends up as the top
 * scene. Each test starts from a reset engine loop, cleared preferences and a freshly booted host,
 * then runs two frames. The test builds a matching view model for each page, navigates, runs sixty
 * frames and compares the top scene's type name with the page name.
 */
using System;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// Pages and their commands, on a scene built and started as the host does it.
/// </summary>
public class UiTests
{
	public UiTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		new GameHost().Boot();
		frames(2);
	}

	[Fact]
	public void GoToPageOpensEveryPage()
	{
		// Pages that need a pack share the first available one; an empty pack list makes this
		// index throw.
		var pack = ColorGraphGenerator.GetAvailablePacks()[0];
		foreach (FlowGamePageType page in Enum.GetValues(typeof(FlowGamePageType)))
		{
			FlowGameMain.Instance.GoToPage(page, viewModelFor(page, pack));
			frames(60);
			// Passes only if each page's scene class is named exactly like its enum member.
			Assert.Equal(page.ToString(), FSceneManager.Instance.TopScene().GetType().Name);
		}
	}

	static BaseViewModel viewModelFor(FlowGamePageType page, LevelPack pack)
	{
		switch (page)
		{
			case FlowGamePageType.AboutView: return new AboutViewModel();
			case FlowGamePageType.FacebookLoginView: return new FacebookLoginViewModel();
			case FlowGamePageType.GameProgressView: return new GameProgressViewModel();
			case FlowGamePageType.GameSettingsView: return new GameSettingsViewModel();
			case FlowGamePageType.GraphEditorView: return new GraphEditorViewModel();
			case FlowGamePageType.HowToPlayView: return new HowToPlayViewModel();
			case FlowGamePageType.InGameView: return new InGameViewModel(pack, 1, GameMode.FreePlay);
			case FlowGamePageType.IntroTutorialView: return new IntroTutorialViewModel();
			case FlowGamePageType.PackLevelsView: return new PackLevelsViewModel(pack);
			case FlowGamePageType.PackListView: return new PackListViewModel();
			case FlowGamePageType.StartPageView: return new StartPageViewModel();
			case FlowGamePageType.StoreView: return new StoreViewModel();
			case FlowGamePageType.TimeTrialView: return new TimeTrialViewModel();
			case FlowGamePageType.UpdateNotificationView: return new UpdateNotificationViewModel(UpdateNotificationType.FREE_HINTS_ADDED);
		}
		// Any page type without a case lands here, so a new page fails the test until it is
		// mapped.
		throw new ArgumentException(page.ToString());
	}

	static void frames(int count)
	{
		// Each frame advances 1/60 s, so sixty frames simulate about one second.
		for (int i = 0; i < count; i++) EngineLoop.RunFrame(1f / 60f);
	}
}
