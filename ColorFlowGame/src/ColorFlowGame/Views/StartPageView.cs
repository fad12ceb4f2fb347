/*
 * When Start runs, the page builds the main menu: background, title, back button, then nine
 * LabelButtons, each bound to one StartPageViewModel command. Every press goes through
 * TryExecuteCommand and RelayExecute, so a command whose CanExecute is false does nothing. Menu
 * buttons also log an analytics event named after their row. A timed event stays open from the
 * moment the page is added to the stage until it is removed.
 */
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace ColorFlowGame.Views
{
	/// <summary>
	/// Main menu: one button per StartPageViewModel command, stacked down the page. The back
	/// arrow and Escape (Android's back key) quit the game.
	/// </summary>
	public class StartPageView : BaseView
	{
		private const float cRowStep = 42f;

		public StartPageView () : base ()
		{
			// Fades while the next page waits out its delayed entrance.
			TransitionOff = new FTransitionFadeOut(this, 0.3f);
		}

		public StartPageViewModel StartPageViewModel
		{
			get { return ViewModel as StartPageViewModel; }
		}

		public override void Start ()
		{
			base.Start();

			AddBackground();
			AddPageTitle("Watercolors");

			AddBackButton();
			mBackButton.SignalRelease += (FButton b) => TryExecuteCommand(() => StartPageViewModel.Back.RelayExecute());
			AddChild(mBackButton);

			var language = FlowGameMain.Instance.LanguageManagerWrapper;
			var vm = StartPageViewModel;
			// Rows 3, 7 and 8 show fixed English text instead of text looked up by a language key.
			addMenuButton(0, "FreePlay", language.GetTextForKey("SL.PackList.Title"), Theme.Instance.Green, vm.FreePlay);
			addMenuButton(1, "TimeTrial", language.GetTextForKey("SL.TimeTrial.Title"), Theme.Instance.Orange, vm.TimeTrial);
			addMenuButton(2, "HowToPlay", language.GetTextForKey("SL.HowToPlay.Title"), Theme.Instance.Blue, vm.HowToPlay);
			addMenuButton(3, "Designer", "Designer", Theme.Instance.Purple, vm.StartDesigner);
			addMenuButton(4, "Progress", language.GetTextForKey("SL.Progress.Title"), Theme.Instance.Green, vm.GoToAchievements);
			addMenuButton(5, "Settings", language.GetTextForKey("SL.Settings.Title"), Theme.Instance.Blue, vm.GoToSettings);
			addMenuButton(6, "About", language.GetTextForKey("SL.About.Title"), Theme.Instance.StoreButtonColor, vm.GoToAbout);
			addMenuButton(7, "SendLove", "Rate us", Theme.Instance.Red, vm.SendLove);
			addMenuButton(8, "SendLevels", "Send levels", Theme.Instance.Yellow, vm.SendLevels);
		}

		public override void HandleUpdate ()
		{
			base.HandleUpdate();

			// Checked every frame. Escape runs the same Back command as the back arrow, but only
			// while IsActive is true.
			if (IsActive && Input.GetKeyDown(KeyCode.Escape))
			{
				StartPageViewModel.Back.RelayExecute();
			}
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage();
			// Paired with EndTimedEvent in HandleRemovedFromStage, so the event spans the page's
			// time on stage.
			FlurryWrapper.StartTimedEvent("StartPage");
		}

		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage();
			FlurryWrapper.EndTimedEvent("StartPage", null);
		}

		/// <summary>
		/// Rows run down from just under the title line, cRowStep apart.
		/// </summary>
		private void addMenuButton (int row, string eventName, string text, Color color, ICommand command)
		{
			var button = new LabelButton(text);
			button.sprite.color = color;
			button.sprite.width = 160f;
			button.sprite.height = 35f;
			// With Futile's origin at the screen centre, halfHeight is the top edge. Row 0 sits
			// 100 below it, and row 8 sits 100 + 8 × 42 = 436 below it.
			button.y = Futile.screen.halfHeight - 100f - row * cRowStep;
			button.SignalRelease += (FButton b) => TryExecuteCommand(() =>
			{
				// The event name joins the page prefix and the row's eventName, for example
				// "StartPage.Designer", and is logged before the command runs.
				FlurryWrapper.LogEvent("StartPage." + eventName);
				command.RelayExecute();
			});
			AddChild(button);
		}
	}
}
