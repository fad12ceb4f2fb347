/*
 * Builds a static about screen of centred labels and link buttons. Releasing a button either opens
 * a web page or relays a command on the view model, and several of these also log an analytics
 * event. The view's time on stage is tracked as a timed analytics event that is opened when the
 * view is added and closed when it is removed.
 */
using UnityEngine;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.Views
{
    public class AboutView : BaseView
    {
        /// <summary>
        /// The view slides in upwards and slides out downwards, each over 0.3 seconds.
        /// </summary>
        public AboutView ()
        {
            TransitionOn = new FTransitionSlideIn(this, 0.3f, FTransitionDirection.Up);
            TransitionOff = new FTransitionSlideOut(this, 0.3f, FTransitionDirection.Down);
        }

        /// <summary>
        /// Returns null when the bound view model is not an AboutViewModel, so the handlers below
        /// assume the correct type is bound.
        /// </summary>
        public AboutViewModel AboutViewModel
        {
            get { return ViewModel as AboutViewModel;}
        }

        public override void Start ()
        {
            base.Start();

            AddBackground();
            mButtonsContainer = new FContainer();

            AddPageTitle(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.About.Title"));

            AddDoneButton();
            // The Done button runs the same Back command as the Escape key in HandleUpdate.
            mDoneButton.SignalRelease += b=> AboutViewModel.Back.RelayExecute();

            // Elements are stacked by y offset from the view centre, from 100 at the top down to
            // -150 for the feedback button.
            var l = new Label(Theme.Instance.RootkitBigFont, "Watercolors v1.2");
            l.y = 100f;
            l.scale = 1.2f;
            AddChild(l);
            RXWatcher.Watch(l);

            l = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.About.Powered"));
            l.y = 60f;
            AddChild(l);
            RXWatcher.Watch(l);

            l = new Label(Theme.Instance.RootkitBigFont, "Brightfield Studio");
            l.y = 40f;
            AddChild(l);
            RXWatcher.Watch(l);

            var l2 = new LabelButton("http://www.brightfield.example");
            // Hiding the button's sprite leaves only its label as the touch target, so it looks
            // like a text link.
            l2.sprite.isVisible = false;
            l2.label.color = Theme.Instance.StoreButtonColor;
            l2.y = 20f;
            l2.SignalRelease += b=> Application.OpenURL("http://www.brightfield.example");
            AddChild(l2);
            RXWatcher.Watch(l2);

            // One handler is shared by the text button and the like button below, so both log the
            // same event and open the same page.
            FButton.ButtonSignalDelegate touchEndedOnFbUrl = b=>
            {
                FlurryWrapper.LogEvent("Goto_FBPage");
                Application.OpenURL("https://www.facebook.com/colorflowgameapp");
            };

            var l3 = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.About.Text"));
            l3.sprite.isVisible = false;
            l3.label.scale = 1.1f;
            l3.y = -30f;
            l3.SignalRelease += touchEndedOnFbUrl;
            AddChild(l3);
            RXWatcher.Watch(l3);

            var fbLikeButton = new FButton("fb-like");
            fbLikeButton.scale = 1;
            fbLikeButton.y = -70f;
            fbLikeButton.SignalRelease += touchEndedOnFbUrl;
            AddChild(fbLikeButton);
            RXWatcher.Watch(fbLikeButton);

            mSendFeedbackButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.About.Feedback"));
            mSendFeedbackButton.sprite.color = Theme.Instance.StoreButtonColor;
            mSendFeedbackButton.sprite.width = 140f;
            mSendFeedbackButton.sprite.height = 35f;
            mSendFeedbackButton.y = -150f;
            // The event is logged before the command runs, so it is recorded even if the command
            // then leaves this view.
            mSendFeedbackButton.SignalRelease += b=>
            {
                FlurryWrapper.LogEvent("SendFeendback");
                AboutViewModel.SendFeedback.RelayExecute();
            };
            AddChild(mSendFeedbackButton);

            AddChild(mButtonsContainer);
        }

        public override void HandleUpdate ()
        {
            base.HandleUpdate ();
            // IsActive keeps a view that is still on stage but not current from reacting to
            // Escape; in Unity the Android back key also arrives as Escape.
            if (IsActive && Input.GetKeyDown(KeyCode.Escape))
                AboutViewModel.Back.RelayExecute();
        }

        public override void HandleAddedToStage ()
        {
            base.HandleAddedToStage ();
            // Starts a timed event that HandleRemovedFromStage ends, so the recorded duration
            // covers the time the view is on stage.
            FlurryWrapper.StartTimedEvent("About");
        }

        public override void HandleRemovedFromStage ()
        {
            base.HandleRemovedFromStage ();
            FlurryWrapper.EndTimedEvent("About", null);
        }

        private FContainer mButtonsContainer;
        private LabelButton mSendFeedbackButton;
        private LabelButton mHowToPlayButton;
    }
}
