/*
 * Applies a synced hint-used event by calling UseHint on the store manager's products.
 */
namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class HintUsedHandler : BaseHandler<HintUsed>
	{
		#region Constructors
		public HintUsedHandler ()
		{
		}
		#endregion

		#region Overridden methods
		public override void Handle (HintUsed message)
		{
			StoreManager.Instance.Products.UseHint ();
		}
		#endregion
	}
}
