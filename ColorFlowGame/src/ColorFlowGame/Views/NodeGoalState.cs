/*
 * Draws the goal marker of a node that has a goal colour. The marker is a disc, an outer glow, a
 * rotating gear and a ring of random splashes, all in the goal colour. SetColor with a colour
 * builds these sprites, and null removes them. Deactivate shows the disc, pulses the glow through
 * the shared UniformOuterGlowPulse and hides the gear and splashes. Activate hides the disc, fixes
 * the glow size and shows the spinning gear and splashes. The pulse subscription and gear tween
 * are released when a new colour is set or the marker leaves the stage.
 */
using UnityEngine;
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views
{
	public class NodeGoalState : FContainer
	{
		private FSprite mDisc;
		private FSprite mOuterGlow;
		private FSprite mGear;
		private Splash mSplash;
		private List<float> mSplashRays;
		/// <summary>
		/// True while pulseScaleChanged is subscribed to the shared pulse; it keeps the handler
		/// from being added twice.
		/// </summary>
		private bool mAttached;
		private GoTween mGearRotation;
		
		/// <summary>
		/// Base scale every part is sized from; sizes in Activate and Deactivate are multiples of
		/// it.
		/// </summary>
		private float mNodeScale;
		
		public NodeGoalState (float nodeScale, FlowNode node)
		{
			mNodeScale = nodeScale;
			
			if(node.Color.GoalColor != null)
			{
				computeSplashRays(node);
			}
		}
		
		private void computeSplashRays(FlowNode node)
		{
			mSplashRays = new List<float>();
			
			// Adds two angles per edge, one on each side of the edge's direction from this node,
			// half the edge's angular width apart.
			foreach(FlowEdge edge in node.Edges)
			{
				Vector2 nodePosition = node.Position;
				Vector2 otherNodePosition = edge.OtherNode(node).Position;				
				float angle = RXUtils.GetAngle(otherNodePosition - nodePosition);
				
				// The edge size to node size ratio is taken as radians and turned into degrees.
				float edgeAngle = Theme.Instance.EdgeSize / ColorNodeView.cNodeSize * Mathf.Rad2Deg;
				
				mSplashRays.Add(angle - edgeAngle/2);
				mSplashRays.Add(angle + edgeAngle/2);
			}
		}
		
		/// <summary>
		/// A colour must be set before Activate or Deactivate is called, since both use the disc,
		/// gear and splash sprites created here.
		/// </summary>
		public void SetColor(ColorCode? colorCode) {
			if (colorCode != null)
			{
				createElements ();
				mDisc.color = ((ColorCode)colorCode).GetColor();
				mOuterGlow.color = ((ColorCode)colorCode).GetColor();        
				mGear.color = ((ColorCode)colorCode).GetColor();								
				mSplash.SetColor(colorCode);
			}
			else
			{
				if (mDisc != null) {
					mDisc.RemoveFromContainer();
					mDisc = null;
				}
				if (mOuterGlow != null) {
					mOuterGlow.RemoveFromContainer();
					mOuterGlow = null;
				}
				if (mGear != null) {
					mGear.RemoveFromContainer();
					mGear = null;
				}
				if (mSplash != null) {
					mSplash.RemoveFromContainer();
					mSplash = null;
				}				
			}
		}
		
		public void Activate(bool animate) {		
					
			// The gear spin, created paused in createElements, restarts from the start.
			if (mGearRotation != null)
			{
				mGearRotation.restart(true);
			}
			
			if (mOuterGlow != null)
			{
				mOuterGlow.scale = mNodeScale;
			}
			
			// The glow stops following the shared pulse while active and stays at the plain node
			// scale.
			if(mAttached)
			{
				UniformOuterGlowPulse.Instance.ScaleChanged -= pulseScaleChanged;
				mAttached = false;
			}

			
			if(animate)
			{
				Go.to(mDisc, 0.2f, new GoTweenConfig()
					.floatProp("scale", 0)
					.setEaseType(GoEaseType.BounceOut)
				);
				
				// The animated gear starts at half node scale and grows to 1.1 times it, while the
				// disc shrinks to nothing.
				mGear.scale = mNodeScale/2;
				Go.to(mGear, 0.2f, new GoTweenConfig()
					.floatProp("scale", mNodeScale * 1.1f)
					.setEaseType(GoEaseType.Linear)
				);
				
				Go.to(mSplash, 0.3f, new GoTweenConfig()
					.floatProp("scale", 1)
					.setEaseType(GoEaseType.ExpoInOut)
				);
			}
			else
			{
				mDisc.scale=0f;
				mGear.scale=mNodeScale * 1.1f;
				mSplash.scale=mNodeScale * 1.1f;
			}
		}
		
		public void Deactivate(bool animate) {
			if (mGearRotation != null)
			{
				mGearRotation.pause();
			}
			
			if (!mAttached)
			{
				// The glow follows the shared pulse only while inactive.
				UniformOuterGlowPulse.Instance.ScaleChanged += pulseScaleChanged;
				mAttached = true;
			}
			
			if(animate)
			{		
				Go.to(mDisc, 0.2f, new GoTweenConfig()
					.floatProp("scale", mNodeScale * 1.1f)
					.setEaseType(GoEaseType.BounceOut)
				);
				
				Go.to(mGear, 0.2f, new GoTweenConfig()
					.floatProp("scale", 0)
					.setEaseType(GoEaseType.BounceOut)
				);
				
				Go.to(mSplash, 0.2f, new GoTweenConfig()
					.floatProp("scale", 0)
					.setEaseType(GoEaseType.BounceOut)
				);
			}
			else
			{
				mDisc.scale = mNodeScale;
				mOuterGlow.scale = mNodeScale;
				mGear.scale=0f;
				mSplash.scale=0f;
			}
		}		
		
		/// <summary>
		/// Unsubscribes from the shared pulse and destroys the gear tween once the marker is off
		/// the stage.
		/// </summary>
		public override void HandleRemovedFromStage ()
		{
			base.HandleRemovedFromStage ();
			
			Debug.Log("========== Removing goal animations ==========");			
			
			cleanAnimations();
		}
		
		private void pulseScaleChanged(object sender, System.EventArgs e)
		{
			if (mOuterGlow != null && UniformOuterGlowPulse.Instance != null)
			{
				// The glow scale is the node scale times the shared pulse; with node scale 0.5 and
				// pulse 1.2 it is 0.6.
				mOuterGlow.scale = mNodeScale * UniformOuterGlowPulse.Instance.Scale;
			}
		}
		
		/// <summary>
		/// Existing sprites are reused; all start at scale 0 and the glow at half alpha, so nothing
		/// shows until Activate or Deactivate.
		/// </summary>
		private void createElements() {
			cleanAnimations();
			
			if (mDisc == null) {
				mDisc = new FSprite("obiectiv_alb");
			}
			
			if (mOuterGlow == null) {
				mOuterGlow = new FSprite("obiectiv_alb");				
			}
			
			if (mGear == null) {
				mGear = new FSprite("gear");				
			}
			
			if (mSplash == null) {
				mSplash = new Splash(mSplashRays, mNodeScale);				
			}
			
			cleanAnimations();				
			mDisc.scale=0f;
			mOuterGlow.alpha=0.5f;
			mOuterGlow.scale=0f;
			mGear.scale=0f;
			mSplash.scale=0f;
			
			// One full counter-clockwise turn every 4 seconds, repeated without end and restarting
			// each lap.
			GoTweenConfig config = new GoTweenConfig()
					.floatProp("rotation", -360)
					.setIterations(-1)
					.setEaseType(GoEaseType.Linear);
			config.loopType = GoLoopType.RestartFromBeginning;
							
			mGearRotation = Go.to(mGear, 4f, config);
			mGearRotation.pause();
			
			// Children are added in this order so that the disc is drawn over the glow, and the
			// glow over the gear. The splash is added first, so it is drawn under the rest.
			AddChild(mSplash);
			AddChild(mGear);
			AddChild(mOuterGlow);
			AddChild(mDisc);		
		}	
		
		private void cleanAnimations()
		{
			if (mAttached)
			{
				UniformOuterGlowPulse.Instance.ScaleChanged -= pulseScaleChanged;
				mAttached = false;
			}
			
			if (mGearRotation != null)
			{
				mGearRotation.destroy();
				mGearRotation = null;
			}
		}		
		
		private class Splash : FContainer
		{
			List<FSprite> mSplashes;
			
			public Splash(List<float> splashRays, float nodeScale)
			{
				mSplashes = new List<FSprite>();
				
				// The integer overload excludes the upper bound, so there are 3 or 4 splashes.
				int cntSplashes = UnityEngine.Random.Range(3, 5);					
				// Each step adds 30 up to just under 360/count degrees: with 3 splashes, 30 to 119
				// per step; with 4, 30 to 89.
				int angle = UnityEngine.Random.Range(30, 360/cntSplashes);
									
				for (int i = 0; i < cntSplashes; ++i)
				{
					angle += UnityEngine.Random.Range(30, 360/cntSplashes);
					
					// The sprite names cycle splash1, splash2, splash3, then back to splash1.
					FSprite splash = new FSprite("splash" + (i%3+1));
					
					splash.scale = nodeScale;
					
					float length = ColorNodeView.cNodeSize/2 * UnityEngine.Random.Range(1.4f, 1.55f);
					
					splash.x = length * Mathf.Cos(Mathf.Deg2Rad * angle);
					splash.y = length * Mathf.Sin(Mathf.Deg2Rad * angle);						
					
					// Turns each splash to face along its ray, converting the angle to the
					// sprite's rotation direction.
					splash.rotation = -angle + 90;
					
					AddChild(splash);
					mSplashes.Add (splash);
					
					RXWatcher.Watch (splash);
				}
			}
			
			public void SetColor (ColorCode? colorCode) {
				if (colorCode != null) {
					foreach(FSprite splash in mSplashes)
					{
						// Giving a colour resets every splash to scale 1; giving null hides them
						// all with scale 0.
						splash.scale = 1f;
						splash.color = ((ColorCode)colorCode).GetColor();
					}
				}
				else
				{
					foreach(FSprite splash in mSplashes)
					{
						splash.scale = 0f;
					}
				}
			}
		}
	}
}
