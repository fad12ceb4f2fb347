/*
 * Applies a synced time-trial event by registering its game mode and completed level count with
 * PlayerMeta. The isNewRecord result is ignored.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class TimeTrialScoreRegisteredHandler : BaseHandler<TimeTrialScoreRegistered>
	{
		#region Constructors
		public TimeTrialScoreRegisteredHandler ()
		{
		}
		#endregion

		#region Overridden methods
		public override void Handle (TimeTrialScoreRegistered message)
		{
			bool isNewRecord;
			ColorFlowGame.Model.PlayerMeta.Instance.RegisterTimeTrialScore (message.GameMode, message.CompletedLevels, out isNewRecord, false);
		}
		#endregion
	}
}
