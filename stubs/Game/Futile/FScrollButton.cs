// Stand-in for the FScrollButton add-on: an FButton meant for the content of an FScrollContainer.
/// <summary>
/// A button that can sit in an FScrollContainer: it registers with the container's
/// FScrollTouchManager (FContainer.ChildTouchManager), whose isScrolling cancels its touch when the
/// touch becomes a drag, so no SignalRelease fires for a scroll.
/// </summary>
public class FScrollButton : FButton
{
	public FScrollButton(string upElementName, string downElementName, string overElementName)
		: base(upElementName, downElementName, overElementName, null)
	{
	}

	public FScrollButton(string upElementName, string downElementName, string overElementName, string soundName)
		: base(upElementName, downElementName, overElementName, soundName)
	{
	}
}
