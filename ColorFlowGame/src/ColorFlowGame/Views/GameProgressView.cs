/*
 * Shows a progress menu: background, title, a done button, and two buttons that lead to
 * leaderboards and achievements. Each of the two buttons logs a FlurryWrapper event, then runs its
 * view-model command. The done button and the Escape key both run Back. A timed analytics event
 * spans the time the view is on stage.
 */
using System;
using ColorFlowGame.ViewModels;
using UnityEngine;

using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.Views
{
	public class GameProgressView : BaseView
	{
		public GameProgressView()
		{
			
			// The view slides up on entry and down on exit, each over 0.3 seconds.
			TransitionOn  = new FTransitionSlideIn(this, 0.3f, FTransitionDirection.Up);
			TransitionOff = new FTransitionSlideOut(this, 0.3f, FTransitionDirection.Down);
		}
		
		public GameProgressViewModel GameProgressViewModel
		{
			get { return this.ViewModel as GameProgressViewModel; }
		}

		public override void Start ()
		{
			base.Start();

			this.AddBackground();
			
			this.AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Progress.Title"));
			
			this.AddDoneButton();
			
			// mDoneButton is created by AddDoneButton, so this subscription must come after that
			// call.
			mDoneButton.SignalRelease += (FButton b) =>
			{
				GameProgressViewModel.Back.RelayExecute();
			};

            addProgressButtons();
		}
		
		public override void HandleUpdate()
		{
			base.HandleUpdate();
			
			// The IsActive check makes Escape run Back only while this view is the active one.
			if(this.IsActive ==  true && Input.GetKeyDown(KeyCode.Escape))
			{
				GameProgressViewModel.Back.RelayExecute();	
			}
			
		}
		
		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();
			// Started here and ended in HandleRemovedFromStage under the same key, so the event
			// measures time on stage.
			FlurryWrapper.StartTimedEvent("Game.Progress");
		}
		
		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			FlurryWrapper.EndTimedEvent("Game.Progress", null);
		}

        void addProgressButtons()
        {
            // The two buttons are placed at +37.5 and -37.5, half a gap above and below the
            // centre.
            var GAP = 75;

            var leaderBoardButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Progress.Leaderboards"));

            leaderBoardButton.sprite.color = Theme.Instance.Green;
            leaderBoardButton.y = +1 * GAP * 0.5f;

            // The label is right-aligned and moved to x = 60, and the icon is added at x = -55, so
            // the icon sits left of the text inside the 140-wide button.
            leaderBoardButton.label.alignment = FLabelAlignment.Right;

            leaderBoardButton.sprite.height = 35;
            leaderBoardButton.sprite.width = 140;
            leaderBoardButton.label.scale = 1.1f;

            leaderBoardButton.label.x = 60;

            // The analytics event is logged before the view-model command runs.
            leaderBoardButton.SignalRelease += (FButton b) =>
            {
                FlurryWrapper.LogEvent("Game.Progress.Leaderboards");
                GameProgressViewModel.GoToLeaderboards.RelayExecute();
            };

            // The icon is a child of the button, so it moves with it.
            FSprite starSprite = new FSprite("star_filled_small");
            starSprite.width = 20;
            starSprite.height = 20;
            starSprite.x = -55;

            leaderBoardButton.AddChild(starSprite); 


            AddChild(leaderBoardButton);



            var achievementsButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Progress.Achievements"));

            achievementsButton.sprite.color = Theme.Instance.Green;
            // Mirrors the leaderboard button below the centre line with the same styling.
            achievementsButton.y = -1 * GAP * 0.5f;

            achievementsButton.label.alignment = FLabelAlignment.Right;


            achievementsButton.sprite.height = 35;
            achievementsButton.sprite.width = 140;
            achievementsButton.label.scale = 1.1f;

            achievementsButton.label.x = 60;

            achievementsButton.SignalRelease += (FButton b) =>
            {
                FlurryWrapper.LogEvent("Game.Progress.Achievements");
                // Routes through the view-model command; the view itself does not navigate.
                GameProgressViewModel.GoToAchievements.RelayExecute();
            };

            FSprite achievementsSprite = new FSprite("achievements");
            achievementsSprite.width = 20;
            achievementsSprite.height = 20;
            achievementsSprite.x = -55;

            achievementsButton.AddChild(achievementsSprite); 

            AddChild(achievementsButton);

        }

	}
}
