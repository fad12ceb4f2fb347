/*
 * Holds one shared pulse value that many goal markers scale their outer glow by, so all glows
 * pulse together. Start resets Scale to the node scale of 1. It then runs an endless ping-pong
 * tween of the Scale property to 1.2 over one second. Each change raises ScaleChanged for
 * subscribers. Stop destroys the tween and leaves Scale where it stopped.
 */
using System;

namespace ColorFlowGame.Views
{
	public class UniformOuterGlowPulse
	{
		/// <summary>
		/// A single instance built at class load; the constructor is private, so no other instance
		/// can exist.
		/// </summary>
		public static UniformOuterGlowPulse Instance = new UniformOuterGlowPulse();
		
		private GoTween mOuterGlowPulse;						
		private float mScale;
		private float mNodeScale = 1f;
		private float mOuterGlowScaleFactor = 1.2f;		

		public event EventHandler ScaleChanged;
		
		public float Scale
		{
			get
			{
				return mScale;
			}
			set
			{
				// Subscribers are notified only when the value actually changes.
				if (mScale != value)
				{
					mScale = value;
					var handler = ScaleChanged;
					if (handler != null) handler(this, new EventArgs());
				}
			}
		}

		private UniformOuterGlowPulse ()
		{
		}
		
		public void Start()
		{
			// Any running tween is destroyed first, so calling Start again never leaves two tweens
			// driving Scale.
			if (mOuterGlowPulse != null)
			{
				mOuterGlowPulse.destroy();
				mOuterGlowPulse = null;
			}
			
			Scale = mNodeScale;
			
        	//Outer Glow("halo") Scale Pulse
        	GoTweenConfig goTweenConfig = new GoTweenConfig()
        	  .floatProp("Scale", mNodeScale * mOuterGlowScaleFactor)
        	  .setIterations(-1)
        	  .setEaseType(GoEaseType.BackInOut);
        	  goTweenConfig.loopType = GoLoopType.PingPong;	

        	// The tween targets this object's public Scale property by name, so each tween step
        	// goes through the setter and raises ScaleChanged.
        	mOuterGlowPulse = Go.to(this, 1f, goTweenConfig);					
		}
		
		public void Stop()
		{
			if (mOuterGlowPulse != null)
			{
				mOuterGlowPulse.destroy();
				mOuterGlowPulse = null;
			}
		}		
	}
}
