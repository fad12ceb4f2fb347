/*
 * Applies a synced hints-awarded event by passing its Amount to IncrementHints on the store
 * manager's products.
 */
using UnityEngine;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class HintsAwardedHandler : BaseHandler<HintsAwarded>
	{
		#region Constructors

		public HintsAwardedHandler ()
		{

		}
		#endregion

		#region Overridden methods

		public override void Handle (HintsAwarded message)
		{
			Debug.Log ("ADDING AMOUNT: " + message.Amount);
			StoreManager.Instance.Products.IncrementHints (message.Amount,false);

		}
		#endregion
	}
}
