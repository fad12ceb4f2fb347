/*
 * Applies a synced pack-purchased event by passing its PackId to PlayerMeta's AddPaidPackId.
 */
using ColorFlowGame.Model;
using UnityEngine;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class PackPurchasedHandler : BaseHandler<PackPurchased>
	{
		#region Constructors
		public PackPurchasedHandler ()
		{
		}
		#endregion

		#region Overridden methods
		public override void Handle (PackPurchased message)
		{
			Debug.Log ("Handled pack purchased: " + message.PackId);
			ColorFlowGame.Model.PlayerMeta.Instance.AddPaidPackId (message.PackId);
		}
		#endregion
	}
}
