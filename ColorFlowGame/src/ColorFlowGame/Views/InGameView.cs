/*
 * Runs the in-game screen of a colour-flow puzzle: it builds the heads-up layout (title, level
 * label, divider lines, bottom action buttons and four counters), hosts a ColorGraphView that
 * draws the board, and forwards presses to commands on InGameViewModel and its GraphViewModel.
 * Start lays out the screen, creates and pushes the first board, then calls Bind, which links the
 * graph view to its model and attaches to the current GameStatus events. A GraphViewModel change
 * swaps in a new board with a slide, and a goal event opens an end-of-level, achievement or
 * time-trial popup. Each popup is shown with DisableScene, and its close handlers call
 * EnableScene. HandleUpdate drives the countdown in timed modes, the idle glow on the hints button
 * and the counters, while interfaceLocked and mTimeTrialEnded carry state between these paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Controls;
using System.Linq;
using ColorFlowGame.Views.Command;
using ColorFlowGame.ViewModels;
using UniRx;



namespace ColorFlowGame.Views
{
    /// <summary>
    /// The in-game screen. ViewModel must be an InGameViewModel before Start runs, since addButtons
    /// and repositionButtons read its GameMode without a null check.
    /// </summary>
    public class InGameView : BaseView
    {
        /// <summary>
        /// True while a Facebook login and cloud sync started from the end popup is in progress.
        /// The popup's Next, Replay, Login and tap-outside handlers return early while it is set.
        /// The login failure callback and syncFinished clear it.
        /// </summary>
        private bool interfaceLocked = false;
        /// <summary>
        /// The board view currently shown. transitionBetweenLevels replaces it on each level
        /// change, so closures that must act on a particular board take a local copy of it.
        /// </summary>
        private ColorGraphView mGraphView;
        private Label mLevelLabel;
        private Label mFpsLabel;
        /// <summary>
        /// Level number of the board last shown. It stays 0 until the first GraphViewModel change,
        /// which is what lets transitionBetweenLevels skip the slide for the first board.
        /// </summary>
        private int mOldLevel;

        /// <summary>
        /// Time.time of the last multi-touch event. It starts at 0, so before the first touch the
        /// 10 second idle check in HandleUpdate is measured from the start of the game clock, not
        /// from when this view opened.
        /// </summary>
        private float mLastTouchTime;

        private FButton mNextButton;
        private FButton mRefreshButton;
        private FButton mUndoButton;
        private FButton mHintsButton;
        /// <summary>
        /// Endless ping-pong scale tween on the glow sprite behind the hints button. It is paused,
        /// played and rewound from HandleUpdate, and destroyed and set to null when the view leaves
        /// its container.
        /// </summary>
        private GoTween mHintsOuterGlow;
        private FButton mPrevButton;
        private FButton mColorChartButton;
        private FSprite mLevelCompletedOrPerfect;
        private FButton mSwipesButton;
        private FButton mBestSwipesButton;
        private FButton mObjectiveCompletedButton;
        private FButton mCompletedPercentageButton;
        /// <summary>
        /// The GameStatus instance whose events currently point at this view's handlers, kept so
        /// they can be detached from that exact object later.
        /// </summary>
        private GameStatus mOldGameStatusValue;
        private AnimatedTipPopup mTipsPopup;
        /// <summary>
        /// Set when showTips pushes the tips popup and cleared when it is dismissed by a tap
        /// outside. A Hints change rebuilds the popup only while this is true.
        /// </summary>
        private bool mTipsPopupVisible;
        private LevelScoreSprite mScoreSprite;
        /// <summary>
        /// Game-clock time at Start. Both the expiry check and the countdown text measure elapsed
        /// time from here, not from HandleEnter.
        /// </summary>
        private float mStartTime;
        /// <summary>
        /// Latched to true once the time limit passes. Only checkTimerExpired assigns it, so for
        /// the rest of this view's life the timer text shows "00:00" and a solved level no longer
        /// auto-advances.
        /// </summary>
        private bool mTimeTrialEnded;
        /// <summary>
        /// Timer tween that plays the tick-tock sound shortly before the limit. It stays null in
        /// Zen mode.
        /// </summary>
        private GoTween mTimeTrialEndingSound;
        private LevelScoreType tempScore;
        private bool tempIsLastInPackage;

        /// <summary>
        /// The content container is created here so that it exists before Start fills it. It is
        /// attached to this view only near the end of Start.
        /// </summary>
        public InGameView()
        {
            ContentContainer = new FContainer();
        }

        /// <summary>
        /// Typed access to ViewModel. The as-cast gives null when no model is set or when it is of
        /// another type. Start and Bind check for that, but most other handlers dereference it
        /// directly.
        /// </summary>
        public InGameViewModel InGameViewModel
        {
            get
            {
                return this.ViewModel as InGameViewModel;
            }
        }

        public FContainer ContentContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Adds the current board to the content container and, if it has a slide-in, starts it.
        /// The slide-in is told to end in the Active state. With no TransitionOn the view is simply
        /// added and its State is left as it was.
        /// </summary>
        public void PushGraphScene()
        {
            ContentContainer.AddChild(mGraphView);
            if (mGraphView.TransitionOn != null)
            {
                mGraphView.State = FSceneState.TransitionOn;
                mGraphView.TransitionOn.Start();
                mGraphView.TransitionOn.NewState = FSceneState.Active;
            }
        }

        /// <summary>
        /// Removes the current board, either at once or after its slide-out ends. In the animated
        /// case the removal runs in a completion callback, so the board is still on screen when
        /// this method returns.
        /// </summary>
        public void PopGraphScene()
        {
            if (mGraphView.TransitionOff != null)
            {
                mGraphView.State = FSceneState.TransitionOff;
                mGraphView.TransitionOff.Start();
                // The view is captured here because mGraphView may be replaced before the
                // transition completes, as transitionBetweenLevels does. The callback must remove
                // the old view, not the new one.
                var graph = mGraphView;
                // Input stays off until the slide-out ends, so the board can't be touched
                // mid-transition.
                DisableScene();
                // A handler is added on each call. transitionBetweenLevels builds a fresh
                // FTransitionSlideOut before every call, so each slide-out object carries a single
                // handler.
                mGraphView.TransitionOff.SignalTransitionComplete += delegate (object s, EventArgs e)
                {
                    graph.RemoveFromContainer();
                    EnableScene();
                };
            }
            else
            {
                mGraphView.RemoveFromContainer();
            }
        }

        /// <summary>
        /// Re-enables the whole in-game content and the board together. It pairs with DisableScene
        /// around popups and board transitions.
        /// </summary>
        public void EnableScene()
        {
            ContentContainer.IsEnabled = true;
            mGraphView.IsEnabled = true;
        }

        /// <summary>
        /// Turns off the content container and the current board together. mGraphView must already
        /// exist, because it is dereferenced here.
        /// </summary>
        public void DisableScene()
        {
            ContentContainer.IsEnabled = false;
            mGraphView.IsEnabled = false;
        }

        /// <summary>
        /// The order matters here. Labels and buttons must exist before their reposition calls. The
        /// board must be created before DisableScene, which touches it. Bind runs last, because it
        /// only wires the graph view model when mGraphView is set.
        /// </summary>
        public override void Start()
        {
            base.Start();

            mStartTime = Time.time;

            // AddBackground comes from the base view. The next two lines take the background it
            // creates and put it under ContentContainer instead.
            AddBackground();

            // The background is moved into ContentContainer so it is enabled and disabled with the
            // rest of the in-game content.
            mBackground.RemoveFromContainer();
            ContentContainer.AddChild(mBackground);

            // The three divider lines are placed relative to the screen's half height, so they
            // frame the counter row and the bottom button bar at any screen size.
            addCanvasDelimiters();
            addLabels();
            repositionLabels();
            addButtons();
            repositionButtons();

            // The first board is created here. Later boards come from transitionBetweenLevels.
            mGraphView = new ColorGraphView();
            // The first board has no slide-in. The level zoom transition, when present, animates
            // the whole view instead.
            mGraphView.TransitionOn = null;
            mGraphView.Start();

            // When opened from a level button, that button is brought to the front for the zoom
            // transition. The scene stays disabled until the transition re-enables it.
            if (InGameViewModel != null && InGameViewModel.Param is LevelButton)
            {
                (InGameViewModel.Param as LevelButton).MoveToFront();
                DisableScene();
            }

            // The content container joins this view only after all its children are in place and
            // the board exists.
            AddChild(ContentContainer);

            // With TransitionOn cleared above, this only adds the first board to the container.
            PushGraphScene();

            // Bind attaches view models and GameStatus events. It relies on the board created
            // above.
            Bind();

            // Clears any lock left from an earlier login attempt, so a restarted view accepts
            // popup input.
            interfaceLocked = false;
        }

        /// <summary>
        /// Detaches this view from the GameStatus it was listening to, so events raised after the
        /// view is gone do not reach its handlers.
        /// </summary>
        public override void HandleRemovedFromContainer()
        {
            base.HandleRemovedFromContainer();

            if (InGameViewModel != null)
            {
                unBindOldGameStatus();
            }

            // Tweens are destroyed when the view leaves its container. Otherwise the endless glow
            // tween would keep running against sprites that are gone.
            UniformOuterGlowPulse.Instance.Stop();
            if (mHintsOuterGlow != null)
            {
                mHintsOuterGlow.destroy();
                mHintsOuterGlow = null;
            }
        }

        /// <summary>
        /// Binding runs once from Start, after base.Bind. The level zoom-in is set only when the
        /// screen was opened from PackLevelsView with a LevelButton as the parameter, so other
        /// entry points show no zoom.
        /// </summary>
        override protected void Bind()
        {
            base.Bind();

            if (mCallingFromView is PackLevelsView && InGameViewModel != null && InGameViewModel.Param is LevelButton)
            {
                TransitionOn = new FTransitionLevelZoomIn(this, InGameViewModel.Param as LevelButton, 0.5f);
            }

            if (mGraphView != null && InGameViewModel != null)
            {


                Debug.Log("Calling from: " + mCallingFromView);
                Debug.Log("Calling with param: " + InGameViewModel.Param);
                // Hands the board its model. Later level changes reassign this in
                // ViewModelPropertyChanged.
                mGraphView.ViewModel = InGameViewModel.GraphViewModel;
                // Tips popup changes are routed into the same handler as the screen's own property
                // changes. That is why the Hints case below reads TipsPopupViewModel.
                InGameViewModel.TipsPopupViewModel.PropertyChanged += this.ViewModelPropertyChanged;
                // The old GameStatus handlers are removed before new ones are attached, so
                // repeated Bind calls or status changes never leave duplicate or stale
                // subscriptions.
                unBindOldGameStatus();
                bindGameStatus();

                // Fills the title, level label and score sprite for the level the model starts on.
                updateLevelInfo();
            }
        }



        /// <summary>
        /// Receives property changes from InGameViewModel and, through Bind, from
        /// TipsPopupViewModel. Cases are matched by property name only, so the same names from
        /// either source take the same path.
        /// </summary>
        override protected void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChanged(sender, e);
            if (e.PropertyName == "GraphViewModel")
            {
                Debug.Log(InGameViewModel);
                // The swap must come before the assignment below. transitionBetweenLevels sends
                // the old board off with its old model and puts a fresh ColorGraphView in
                // mGraphView, so the new model goes to the incoming board.
                transitionBetweenLevels();
                mGraphView.ViewModel = InGameViewModel.GraphViewModel;
                updateLevelInfo();
            }

            if (e.PropertyName == "GameStatus")
            {
                // A new GameStatus replaces the old one in the model. Handlers move from the
                // remembered instance to the new one.
                unBindOldGameStatus();
                bindGameStatus();
            }

            if (e.PropertyName == "Hints")
            {
                Debug.Log("InGameViewModel.TipsPopupViewModel -> Hints changed");
                // Tips are re-shown only if the popup is currently visible and there is at least
                // one hint, so a hints update never opens the popup on its own.
                if (InGameViewModel.TipsPopupViewModel.Hints != null && InGameViewModel.TipsPopupViewModel.Hints.Count>0
                    && mTipsPopupVisible)
                {
                    showTips();
                }
            }
        }

        /// <summary>
        /// Runs when the screen is entered. Zen mode has no time limit, so it schedules nothing.
        /// </summary>
        public override void HandleEnter()
        {
            base.HandleEnter();

            if (InGameViewModel.GameMode == GameMode.ZenMode)
                return;

            // The tick-tock sound is scheduled 5.1 seconds before the time limit, e.g. 60 - 5.1 =
            // 54.9 s for the one-minute mode. The tween has no properties, so it acts only as a
            // timer on this view.
            mTimeTrialEndingSound = Go.to(this, (getTimeTrialMins() * 60) - 5.1f, new GoTweenConfig()
                    .onComplete(t => MusicManager.PlayTicTac()));
        }

        /// <summary>
        /// Runs before the screen is left. A board slide-out that is still running is stopped here.
        /// </summary>
        public override void HandleBeforeExit()
        {
            base.HandleBeforeExit();

            if (mGraphView.TransitionOff != null)
            {
                mGraphView.TransitionOff.Stop();
            }

            // Cancels the pending tick-tock timer so it can't fire after leaving the screen. It is
            // null in Zen mode, where no timer is scheduled.
            if (mTimeTrialEndingSound != null)
                mTimeTrialEndingSound.destroy();

            // Stops the tick-tock sound in case it has already started, because destroying the
            // timer only prevents a sound that has not yet begun.
            MusicManager.StopTicTac();
        }

        /// <summary>
        /// Each multi-touch stamps the time that HandleUpdate uses to hold the hints glow back.
        /// </summary>
        public override void HandleMultiTouch(FTouch[] touches)
        {
            base.HandleMultiTouch(touches);
            mLastTouchTime = Time.time;
        }

        /// <summary>
        /// Restarts the level through the graph model's command. The refresh button, both replay
        /// buttons and the repeat-level button all call this. The button argument is not used.
        /// </summary>
        void RefreshButtonSignalRelease (FButton button)
        {
            InGameViewModel.GraphViewModel.RestartLevel.RelayExecute();
        }

        void UndoButtonSignalRelease (FButton button)
        {
            InGameViewModel.GraphViewModel.UndoMove.RelayExecute();
        }

        /// <summary>
        /// Logs the chart view under a level code built from pack id and level, e.g. pack 3 level 7
        /// gives "P3_L7". It then opens a 220 by 300 colour chart popup placed at the button's
        /// position.
        /// </summary>
        void ColorChartButtonButtonSignalRelease(FButton button)
        {
            string eventName = "InGame.ColorChart";
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
            eventParams.Add("Pack", InGameViewModel.Pack.Name);
            eventParams.Add("Level", InGameViewModel.Level.ToString());
            FlurryWrapper.LogEvent(eventName, eventParams);

            ColorChartPopup popup = new ColorChartPopup(220, 300, button.GetPosition());
            DisableScene();
            FSceneManager.Instance.PushScene(popup);
            // A tap outside the chart turns off its touch input, pops it and hands input back to
            // the board.
            popup.OnClickedOutsidePopup += delegate(object s, EventArgs ev)
            {
                popup.DisableMultiTouch();
                FSceneManager.Instance.PopScene(popup);
                EnableScene();
            };
        }

        /// <summary>
        /// Next, Prev, NextPackage and SelectPackage are thin relays to the view model's commands.
        /// Both the bottom bar and the end popups use them.
        /// </summary>
        void HandleNextButtonRelease(FButton button)
        {
            InGameViewModel.Next.RelayExecute();
        }

        void HandlePrevButtonRelease(FButton button)
        {
            InGameViewModel.Prev.RelayExecute();
        }

        void HandleNextPackageButtonRelease(FButton button)
        {
            InGameViewModel.NextPackage.RelayExecute();
        }

        void HandleSelectPackageButtonRelease(FButton button)
        {
            InGameViewModel.SelectPackage.RelayExecute();
        }

        /// <summary>
        /// Only buttons are moved on resize. The labels, divider lines and counters keep the
        /// positions set in Start.
        /// </summary>
        public override void HandleResize(bool wasResizedDueToOrientationChange)
        {
            repositionButtons();
        }

        /// <summary>
        /// Per-frame work. The key checks are gated on IsActive, so they do nothing while another
        /// scene is on top.
        /// </summary>
        public override void HandleUpdate()
        {
            if (IsActive && Input.GetKeyDown(KeyCode.Escape))
            {
                goBack();
            }
            // These are keyboard shortcuts. E returns to the designer, and Minus or 0 scale every
            // node position by 0.98 or back by 1/0.98, shrinking or enlarging the board about its
            // origin.
            if (IsActive && Input.GetKeyDown(KeyCode.E))
            {
                InGameViewModel.BackToDesigner.RelayExecute();
            }
            if (IsActive && Input.GetKeyDown(KeyCode.Minus))
            {
                InGameViewModel.GraphViewModel.FlowGraph.Nodes.ForEach(n => n.Position = 0.98f * n.Position);
            }
            if (IsActive && Input.GetKeyDown(KeyCode.Alpha0))
            {
                InGameViewModel.GraphViewModel.FlowGraph.Nodes.ForEach(n => n.Position = n.Position / 0.98f);
            }

            // The hints glow pulses only after 10 seconds without a touch. Any touch within that
            // window shrinks the glow to zero and rewinds the tween, holding it paused.
            if (mHintsOuterGlow != null)
            {
                // Ten seconds of game time with no touch lets the glow loop play.
                if (Time.time - mLastTouchTime > 10)
                {
                    mHintsOuterGlow.play();
                }
                else
                {
                    (mHintsOuterGlow.target as FSprite).scale = 0;
                    mHintsOuterGlow.restart();
					mHintsOuterGlow.pause();
                }
            }

            // The countdown runs only in timed modes. The check comes first, so on the frame the
            // limit passes the text already reads "00:00".
            if (InGameViewModel.GameMode != GameMode.ZenMode)
            {
                checkTimerExpired();
                updateTimerText();
            }

            // Counters are refreshed only every 30th frame, because each refresh scans all nodes
            // four times and reads the player's score. A change can take up to 30 frames to show.
            if (Time.frameCount % 30 == 0)
            {
                // A BestMoves of 0 is treated as "no best yet" and shown as "-".
                var levelScore = PlayerMeta.Instance.GetScore(InGameViewModel.Pack.Name, InGameViewModel.Level);
                mSwipesButton.label.text = InGameViewModel.GraphViewModel.FlowGraph.Moves.ToString();
                mBestSwipesButton.label.text = levelScore.BestMoves > 0 ? levelScore.BestMoves.ToString() : "-" ;
                // Ratio of goal nodes already at their goal colour, e.g. 3 of 4 gives 100*1f*3/4 =
                // 75 and "75%". The 1f forces float division so 1 of 3 shows 33% rather than 0%.
                // If no node has a goal colour the divisor is zero, and the float result is NaN
                // rather than an exception.
                mCompletedPercentageButton.label.text = string.Format("{0}%",
                                                                      Math.Round(100*1f*InGameViewModel.GraphViewModel.FlowGraph.Nodes.Count(n => n.Color.GoalColor != null && n.Color.GoalColor == n.Color.CurrentColor) / InGameViewModel.GraphViewModel.FlowGraph.Nodes.Count(n => n.Color.GoalColor != null), 0));
                // The same two counts as the percentage, shown as a fraction, e.g. "3/4".
                mObjectiveCompletedButton.label.text = string.Format("{0}/{1}",
                                                                      InGameViewModel.GraphViewModel.FlowGraph.Nodes.Count(n => n.Color.GoalColor != null && n.Color.GoalColor == n.Color.CurrentColor),
                                                                      InGameViewModel.GraphViewModel.FlowGraph.Nodes.Count(n => n.Color.GoalColor != null));

                // Keeps the hints count current after purchases or use. It shows, for example, "5
                // x".
                mHintsButton.label.text = string.Format("{0} x", StoreManager.Instance.Products.Hints);
            }
        }

        /// <summary>
        /// Starts a timed analytics event for the session on this screen. It records the pack, the
        /// game mode and whether colour-blind mode is on. HandleRemovedFromStage ends it.
        /// </summary>
        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();

            var eventName = "InGame";
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("SelectedPack", InGameViewModel.Pack.Name);
            eventParams.Add("GameMode", InGameViewModel.GameMode.ToString());
            eventParams.Add("ColorBlind", GameSettings.ColorBlindModeOn ? "On" : "Off");
            FlurryWrapper.StartTimedEvent(eventName, eventParams);
        }

        public override void HandleRemovedFromStage()
        {
            base.HandleRemovedFromStage();

            FlurryWrapper.EndTimedEvent("InGame", null);
        }

        /// <summary>
        /// Compares elapsed time with the mode's limit, e.g. 2 minutes gives 120 s. The first frame
        /// past 120 s ends the level with true passed to EndLevel.
        /// </summary>
        void checkTimerExpired()
        {
            var maxTime = getTimeTrialMins() * 60;
            var elapsed = Time.time - mStartTime;

            // mTimeTrialEnded makes sure EndLevel(true) fires only once, even though this check
            // runs every frame after the limit has passed.
            if (elapsed > maxTime && !mTimeTrialEnded)
            {
                mTimeTrialEnded = true;
                InGameViewModel.GameStatus.EndLevel(true);
            }
        }

        /// <summary>
        /// Shows the time left as mm:ss in the title label. That is why timed modes never show a
        /// level name there.
        /// </summary>
        void updateTimerText()
        {
            if (mTimeTrialEnded)
            {
                mTitleLabel.text = "00:00";
                            
                return;
            }

            var elapsed = Time.time - mStartTime;
            var maxTimeSeconds = getTimeTrialMins() * 60;
            var timeLeft = maxTimeSeconds - elapsed;
            // With 75.4 s left this gives 1 minute and Round(15.4) = 15 seconds, so "01:15". Near
            // a minute boundary, 59.6 s rounds to "00:60".
            var minutesLeft = Math.Floor(timeLeft / 60);
            var secondsLeft = Math.Round(timeLeft - minutesLeft * 60, 0);

            // The D2 format pads each part to two digits, so 1 minute and 5 seconds reads "01:05".
            mTitleLabel.text = string.Format("{0:D2}:{1:D2}", (int)minutesLeft, (int)secondsLeft);
        }

        /// <summary>
        /// Any mode not listed, including Zen, falls back to one minute. Zen never reaches the
        /// timer code, but HandleEnter returns early for it too.
        /// </summary>
        float getTimeTrialMins()
        {
            switch (InGameViewModel.GameMode)
            {
                case GameMode.TimeTrial30Seconds:
                    return 0.5f;
                case GameMode.TimeTrial1Minute:
                    return 1f;
                case GameMode.TimeTrial2Minutes:
                    return 2f;
                case GameMode.TimeTrial4Minutes:
                    return 4f;
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Readable limit for the time-trial end message. Modes without a case give an empty
        /// string.
        /// </summary>
        string getTimeTrialString()
        {
            switch (InGameViewModel.GameMode)
            {
                case GameMode.TimeTrial30Seconds:
                    return "30 seconds";
                case GameMode.TimeTrial1Minute:
                    return "1 minute";
                case GameMode.TimeTrial2Minutes:
                    return "2 minutes";
                case GameMode.TimeTrial4Minutes:
                    return "4 minutes";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Swaps the board when the level changes. The old board slides out and a new one slides in
        /// from the same side. For example, going from level 3 to 4 or replaying 4 slides from the
        /// right, and going from 4 to 3 slides from the left.
        /// </summary>
        void transitionBetweenLevels()
        {
            // mOldLevel is 0 only before the first level is shown, so the first board appears
            // without a slide. After that, moving to an equal or higher level slides from the
            // right and moving to a lower level slides from the left.
            if (mOldLevel > 0)
            {
                FTransitionDirection direction = (mOldLevel <= InGameViewModel.Level) ?
                    FTransitionDirection.FromRight : FTransitionDirection.FromLeft;
                mGraphView.TransitionOff = new FTransitionSlideOut(mGraphView, 0.4f, direction);
                // Removal of the outgoing board is deferred to the end of its slide-out. Until
                // then both boards are in the container.
                PopGraphScene();

                // The outgoing graph view stays referenced by the TransitionOff callback inside
                // PopGraphScene, so this field can safely be replaced by a fresh view before the
                // old one finishes sliding out.
                mGraphView = new ColorGraphView() { y = -10 };
                mGraphView.Start();
                mGraphView.TransitionOn = new FTransitionSlideIn(
                    mGraphView, 0.4f, direction);
                PushGraphScene();
            }
            // Recorded after the slide, so the next change is compared with the level now shown.
            mOldLevel = InGameViewModel.Level;
        }

        /// <summary>
        /// Updates the texts tied to the level. In Zen mode the title shows the graph's name, or
        /// the pack name when the graph has none. In timed modes the title is left to the
        /// countdown.
        /// </summary>
        void updateLevelInfo()
        {
            if (InGameViewModel.GraphViewModel != null && InGameViewModel.GameMode == GameMode.ZenMode)
            {
                mTitleLabel.text = !string.IsNullOrEmpty(InGameViewModel.GraphViewModel.FlowGraph.Name) ? InGameViewModel.GraphViewModel.FlowGraph.Name : InGameViewModel.Pack.Name;
            }

            // Shows e.g. "LEVEL 5".
            mLevelLabel.text = string.Format("LEVEL {0}", InGameViewModel.Level);
            if (mLevelCompletedOrPerfect != null)
                mLevelCompletedOrPerfect.RemoveFromContainer();

            // The stored score for this pack and level sets the stars shown under the title when a
            // level is opened.
            var score = PlayerMeta.Instance.GetScore(InGameViewModel.Pack.Name, InGameViewModel.Level);
            updateLevelScore(score.Score);
        }

        /// <summary>
        /// Replaces the score sprite. Any earlier sprite is removed first, and None leaves the area
        /// empty. The sprite sits 14 units above the level label.
        /// </summary>
        void updateLevelScore(LevelScoreType score)
        {
            if (mScoreSprite != null)
                mScoreSprite.RemoveFromContainer();

            if (score != LevelScoreType.None)
            {
                mScoreSprite = new LevelScoreSprite(score, 13);
                mScoreSprite.y = mLevelLabel.y - 14;
                ContentContainer.AddChild(mScoreSprite);
            }
        }

        /// <summary>
        /// Attaches to the suggestion and goal events of the model's current GameStatus. With no
        /// GameStatus nothing is attached, and the remembered instance is left unchanged.
        /// </summary>
        void bindGameStatus()
        {
            if (InGameViewModel.GameStatus != null)
            {
                InGameViewModel.GameStatus.SuggestionsManager.OnSuggestionRequired +=
                SuggestionsManager_OnSuggestionRequired;
                InGameViewModel.GameStatus.OnGameGoalAchieved +=
                    GameStatus_GameGoalAchieved;
                // The bound instance is remembered so unBindOldGameStatus can detach from this
                // same object even after the view model has swapped in a new GameStatus.
                mOldGameStatusValue = InGameViewModel.GameStatus;
            }
        }

        /// <summary>
        /// Detaches from the remembered GameStatus. Removing a handler that is not attached does
        /// nothing in C#, so repeated calls from Bind, status changes and removal do no harm.
        /// </summary>
        void unBindOldGameStatus()
        {
            if (mOldGameStatusValue != null)
            {
                mOldGameStatusValue.SuggestionsManager.OnSuggestionRequired -=
                    SuggestionsManager_OnSuggestionRequired;
                mOldGameStatusValue.OnGameGoalAchieved -=
                    GameStatus_GameGoalAchieved;
            }
        }

        /// <summary>
        /// Goal handler. In Zen mode it updates the stars and opens an achievement or end-of-level
        /// popup. In timed modes it either moves to the next level or closes the run with a popup.
        /// </summary>
        void GameStatus_GameGoalAchieved(object sender, GameCompletedEventArgs e)
        {
            if (InGameViewModel.GameMode == GameMode.ZenMode)
            {
                updateLevelScore(e.Score);

                if (e.Achievement != null)
                {
                    SoundManager.PlaySound("Achievement");
                    showAchievementPopup(e.Achievement.Value, e.IsLastInPackage);
                }
                else
                {
                    SoundManager.PlaySound("LevelComplete");
                    // The login option is offered only to players who have not already accepted
                    // the Facebook connection.
                    if (!PlayerMeta.Instance.AcceptedFacebookConnection)
                    {
                        // The third argument asks for the Facebook login button and the taller
                        // popup layout.
                        showEndGamePopup(e.Score, e.IsLastInPackage, true);
                    }
                    else
                    {
                        showEndGamePopup(e.Score, e.IsLastInPackage, false);
                    }
                }
            }
            else
            {
                // In timed modes a solved level moves straight to the next one with no popup. The
                // end popup appears only once time has run out or the pack's last level is solved.
                if (!mTimeTrialEnded && InGameViewModel.Level < InGameViewModel.Pack.LevelCount)
                {
                    InGameViewModel.Next.RelayExecute();
                }
                else
                {
                    if (e.Achievement != null)
                    {
                        showTimeTrialAchievementPopup(e.Achievement.Value);
                    }
                    else
                    {
                        // If the current level's goal was not reached when time ran out, that
                        // level is not counted. Reaching level 5 without solving it reports 4
                        // completed levels.
                        var levelsCompleted = InGameViewModel.Level - (InGameViewModel.GameStatus.GameGoalAchieved ? 0 : 1);
                        showEndTimeTrialPopup(levelsCompleted, e.IsHighScore);
                    }
                }
            }
        }

        /// <summary>
        /// Achievement popup for the end of a timed run. Its single Done button closes it,
        /// re-enables the board and runs Back to leave the screen.
        /// </summary>
        void showTimeTrialAchievementPopup(Achievement achievement)
        {
            string eventName = "InGame.ShowAchievement";
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
            eventParams.Add("Pack", InGameViewModel.Pack.Name);
            eventParams.Add("Level", InGameViewModel.Level.ToString());
            eventParams.Add("Achievement", achievement.ToString());
            FlurryWrapper.LogEvent(eventName, eventParams);

            AchievementPopup popup = new AchievementPopup(230, 380, achievement);
            var buttonOk = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Done"), "btn", "btn-pressed");
            buttonOk.sprite.color = Theme.Instance.LevelTextColor;
            buttonOk.sprite.scale = 0.85f;
            buttonOk.SignalRelease += button =>
            {
                FSceneManager.Instance.PopScene(popup);
                EnableScene();
                InGameViewModel.Back.RelayExecute();
            };
            popup.ButtonsY = -70f;
            popup.Buttons = new List<FButton>() { buttonOk };
            DisableScene();
            FSceneManager.Instance.PushScene(popup);
        }

        /// <summary>
        /// Zen achievement popup. It offers Next and Replay, or Next Package and Select Package
        /// when this was the pack's last level. It never includes the login button, since the
        /// standard buttons are built with their defaults.
        /// </summary>
        void showAchievementPopup(Achievement achievement, bool packageComplete)
        {
            string eventName = "InGame.ShowAchievement";
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
            eventParams.Add("Pack", InGameViewModel.Pack.Name);
            eventParams.Add("Level", InGameViewModel.Level.ToString());
            eventParams.Add("Achievement", achievement.ToString());
            FlurryWrapper.LogEvent(eventName, eventParams);

            AchievementPopup popup = new AchievementPopup(230, 380, achievement);
            popup.Buttons = !packageComplete ? getStandardPopupButtons(popup) : getPackageCompletePopupButtons(popup);
            DisableScene();
            FSceneManager.Instance.PushScene(popup);
        }

        /// <summary>
        /// Builds the Zen end-of-level popup. The message is the completed text, the move count and
        /// a singular or plural noun, e.g. "... 1 brush stroke" or "... 7 brush strokes".
        /// </summary>
        void showEndGamePopup(LevelScoreType score, bool packageComplete, bool showFBLogin = false)
        {
            var title = getEndGameTitle(score);
            var message = string.Format("{0} {1} {2}", 
                                        FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.Popup.EndGame.Completed"),
                                        InGameViewModel.GraphViewModel.FlowGraph.Moves,
                                        InGameViewModel.GraphViewModel.FlowGraph.Moves == 1 ? "brush stroke" : "brush strokes");
            var showTapOutsideToClose = false;
            // The "use fewer moves" hint shows only on pack 1, level 2, for a score below perfect,
            // and only while the suggestions manager allows it. In that case the popup offers only
            // a replay button.
            if(score != LevelScoreType.Perfect)
            {
                if (InGameViewModel.Pack.Id == 1 && InGameViewModel.Level == 2)
                {
                    // CanShowSuggestion decides whether this one-off hint is still allowed, so
                    // later completions of the same level can fall back to the standard buttons.
                    if (InGameViewModel.GameStatus.SuggestionsManager.CanShowSuggestion(SuggestionType.UseLessMoves))
                    {
                        message += FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TryLessMoves");
                        showTapOutsideToClose = true;
                    }
                }
            }
            // The popup is 275 tall when it must fit the login button and 227 otherwise. The hint
            // layout also uses 227 and moves the text down 20 instead.
            EndGamePopup popup = new EndGamePopup(190, showTapOutsideToClose ? 227 : (showFBLogin ? 275 : 227), title, message, score);

            // Last level of the pack: package buttons. Fewer-moves hint: a single OK that replays.
            // Otherwise Next and Replay, plus Login when requested.
            popup.Buttons = !packageComplete ?
                (showTapOutsideToClose ? getRepeatLevelButton(popup) : getStandardPopupButtons(popup, score, packageComplete, showFBLogin)) :
                                              getPackageCompletePopupButtons(popup);
            if(showTapOutsideToClose)
            {
                popup.TextLabel.y += 20;
            }

            DisableScene();
            FSceneManager.Instance.PushScene(popup);
            // Tap outside closes the popup in every layout, not only the hint layout, unless a
            // login is running.
            popup.OnClickedOutsidePopup += delegate(object s, EventArgs ev)
            {
                // Tap-outside is ignored during a login or sync, so the popup isn't dismissed
                // while its login button is still working.
                if (interfaceLocked)
                    return;

                popup.DisableMultiTouch();
                FSceneManager.Instance.PopScene(popup);
                EnableScene();
            };
        }

        /// <summary>
        /// Maps the score to a localised title. None, and any value without a case, gets the
        /// two-star title.
        /// </summary>
        string getEndGameTitle(LevelScoreType score)
        {
            switch (score)
            {
                case LevelScoreType.Completed:  return FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.NoStar");
                case LevelScoreType.OneStar:    return FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.OneStar");
                case LevelScoreType.TwoStars:    return FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TwoStar");
                case LevelScoreType.Perfect:    return FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.Perfect");
                default: return FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TwoStar");
            }
        }

        /// <summary>
        /// Time-trial end popup. The message is two localised parts around the count plus the
        /// limit, e.g. "&lt;text1&gt; 4 &lt;text2&gt; 2 minutes". A high score picks a different
        /// title.
        /// </summary>
        void showEndTimeTrialPopup(int completedLevels, bool isHighScore)
        {
            string title = isHighScore ? FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TimeTrialHighScore") : FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TimeTrialNormal");
			var message = string.Format("{0} {1} {2} {3}", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TimeTrialText1"), completedLevels, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.TimeTrialText2"),
                                        getTimeTrialString());

            EndTimeTrialPopup popup = new EndTimeTrialPopup(190, 170, title, message);

            var buttonOk = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Done"), "btn", "btn-pressed");
            buttonOk.sprite.color = Theme.Instance.LevelTextColor;
            buttonOk.sprite.scale = 0.85f;
            // Done leaves the screen through Back after closing the popup, so a finished timed run
            // cannot be continued here.
            buttonOk.SignalRelease += button =>
            {
                FSceneManager.Instance.PopScene(popup);
                EnableScene();
                InGameViewModel.Back.RelayExecute();
            };
            popup.Buttons = new List<FButton>() { buttonOk };

            DisableScene();
            FSceneManager.Instance.PushScene(popup);
        }


        /// <summary>
        /// Forwards a suggestion from the GameStatus to the current board, which draws it at the
        /// given target.
        /// </summary>
        void SuggestionsManager_OnSuggestionRequired(object sender, SuggestionRequiredEventArgs e)
        {
            mGraphView.ShowSuggestion(e.SuggestionType, e.Target);
        }


        /// <summary>
        /// Single OK button for the fewer-moves hint. It logs a replay, closes the popup, shows the
        /// fewer-moves suggestion and restarts the level.
        /// </summary>
        List<FButton> getRepeatLevelButton(BasePopup popup)
        {
            var buttonOk = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Ok"), "btn-small", "btn-small-pressed");
            buttonOk.sprite.color = Theme.Instance.LevelTextColor;
            buttonOk.sprite.scale = 0.85f;
            buttonOk.SignalRelease += button =>
            {
                var eventName = "InGame.ReplayLevel";
                var eventData = new Dictionary<string, string>();
                eventData.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventData.Add("Pack", InGameViewModel.Pack.Name);
                eventData.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventData);

                FSceneManager.Instance.PopScene(popup);                
				EnableScene();
                // The current suggestion is replaced with the fewer-moves one before the level
                // restarts.
                mGraphView.RemoveSuggestion();
                mGraphView.ShowSuggestion(SuggestionType.UseLessMoves, null);
				RefreshButtonSignalRelease(button);
            };
            return new List<FButton>() { buttonOk };
        }

        /// <summary>
        /// Standard end popup buttons: Next and Replay, and a Facebook login button when
        /// showFBLogin is true. score and packageCompleted are only passed on to syncFinished so
        /// the popup can be rebuilt the same way after sync.
        /// </summary>
        List<FButton> getStandardPopupButtons(
			BasePopup popup, 
			LevelScoreType score = LevelScoreType.Completed,
			bool packageCompleted = false,
			bool showFBLogin = false)
        {
            var buttonNext = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonNext"), "btn", "btn-pressed");
            buttonNext.sprite.color = Theme.Instance.LevelTextColor;
            buttonNext.sprite.scale = 0.85f;
            var buttonReplay = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonReplay"), "btn", "btn-pressed");
            buttonReplay.sprite.color = Theme.Instance.LevelTextColor;
            buttonReplay.sprite.scale = 0.85f;

            // Captured by the Next handler. Each call to this method makes a new flag, so each
            // popup's Next can fire only once.
            bool once = false;

            buttonNext.SignalRelease += button =>
            {
                // once blocks a second Next press that could land before the popup is gone, which
                // would skip two levels. interfaceLocked blocks all popup buttons while a login or
                // sync is running.
                if (once || interfaceLocked)
                    return;

                var eventName = "InGame.NextLevel";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                once = true;

                FSceneManager.Instance.PopScene(popup);
				EnableScene();
                HandleNextButtonRelease(button);
            };

            // Replay has no once flag. It checks only the login lock before logging, closing and
            // restarting.
            buttonReplay.SignalRelease += button =>
            {
                if (interfaceLocked)
                    return;

                var eventName = "InGame.ReplayLevel";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                FSceneManager.Instance.PopScene(popup);
				EnableScene();
                RefreshButtonSignalRelease(button);
            };

            var buttons = new List<FButton>() { buttonNext, buttonReplay };

            // The login button copies the replay button's x and sprite width, so it lines up with
            // that column.
            if (showFBLogin)
            {
                var facebookLoginButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonLogin"), "login_button_popup", "login_button_popup_pressed");
                facebookLoginButton.sprite.scale = 0.85f;
                facebookLoginButton.x = buttonReplay.x;
                facebookLoginButton.sprite.width = buttonReplay.sprite.width;
                facebookLoginButton.label.color = Color.white;
                facebookLoginButton.SignalRelease += delegate(FButton button)
                {
                    if (interfaceLocked)
                        return;


                    // The label changes to the connecting text as soon as the button is pressed,
                    // then to the syncing text once login succeeds.
                    facebookLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Connecting");
                    // Locks the popup until login fails or syncing ends. Both paths clear the
                    // flag, in the failure callback or in syncFinished.
                    interfaceLocked = true;

                    FlowGameMain.Instance.FixMysteryiOSProgressBug();
                    // Login takes a success callback and a failure callback. Only success leads to
                    // the cloud pull, and only failure restores the button from here.
                    FacebookHelper.Instance.Login(() =>
                      {
                        Debug.Log("InGameView -> Login success");
                        // Local progress and the cached purchases are cleared before pulling cloud
                        // data, so the logged-in account's state replaces the local one instead of
                        // mixing with it.
                        PlayerMeta.Instance.ResetProgress();
                        StoreManager.Instance.Products.ClearPurchaseCache();

                        Debug.Log("InGameView -> Before pulling");
                        facebookLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.FBLogin.Syncing");
                        // The cloud context is set to the Facebook id before the pull, so the pull
                        // and later saves use the logged-in account.
                        FlowGameMain.Instance.SetCloudContext(PlayerMeta.Instance.FacebookId);
                        FlowGameMain.Instance.PullCloudData(PlayerMeta.Instance.FacebookId, () =>
                          {
                              // The rest of the sync is posted to Unity's main thread, because the
                              // pull callback may run elsewhere and the UI and scene calls that
                              // follow must run on the main thread.
                              MainThreadDispatcher.Post(() =>
                                {

                                      // syncFinished runs whether the friend list loads or fails,
                                      // so the lock is always released and the popup is rebuilt.
                                      PlayerMeta.Instance.GetFacebookFriends(friendsList =>
                                      {
                                          FacebookAvatarManager.Instance.GetFacebookAvatars(
                                              PlayerMeta.Instance.FacebookAvatarUrl,
                                              friendsList,
                                              () => syncFinished(popup, score, packageCompleted));

                                      }, () => syncFinished(popup, score, packageCompleted));
                                  });
                          });
                      },
                      () =>
                      {
                        // On failure the button gets its original text back and the popup accepts
                        // input again. The popup stays open.
                        facebookLoginButton.label.text = FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonLogin");
                        interfaceLocked = false;
                        Debug.Log("InGameView -> Login Failed");
                      });

                    
                };

                buttons.Add(facebookLoginButton);
            }

            return buttons;
        }

		List<FButton> getPackageCompletePopupButtons(BasePopup popup)
        {
            var buttonNext = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonNextPackage"), "btn", "btn-pressed");
            buttonNext.sprite.color = Theme.Instance.LevelTextColor;
            buttonNext.sprite.scale = 0.85f;
            var buttonSelect = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonSelectPackage"), "btn", "btn-pressed");
            buttonSelect.sprite.color = Theme.Instance.LevelTextColor;
            buttonSelect.sprite.scale = 0.85f;

            bool once = false;
            buttonNext.SignalRelease += button =>
            {
                if (once)
                    return;

                once = true;

                var eventName = "InGame.NextPackage";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                FSceneManager.Instance.PopScene(popup);
				EnableScene();
                HandleNextPackageButtonRelease(button);
            };

            buttonSelect.SignalRelease += button =>
            {
                var eventName = "InGame.SelectPackage";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                FSceneManager.Instance.PopScene(popup);
				EnableScene();
                HandleSelectPackageButtonRelease(button);
            };

            return new List<FButton>() { buttonNext, buttonSelect };
        }

        /// <summary>
        /// Ends the login flow. It releases the lock, closes the popup that held the login button
        /// and opens a fresh end popup for the same score and package state.
        /// </summary>
        void syncFinished(BasePopup popup, LevelScoreType score, bool packageCompleted)
        {
            interfaceLocked = false;

            Debug.Log("InGameView -> After pulling");
            PlayerMeta.Instance.GetFacebookFriends(null, null);
            FSceneManager.Instance.PopScene(popup);
            EnableScene();
            // The end popup is rebuilt without the login option, since showFBLogin defaults to
            // false.
            showEndGamePopup(score, packageCompleted);
        }

        /// <summary>
        /// Buttons for the one-time free-hints notice. Store opens the store view, and Cancel
        /// closes the notice and opens the tips straight away.
        /// </summary>
        List<FButton> getFreeHintsNotificationButtons(BasePopup popup)
        {
            var buttonOk = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonStore"), "btn", "btn-pressed");
            buttonOk.sprite.color = Theme.Instance.LevelTextColor;
            buttonOk.sprite.scale = 0.85f;
            var buttonCancel = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.InGame.PopUp.EndGame.ButtonStoreCancel"), "btn", "btn-pressed");
            buttonCancel.sprite.color = Theme.Instance.LevelTextColor;
            buttonCancel.sprite.scale = 0.85f;

            bool once = false;

            buttonOk.SignalRelease += button =>
            {
                if (once)
                    return;

                var eventName = "InGame.GoToStore";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                once = true;

                FSceneManager.Instance.PopScene(popup);
                // The scene is re-enabled only when the store view's Back runs, not when the popup
                // closes.
                goToStoreView(() => EnableScene());
            };

            buttonCancel.SignalRelease += button =>
            {
                var eventName = "InGame.FreeHintsNotificationOk";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                FSceneManager.Instance.PopScene(popup);
                EnableScene();
                showTips();
            };

            return new List<FButton>() { buttonOk, buttonCancel };
        }

        /// <summary>
        /// Opens the store as a pushed scene on top of this one. It is linked to this view as its
        /// caller, given a new model, started, and its model initialised, in that order.
        /// </summary>
        void goToStoreView(System.Action backAction)
        {
            var storeView = new StoreView();
            storeView.SetCallingFromView(this);
            storeView.ViewModel = new StoreViewModel();
            storeView.Start();
            storeView.StoreViewModel.Initialize();
            // Back is overridden so leaving the store pops it and returns here, instead of using
            // the store's own navigation.
            storeView.StoreViewModel.Back = new RelayCommand<object>(p =>
            {
                FSceneManager.Instance.PopScene(storeView);
                backAction.Invoke();
            });
            FSceneManager.Instance.PushScene(storeView);
        }

        /// <summary>
        /// On a 480-high screen (half height 240) the lines sit at y 172, 138 and -190. The counter
        /// row at y 155 falls between the first two, and the bottom buttons at y -215 fall below
        /// the third.
        /// </summary>
        void addCanvasDelimiters()
        {
            FSprite hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            // Each line is stretched to the full screen width. The top two border the counter row,
            // and the third sits above the bottom buttons.
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            hline.y = Futile.screen.halfHeight - 70 + 2;
            ContentContainer.AddChild(hline);

            hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            hline.y = Futile.screen.halfHeight - 100 - 2;
            ContentContainer.AddChild(hline);

            hline = new FSprite("hline");
            hline.color = Theme.Instance.InGameHLineColor;
            hline.scaleX = Futile.screen.width / hline.textureRect.width;
            hline.y = -Futile.screen.halfHeight + 50;
            ContentContainer.AddChild(hline);
        }

        /// <summary>
        /// Creates the three labels with empty text. The title and level label get their y
        /// positions from repositionLabels, and the empty label is placed just above the bottom
        /// edge.
        /// </summary>
        void addLabels()
        {
            mFpsLabel = new Label(Theme.Instance.RootkitFont, string.Empty);
            mFpsLabel.scale = 1f;
            mFpsLabel.y = -Futile.screen.halfHeight + 8;
            ContentContainer.AddChild(mFpsLabel);

            mTitleLabel = new Label(Theme.Instance.NixieOneFont, string.Empty);
            mTitleLabel.scale = 1f;
            ContentContainer.AddChild(mTitleLabel);

            mLevelLabel = new Label(Theme.Instance.RootkitFont, string.Empty);
            mLevelLabel.color = Theme.Instance.LevelTextColor;
            ContentContainer.AddChild(mLevelLabel);
        }

        /// <summary>
        /// Builds every on-screen control and wires each press to an analytics event followed by
        /// the matching command. Positions are set afterwards by repositionButtons.
        /// </summary>
        void addButtons()
        {
            AddBackButton();
            mBackButton.SignalRelease += button => goBack();
            ContentContainer.AddChild(mBackButton);

            mColorChartButton = new FButton("tips_colors", "tips_colors", "tips_colors", "ClickSound");
            mColorChartButton.hitRect = FlowGameMain.ButtonHitRect;
            mColorChartButton.SignalRelease += ColorChartButtonButtonSignalRelease;
            ContentContainer.AddChild(mColorChartButton);

            mPrevButton = new FButton("previous", "previous_pressed", "previous", "ClickSound");
            mPrevButton.scale = 0.95f;
            mPrevButton.hitRect = FlowGameMain.ButtonHitRect;
            mPrevButton.SignalRelease += button =>
            {
                var eventName = "InGame.Prev";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                HandlePrevButtonRelease(button);
            };
            // Prev and next are created and positioned in every mode, but only Zen mode adds them
            // to the screen. Timed modes move forward by themselves when a level is solved.
            if (InGameViewModel.GameMode == GameMode.ZenMode)
                ContentContainer.AddChild(mPrevButton);

            mRefreshButton = new FButton("refresh", "refresh_pressed", "refresh", "ClickSound");
            mRefreshButton.sprite.scale = 0.95f;
            mRefreshButton.hitRect = FlowGameMain.ButtonHitRect;
            mRefreshButton.SignalRelease += button =>
            {
                var eventName = "InGame.Refresh";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                RefreshButtonSignalRelease(button);
            };
            ContentContainer.AddChild(mRefreshButton);

            mUndoButton = new FButton("undo", "undo_pressed", "undo", "ClickSound");
            mUndoButton.sprite.scale = 0.95f;
            mUndoButton.hitRect = FlowGameMain.ButtonHitRect;
            mUndoButton.SignalRelease += button =>
            {
                var eventName = "InGame.Undo";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                UndoButtonSignalRelease(button);
            };
            ContentContainer.AddChild(mUndoButton);

            mHintsButton = new FButton("tips", "tips_pressed", "tips", "ClickSound");
            mHintsButton.sprite.scale = 0.95f;
            mHintsButton.hitRect = FlowGameMain.ButtonHitRect;
            // The initial hints count. HandleUpdate refreshes it every 30 frames.
            mHintsButton.AddLabel(Theme.Instance.RootkitFont, string.Format("{0} x", StoreManager.Instance.Products.Hints), Theme.Instance.TextColor);
            mHintsButton.SignalRelease += button =>
            {
                var eventName = "InGame.Hints";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

				// The free-hints notice appears once, and only while the player holds fewer than 3
				// hints. Recording it as shown after the push makes later presses open the tips
				// directly.
				if (UpdateNotifier.CanShowFeatureNotification(UpdateFeatureType.FreeHintsAdded ) && StoreManager.Instance.Products.Hints < 3)
                {
                    showFreeHintsNotification();
					UpdateNotifier.RegisterFeatureNotificationShown(UpdateFeatureType.FreeHintsAdded);
                }
                else
                {
                    showTips();
                }
            };

            // The glow starts at scale 0, so it is invisible until the tween plays. It is moved
            // behind the hints icon within the button.
            var hintsGlow = new FSprite("hints-glow");
            hintsGlow.scale = 0f;
            hintsGlow.alpha = 0.7f;
            mHintsButton.AddChild(hintsGlow);
            hintsGlow.MoveToBack();

            // Scales the glow between 0 and 1 forever (iterations -1) in a ping-pong loop. It is
            // created paused and is driven from HandleUpdate.
            var hintsGlowTweenConfig = new GoTweenConfig()
                .floatProp("scale", 1.0f, isRelative: false)
                .setIterations(-1)
                .setEaseType(GoEaseType.BounceIn);
            hintsGlowTweenConfig.loopType = GoLoopType.PingPong;
            mHintsOuterGlow = Go.to(hintsGlow, 1.3f, hintsGlowTweenConfig);
            mHintsOuterGlow.pause();
            ContentContainer.AddChild(mHintsButton);

            mNextButton = new FButton("next", "next_pressed", "next", "ClickSound");
            mNextButton.sprite.scale = 0.95f;
            mNextButton.hitRect = FlowGameMain.ButtonHitRect;
            mNextButton.SignalRelease += button =>
            {
                var eventName = "InGame.Next";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("LevelCode", string.Format("P{0}_L{1}", InGameViewModel.Pack.Id, InGameViewModel.Level));
                eventParams.Add("Pack", InGameViewModel.Pack.Name);
                eventParams.Add("Level", InGameViewModel.Level.ToString());
                FlurryWrapper.LogEvent(eventName, eventParams);

                HandleNextButtonRelease(button);
            };
            if (InGameViewModel.GameMode == GameMode.ZenMode)
                ContentContainer.AddChild(mNextButton);


            // The four counters are icon-and-label buttons with no press handler. They only
            // display values that HandleUpdate refreshes.
            mSwipesButton = new FButton("swipe");
            mSwipesButton.hitRect = FlowGameMain.ButtonHitRect;
            mSwipesButton.AddLabel(Theme.Instance.RootkitFont, "0", Theme.Instance.TextColor);
            mSwipesButton.label.y = 1;
            mSwipesButton.sprite.scale = 0.8f;
            ContentContainer.AddChild(mSwipesButton);

			mBestSwipesButton = new FButton("crown_best_number_of_swipes");
			mBestSwipesButton.hitRect = FlowGameMain.ButtonHitRect;
			mBestSwipesButton.AddLabel(Theme.Instance.RootkitFont, "-", Theme.Instance.TextColor);
			mBestSwipesButton.label.y = 1;
            mBestSwipesButton.sprite.scale = 0.8f;
            ContentContainer.AddChild(mBestSwipesButton);

            mObjectiveCompletedButton = new FButton("target");
            mObjectiveCompletedButton.hitRect = FlowGameMain.ButtonHitRect;
            mObjectiveCompletedButton.AddLabel(Theme.Instance.RootkitFont, "0/0", Theme.Instance.TextColor);
            mObjectiveCompletedButton.label.y = 1;
            mObjectiveCompletedButton.sprite.scale = 0.8f;
            ContentContainer.AddChild(mObjectiveCompletedButton);

            mCompletedPercentageButton = new FButton("check_percentage");
            mCompletedPercentageButton.hitRect = FlowGameMain.ButtonHitRect;
            mCompletedPercentageButton.AddLabel(Theme.Instance.RootkitFont, "0%", Theme.Instance.TextColor);
            mCompletedPercentageButton.label.y = 1;
            mCompletedPercentageButton.sprite.scale = 0.8f;
            ContentContainer.AddChild(mCompletedPercentageButton);
        }

        /// <summary>
        /// Builds a new tips popup from the current graph and hints list. It does not push it,
        /// since showTips does that.
        /// </summary>
        void updateTipsPopup()
        {
            // Any existing tips popup is popped first, so a rebuild never leaves two tip popups
            // stacked.
            if (mTipsPopup != null)
                FSceneManager.Instance.PopScene(mTipsPopup);

            mTipsPopup = new AnimatedTipPopup(InGameViewModel.GraphViewModel.FlowGraph, InGameViewModel.TipsPopupViewModel.Hints);
            mTipsPopup.ViewModel = InGameViewModel.TipsPopupViewModel;
            // The delegate closes over this local rather than the field, so it pops the popup it
            // was attached to even after a rebuild replaces mTipsPopup.
            var popup = mTipsPopup;
            mTipsPopup.OnClickedOutsidePopup += delegate(object s, EventArgs ev)
            {
                popup.DisableMultiTouch();
                FSceneManager.Instance.PopScene(popup);
                EnableScene();
                mTipsPopupVisible = false;
            };
        }

        /// <summary>
        /// Pushes the free-hints notice, 200 by 350, with its Store and Cancel buttons. The board
        /// is disabled until a button closes it.
        /// </summary>
        void showFreeHintsNotification()
        {
            FreeHintsNotification popup = new FreeHintsNotification(200, 350);
            popup.Buttons = getFreeHintsNotificationButtons(popup);
            DisableScene();
            FSceneManager.Instance.PushScene(popup);
        }

        /// <summary>
        /// Rebuilds the tips popup from the latest hints, disables the board and pushes the popup.
        /// The visible flag is set so a later Hints change refreshes it.
        /// </summary>
        private void showTips()
        {
            updateTipsPopup();
            DisableScene();
            FSceneManager.Instance.PushScene(mTipsPopup);
            mTipsPopupVisible = true;
        }

        /// <summary>
        /// On a 480-high screen the title sits at y 218 and the level label at y 197. This puts the
        /// score sprite at y 183.
        /// </summary>
        void repositionLabels()
        {
            mTitleLabel.y = Futile.screen.halfHeight - 22;
            mLevelLabel.y = Futile.screen.halfHeight - 43;
        }

        /// <summary>
        /// The corner buttons sit 30 in from the sides and 35 below the top. For the bottom bar,
        /// Zen gives x positions -110, -55, 0, 60 and 110, and timed modes give -65, 0 and 70 for
        /// the three visible buttons. The hints button is shifted 5 extra to the right.
        /// </summary>
        void repositionButtons()
        {
            mBackButton.x = -Futile.screen.halfWidth + 30;
            mBackButton.y = Futile.screen.halfHeight - 35;

            mColorChartButton.x = Futile.screen.halfWidth - 30;
            mColorChartButton.y = Futile.screen.halfHeight - 35;

            // Zen mode shows five bottom buttons, including prev and next, so they sit 55 apart.
            // Timed modes show only the middle three, spaced 65 apart.
            float xStep = (InGameViewModel.GameMode == GameMode.ZenMode) ? 55 : 65;

            float yBottom = -Futile.screen.halfHeight + 25;
            mPrevButton.y = yBottom;
            mRefreshButton.y = yBottom;
            mUndoButton.y = yBottom;
            mHintsButton.y = yBottom;
            mNextButton.y = yBottom;
            mHintsButton.label.x = -17;
            mHintsButton.label.y = -4;

            mPrevButton.x = -2 * xStep;
            mRefreshButton.x = -xStep;
            mUndoButton.x = 0;
            mHintsButton.x = xStep + 5;
            mNextButton.x = 2 * xStep;

            // The four counters sit centred 60 apart at -90, -30, 30 and 90, each shifted 14 to
            // the left to leave room for its label.
            xStep = 60;
            var yTop = Futile.screen.halfHeight - 85;
            // With xStep 60 the four counters land at x -104, -44, 16 and 76. Each label is offset
            // about 20 to the right of its icon.
            mSwipesButton.x = -3 * xStep / 2 - 14;
            mSwipesButton.label.x = 22;
            mSwipesButton.label.y = -1.5f;
            mSwipesButton.y = yTop;

            mBestSwipesButton.x = -xStep / 2 - 14;
            mBestSwipesButton.label.x = 20;
            mBestSwipesButton.label.y = -1.5f;
            mBestSwipesButton.y = yTop;

            mObjectiveCompletedButton.x = xStep / 2 - 14;
            mObjectiveCompletedButton.label.x = 23;
            mObjectiveCompletedButton.label.y = -1.5f;
            mObjectiveCompletedButton.y = yTop;

            mCompletedPercentageButton.x = 3 * xStep / 2 - 14;
            mCompletedPercentageButton.label.x = 24;
            mCompletedPercentageButton.label.y = -1.5f;
            mCompletedPercentageButton.y = yTop;
        }

        /// <summary>
        /// Leaves the screen through the Back command. The Escape key and the back button both come
        /// here.
        /// </summary>
        private void goBack()
        {
            // The zoom-out back onto the level button is set only when the screen was opened from
            // one.
            if (InGameViewModel.Param is LevelButton)
            {
                TransitionOff = new FTransitionLevelZoomOut(this, InGameViewModel.Param as LevelButton, 0.5f);
            }
            InGameViewModel.Back.RelayExecute();
        }
    }
}
