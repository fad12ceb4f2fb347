/*
 * Shows a time-trial mode picker made of four localized buttons, one per time limit. Each button
 * carries an icon and the player's stored score for that mode. Taps, the back button and the
 * Escape key are not handled here: they only call RelayExecute on commands of the view model.
 * Start builds the page once. Being added to and removed from the stage starts and ends a timed
 * analytics event, and each mode choice is logged before its command runs.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;
using ColorFlowGame.ViewModels.Command;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class TimeTrialView : BaseView
	{
		public TimeTrialView () : base ()
		{

		}

		/// <summary>
		/// Casts the base ViewModel; if a different view model type was assigned this is null, and
		/// every command call below would throw.
		/// </summary>
		public TimeTrialViewModel TimeTrialViewModel
		{
			get{return ViewModel as TimeTrialViewModel;}
		}

		/// <summary>
		/// Only arriving from StartPageView gets a 0.3 s delayed transition in; from any other view
		/// the inherited TransitionOn is kept.
		/// </summary>
		protected override void OnCallingFromView ()
		{
			if (mCallingFromView is StartPageView)
			{
				TransitionOn = new FTransitionDelayedIn(this, 0.3f);
			}
		}

		public override void Start ()
		{
			base.Start();
			AddBackButton();
			// The back button and the Escape key in HandleUpdate both go to the same Back command.
			mBackButton.SignalRelease += delegate(FButton b) {
				TimeTrialViewModel.Back.RelayExecute();
			};
			AddChild(mBackButton);
			AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.Title"));

			addTimeTrialButtons();
		}
		
		public override void HandleUpdate ()
		{
			base.HandleUpdate();
			
			// GetKeyDown is true only in the frame the key goes down, so one press runs Back once;
			// presses while IsActive is false are ignored.
			if (IsActive && Input.GetKeyDown(KeyCode.Escape))
			{
				TimeTrialViewModel.Back.RelayExecute();
			}	
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			// Paired with EndTimedEvent under the same "TimeTrial" key in HandleRemovedFromStage,
			// so the event spans the time the page is on stage.
			FlurryWrapper.StartTimedEvent("TimeTrial");
		}
		
		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			FlurryWrapper.EndTimedEvent("TimeTrial", null);
		}
		
		private void addTimeTrialButtons()
		{
			// Buttons sit at multiples of 75 centred on zero: 1.5, 0.5, -0.5 and -1.5 times 75
			// give y = 112.5, 37.5, -37.5 and -112.5, shortest mode at the top.
			int y = 75;

			{
				// The score is read and formatted into the label once, here, so a score that
				// changes later shows only when the buttons are built again.
				LabelButton b30sec = getGameModeButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.30sec"),
													   "achievement_30sec",
													   PlayerMeta.Instance.GetTimeTrialScore(GameMode.TimeTrial30Seconds));
				b30sec.y = 1.5f * y;
				b30sec.SignalRelease += delegate(FButton b) {
					FlurryWrapper.LogEvent("TimeTrial.SelectMode", new Dictionary<string, string>{{"Time", "30sec"}});
					TimeTrialViewModel.GameModeSelected.RelayExecute(GameMode.TimeTrial30Seconds);
				};
				AddChild(b30sec);
			}

			{
				LabelButton b1min = getGameModeButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.1min"),
													  "achievements_1min",
													  PlayerMeta.Instance.GetTimeTrialScore(GameMode.TimeTrial1Minute));
				b1min.y = 0.5f * y;
				b1min.SignalRelease += delegate(FButton b) {
					FlurryWrapper.LogEvent("TimeTrial.SelectMode", new Dictionary<string, string>{{"Time", "1min"}});
					TimeTrialViewModel.GameModeSelected.RelayExecute(GameMode.TimeTrial1Minute);
				};
				AddChild(b1min);
			}

			{
				LabelButton b2mins = getGameModeButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.2min"),
													   "achievements_2min",
													   PlayerMeta.Instance.GetTimeTrialScore(GameMode.TimeTrial2Minutes));
				b2mins.y = -0.5f * y;
				b2mins.SignalRelease += delegate(FButton b) {
					FlurryWrapper.LogEvent("TimeTrial.SelectMode", new Dictionary<string, string>{{"Time", "2mins"}});
					TimeTrialViewModel.GameModeSelected.RelayExecute(GameMode.TimeTrial2Minutes);
				};
				AddChild(b2mins);
			}

			{
				LabelButton b4mins = getGameModeButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.4min"),
													   "achievements_4min",
													   PlayerMeta.Instance.GetTimeTrialScore(GameMode.TimeTrial4Minutes));
				b4mins.y = -1.5f * y;
				b4mins.SignalRelease += delegate(FButton b) {
					FlurryWrapper.LogEvent("TimeTrial.SelectMode", new Dictionary<string, string>{{"Time", "4mins"}});
					TimeTrialViewModel.GameModeSelected.RelayExecute(GameMode.TimeTrial4Minutes);
				};
				AddChild(b4mins);
			}
		}

		/// <summary>
		/// Lays out text right-aligned at x = 55 on a 145x35 red sprite, with a 40x40 icon at x =
		/// -45 and a score line below at y = -32. For a score of 12 that line reads "12 " followed
		/// by the localized suffix.
		/// </summary>
		private LabelButton getGameModeButton (string text, string icon, int highScore)
		{
			LabelButton button = new LabelButton(text);
			button.sprite.color = Theme.Instance.Red;
			button.sprite.height = 35f;
			button.sprite.width = 145f;
			button.label.alignment = FLabelAlignment.Right;
			button.label.scale = 1.1f;
			button.label.x = 55f;

			FSprite iconSprite = new FSprite(icon);
			iconSprite.width = 40f;
			iconSprite.height = 40f;
			iconSprite.x = -45f;
			button.AddChild(iconSprite);

			Controls.Label highscoreLabel = new Controls.Label(Theme.Instance.RootkitFont, string.Format("{0} {1}", highScore, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.TimeTrial.LevelsCompleted")));
			highscoreLabel.y = -32;
			highscoreLabel.x = -70;
			highscoreLabel.scale = 0.9f;
			highscoreLabel.alignment = FLabelAlignment.Left;

			button.AddChild(highscoreLabel);

			return button;
		}
	}
}
