// Stand-in for the scene add-on's FScene: a full screen or popup that FSceneManager puts on and takes off Futile.stage.

/// <summary>Where a scene is in its life on screen.</summary>
public enum FSceneState
{
	Active,
	TransitionOn,
	TransitionOff
}

/// <summary>
/// A screen or popup. FSceneManager adds it to the stage, runs its transitions and calls the
/// Handle* methods; it listens for multi-touch while on stage (until DisableMultiTouch).
/// </summary>
public class FScene : FContainer, FMultiTouchableInterface
{
	public FScene(string name)
	{
		Name = name;
		State = FSceneState.Active;
		EnableMultiTouch();
	}

	public string Name { get; set; }

	public FSceneState State { get; set; }

	/// <summary>Run when the scene is put on; null for none.</summary>
	public FTransition TransitionOn { get; set; }

	/// <summary>Run when the scene is taken off, before it leaves the stage; null for none.</summary>
	public FTransition TransitionOff { get; set; }

	/// <summary>True while the scene is in the manager's stack and not transitioning.</summary>
	public bool IsActive
	{
		get { return State == FSceneState.Active && FSceneManager.Instance.Contains(this); }
	}

	/// <summary>Called every frame while the scene is in the manager's stack.</summary>
	public virtual void HandleUpdate()
	{
	}

	public virtual void HandleResize(bool wasResizedDueToOrientationChange)
	{
	}

	/// <summary>Called when the manager has put the scene on (its TransitionOn just started).</summary>
	public virtual void HandleEnter()
	{
	}

	/// <summary>Called when the manager starts taking the scene off, before its TransitionOff.</summary>
	public virtual void HandleBeforeExit()
	{
	}

	/// <summary>Called once the scene has left the stage.</summary>
	public virtual void HandleExit()
	{
	}

	public virtual void HandleMultiTouch(FTouch[] touches)
	{
	}
}
