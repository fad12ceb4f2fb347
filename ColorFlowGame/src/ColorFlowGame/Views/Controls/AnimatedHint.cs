/*
 * Plays back a list of recorded flows as simulated touches on a graph view, with the hand cursor
 * shown, as a hint. The view is either supplied or built in Initialize around a bare graph. A
 * built view has its input disabled and is removed again in End. Start builds one FlowAnimation
 * per flow and links each one's end event to the next one's restart. The last one either loops
 * back to the first (Repeat), or restores the graph if asked and then sets AnimationComplete. Stop
 * and End cancel every animation's tweens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Behaviour;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;
using FutileParticle;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
	public class AnimatedHint : FContainer, ISuggestionElement
	{
		private ColorGraphView mGraphView;

		private FlowGraph mGraph;
		private List<ActiveFlow> mMoveSequence;
		private List<FlowAnimation> mAnimations;
		/// <summary>
		/// True only when Initialize built the view, so End removes just views this hint owns.
		/// </summary>
		private bool mCreatedGraphView;
		private float mSingleSwipeDuration;
		private GameStatus mGameStatus;


		public AnimatedHint(FlowGraph graph, List<ActiveFlow> moveSequence, float singleSwipeDuration)
		{
			this.mGraph = graph;
			this.mMoveSequence = moveSequence;
			this.mSingleSwipeDuration = singleSwipeDuration;
		}

		public AnimatedHint(ColorGraphView graphView, List<ActiveFlow> moveSequence, float singleSwipeDuration)
		{
			this.mGraphView = graphView;
			this.mMoveSequence = moveSequence;
			this.mSingleSwipeDuration = singleSwipeDuration;
			
			// Without a view model, mGraph and mGameStatus stay unset.
			if (graphView.GraphViewModel != null)
			{
				this.mGraph = graphView.GraphViewModel.FlowGraph;
				this.mGameStatus = graphView.GraphViewModel.GameStatus;
			}
		}

		public bool Repeat {
			set;
			get;
		}

		public bool RestoreGraph {
			set;
			get;
		}

        public bool AnimationComplete
        {
            get;protected set;
        }

		public ColorGraphView GraphView {
			get {
				return mGraphView;
			}
		}

		public bool DontPauseBetweenMoves
		{
			set;
			get;
		}

		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			// Leaving the stage tears the hint down, as End does.
			End ();
		}

		public void Initialize()
		{
			// Only the graph-based constructor leaves the view null, so only that path builds one
			// here.
			if (mGraphView == null)
			{
				mGraphView = new ColorGraphView();
				mGraphView.scale =1;
				mGraphView.DontScaleInput = true;
				mGraphView.Start();

				mGraphView.Cursor.HandVisible = true;
			
				// Every kind of input is switched off so that only the simulated touches from
				// FlowAnimation drive the view.
				mGraphView.IsEnabled = false;
				mGraphView.DisableSingleTouch();
				mGraphView.DisableMultiTouch();
				mGraphView.IgnoreTouchInput = true;
				mGameStatus = new GameStatus(mGraph);
				// The built view gets its own GameStatus and a ColorFlowBehaviour, so replayed
				// moves follow the normal flow rules.
				mGraphView.ViewModel = new GraphViewModel(mGraph, new ColorFlowBehaviour(mGraph, mGameStatus), mGameStatus);
				
				AddChild(mGraphView);

				mCreatedGraphView = true;
			}
		}

        public ISuggestionElement Start()
        {
			// Initialize must run before the animations are built, because each FlowAnimation
			// stores the view reference.
			Initialize();

			if (mGraphView != null && mGraphView.Cursor != null)
			{
				mGraphView.Cursor.isVisible = true;
			}

			animateMoveSequence();

            return this;
        }

        public void Stop()
        {
			if (mGraphView != null && mGraphView.Cursor != null)
			{
				mGraphView.Cursor.isVisible = false;
			}

			if (mAnimations != null)
			{
				mAnimations.ForEach(a => a.Stop());
			}
        }


        public ISuggestionElement ContinueWith(ISuggestionElement element)
        {
            // Chaining is not supported for this element.
            throw new NotImplementedException();
        }

        public ISuggestionElement End()
        {
			// The view is removed before Stop, so Stop finds mGraphView null when the view was
			// owned here.
			if (mGraphView != null && mGraphView.mCursor != null)
			{
				mGraphView.mCursor.isVisible = false;
			}
			if (mCreatedGraphView && mGraphView != null)
			{
				mGraphView.RemoveFromContainer();
				mGraphView = null;
			}

			Stop();

            return this;
        }

		private void animateMoveSequence ()
		{
			// One FlowAnimation per recorded flow, all sharing the view and the swipe duration.
			mAnimations = mMoveSequence.Select(m =>
				new FlowAnimation(mGraphView, m, mSingleSwipeDuration, DontPauseBetweenMoves)).ToList();

			for (int i = 0; i < mAnimations.Count-1; i++) {
				// The loop variable is copied because C# for-loop variables are shared by all
				// closures. Without the copy, every handler would see the final value of i. With
				// three moves: 0 ends and restarts 1, then 1 ends and restarts 2.
				int index = i;

				mAnimations[i].OnAnimationEnded += delegate {
					mAnimations[index+1].RestartAnimation ();
				};
			}



			// An empty sequence starts nothing, and AnimationComplete stays false.
			if (mAnimations.Count > 0) {
				if (Repeat) {
					// With Repeat the last animation restarts the first, so the hint loops until
					// Stop or End.
					mAnimations[mAnimations.Count-1].OnAnimationEnded += delegate {
						mAnimations [0].RestartAnimation ();
					};
				} else {

					if (RestoreGraph)
					{
						// The graph is restored with the game paused and view animations stopped.
						// This handler is added before the completion handler, so it runs first.
						mAnimations[mAnimations.Count-1].OnAnimationEnded += delegate {
							mGameStatus.IsPaused = true;
							mGraphView.StopAnimations();
							mGraph.Restore ();
							mGameStatus.IsPaused = false;
						};
					}

					mAnimations[mAnimations.Count-1].OnAnimationEnded += delegate {
						AnimationComplete = true;
					};
				}

				// Only the first animation resets the graph, at the start of each run.
				mAnimations[0].ResetGraph = RestoreGraph;
				mAnimations [0].RestartAnimation ();
			}
		}
	}

	/// <summary>
	/// Replays one flow by tweening its own TouchPosition property. The property forwards each
	/// value to the view as a touch move.
	/// </summary>
	public class FlowAnimation {
		ActiveFlow mActiveFlow;
		ColorGraphView mGraphView;		
		bool mAnimatingMove;
		Vector2 mTouchPosition;
		Action mAnimatedEndedAction;
		bool mDontPauseBetweenMoves;
		/// <summary>
		/// Once set by Stop, it is never cleared, so RestartAnimation does nothing afterwards.
		/// </summary>
		bool mStoped;
		GoTween mCurrentTween;
		float mSingleSwipeDuration;

		public FlowAnimation (ColorGraphView graphView, ActiveFlow activeFlow, float singleSwipeDuration, bool dontPauseBetweenMoves)
		{
			this.mGraphView = graphView;
			this.mActiveFlow = activeFlow;
			this.mSingleSwipeDuration = singleSwipeDuration;
			this.mDontPauseBetweenMoves = dontPauseBetweenMoves;
		}

		public Vector2 TouchPosition {
			set {
				this.mTouchPosition = value;
				// Every tween step passes through this setter, so the view sees a steady stream of
				// touch-moved events.
				this.mGraphView.InternalSingleTouchMoved (new FTouch () { position = this.TouchPosition });
			}
			get {
				return mTouchPosition;
			}
		}

		public bool ResetGraph { set; get; }

		public void RestartAnimation ()
		{
			if (mStoped)
				return;

			// A fresh enumerator means each restart replays from the first node. Changing the node
			// list during playback makes List enumeration throw.
			var nodeEnumerator = mActiveFlow.Nodes.GetEnumerator ();
			if (nodeEnumerator.MoveNext ()) {
				// The cursor jumps to the first node before the touch begins.
				TouchPosition = nodeEnumerator.Current.Position;				

				// The graph restore runs inside the tween's start handler, right before the
				// touch-began event.
				var config = new GoTweenConfig ().onStart (t => {
					if (ResetGraph) {
						this.mGraphView.GraphViewModel.GameStatus.IsPaused = true;
						this.mGraphView.StopAnimations();
						this.mGraphView.GraphViewModel.FlowGraph.Restore();
						this.mGraphView.GraphViewModel.GameStatus.IsPaused = false;
					}

					this.mGraphView.InternalSingleTouchBegan (new FTouch () { position = this.TouchPosition });
				}).onComplete (t => animateMoveToNext (nodeEnumerator));

				config.setDelay(0);

				// A 0.01 s tween with no animated property, used only to run the start and
				// complete handlers.
				this.mCurrentTween = Go.to (this, 0.01f, config);
			}
		}

		public event EventHandler OnAnimationEnded;

		public void RaiseOnAnimationEnded ()
		{
			if (OnAnimationEnded != null) {
				OnAnimationEnded (this, new EventArgs ());
			}
		}

		public void Stop()
		{
			mStoped = true;
			if (mCurrentTween != null)
			{
				mCurrentTween.destroy();
			}

			// Also removes tweens not tracked in mCurrentTween, such as a pending end-of-move
			// delay.
			Go.killAllTweensWithTarget(this);
		}

		/// <summary>
		/// The enumerator is a struct passed by value. Each call advances its own copy and passes
		/// that advanced copy on, so the steps walk the list in order.
		/// </summary>
		private void animateMoveToNext (List<FlowNode>.Enumerator enumerator)
		{
			if (enumerator.MoveNext ()) {

				Vector2 v = enumerator.Current.Position - TouchPosition;
				v.Normalize ();
				var n = new Vector2 (-v.y, v.x);

				// Swipes to the next node over mSingleSwipeDuration with sine easing. The tween is
				// absolute, not relative.
				mCurrentTween = Go.to (this, mSingleSwipeDuration, new GoTweenConfig ().vector2Prop ("TouchPosition", enumerator.Current.Position, false).setEaseType (GoEaseType.SineInOut).onStart (
					t => this.mAnimatingMove = true).onComplete (t => {
						this.mAnimatingMove = false;
						animateMoveToNext (enumerator);	
					}));
			} else {
				// After the last node, the touch ends after a 0.5 s pause (0 with
				// DontPauseBetweenMoves). The end event then fires, which starts the next
				// animation.
				mCurrentTween = Go.to (this, 0.01f, new GoTweenConfig ().setDelay (mDontPauseBetweenMoves ? 0 : 0.5f).onStart (t => 
					this.mGraphView.InternalSingleTouchEnded (new FTouch () { position = this.TouchPosition })).onComplete (t => RaiseOnAnimationEnded ()));
			}
		}
	}
}
