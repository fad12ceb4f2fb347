namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	/// <summary>
	/// Applies one kind of cloud event to the game state.
	/// </summary>
	public interface IHandler
	{
		void Handle (WCEvent message);
	}
}
