/*
 * Shows a one-time notification card picked by the view model's NotificationType over a
 * background. Only FREE_HINTS_ADDED fills the card; any other type leaves it empty. The free-hints
 * card has two buttons: one switches the exit transition to a delayed one and runs GoToStore, the
 * other removes the card and runs GotIt. Otherwise the view exits with the 0.5 s fade set in the
 * constructor.
 */
using ColorFlowGame.ViewModels;
using ColorFlowGame.ViewModels.Command;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.Views
{
	public class UpdateNotificationView : BaseView
	{
		public UpdateNotificationView () : base ()
		{
			TransitionOff = new FTransitionFadeOut(this, 0.5f);
		}

		public UpdateNotificationViewModel UpdateNotificationViewModel
		{
			get { return ViewModel as UpdateNotificationViewModel;}
		}

		public override void Start ()
		{
			base.Start();
			AddBackground();

			FContainer card = new FContainer();
			AddChild(card);

			if (UpdateNotificationViewModel.NotificationType == UpdateNotificationType.FREE_HINTS_ADDED)
			{
				freeHintsAddedNotification(card);
			}
		}

		/// <summary>
		/// The 0.1 s tween sets no properties, so it acts only as a delay before onComplete
		/// detaches the card.
		/// </summary>
		private void removeCard (FContainer card)
		{
			Go.to(card, 0.1f, new GoTweenConfig()
			      .setEaseType(GoEaseType.Linear)
			      .onComplete(delegate (AbstractGoTween t) {
				card.RemoveFromContainer();
			}));
		}

		private void freeHintsAddedNotification (FContainer card)
		{
			// Integer division puts the corner at (-117, 195) for these sizes, and the 235x390
			// rectangle is drawn from there.
			int width = 235;
			int height = 390;
			FDrawingSprite box = new FDrawingSprite("my-white");
			box.Clear();
			box.SetLineColor(Theme.Instance.LevelTextColor);
			box.SetLineJointStyle(FTDrawingJointStyle.MITER);
			box.SetLineThickness(3f);
			box.DrawRect(new UnityEngine.Vector2(-width/2, height/2), new UnityEngine.Vector2(width, height));
			// The frame is added to the view itself, not to card, so removeCard leaves it on
			// screen.
			AddChild(box);

			FSprite image = new FSprite("question_bubbles");
			image.y = 130;
			image.scale = 1.0f;
			card.AddChild(image);
			RXWatcher.Watch(image);

			Controls.Label infoTitle = new Controls.Label(Theme.Instance.RootkitBigFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.GetFreeHints"));
			infoTitle.color = Theme.Instance.LevelTextColor;
			infoTitle.scale = 1.15f;
			infoTitle.y = 60;
			card.AddChild(infoTitle);
			RXWatcher.Watch(infoTitle);

			Controls.Label infoTitle2 = new Controls.Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.LimitedOffer"));
			infoTitle2.color = Theme.Instance.TitleTextColor;
			infoTitle2.scale = 1.0f;
			infoTitle2.y = 40;
			card.AddChild(infoTitle2);
			RXWatcher.Watch(infoTitle2);

			Controls.Label infoBody = new Controls.Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.HintOffer"));
			infoBody.scale = 1.2f;
			infoBody.y = -23;
			card.AddChild(infoBody);
			RXWatcher.Watch(infoBody);

			LabelButton goToLink = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.BtnGoTo"), "btn", "btn-pressed");
			goToLink.sprite.color = Theme.Instance.HintsQuestionColor;
			goToLink.sprite.width = 135f;
			goToLink.sprite.height = 35f;
			goToLink.y = -95;
			goToLink.SignalRelease += delegate(FButton b) {
				// TransitionOff is replaced before the command runs, so any exit the command
				// causes uses the 0.5 s delayed out instead of the fade.
				TransitionOff = new FTransitionDelayedOut(this, 0.5f);
				UpdateNotificationViewModel.GoToStore.RelayExecute();
			};
			card.AddChild(goToLink);
			RXWatcher.Watch(goToLink);
			
			LabelButton gotIt = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.BtnGotIt"), "btn", "btn-pressed");
			gotIt.sprite.color = Theme.Instance.HintsQuestionColor;
			gotIt.sprite.width = 135f;
			gotIt.sprite.height = 35f;
			gotIt.y = -140;
			// The command runs at once; it does not wait for the 0.1 s delay in removeCard.
			gotIt.SignalRelease += delegate(FButton b) {
				removeCard(card);
				UpdateNotificationViewModel.GotIt.RelayExecute();
			};
			card.AddChild(gotIt);
			RXWatcher.Watch(gotIt);
		}
	}
}
