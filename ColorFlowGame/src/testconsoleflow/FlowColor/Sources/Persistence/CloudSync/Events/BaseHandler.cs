/*
 * Adapts a handler for one event type to the untyped IHandler interface. Handle(WCEvent) casts
 * with as and forwards the result, so an event of another type arrives as null.
 */
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public abstract class BaseHandler<T> : IHandler where T : WCEvent
	{
		#region Handler

		public abstract void Handle (T message);
		#endregion

		#region Constructors

		protected BaseHandler ()
		{

		}
		#endregion

		#region IHandler implementation

		public void Handle (WCEvent message)
		{
			Handle (message as T);
		}
		#endregion


	}
}
