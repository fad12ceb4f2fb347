/*
 * Applies a synced free-play score event to the local player progress.
 */
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using UnityEngine;
using System.Linq;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class FreePlayScoreRegisteredHandler : BaseHandler<FreePlayScoreRegistered>
	{
		#region Constructors

		public FreePlayScoreRegisteredHandler ()
		{

		}
		#endregion

		#region Overridden methods

		/// <summary>
		/// The pack is looked up by id among the available packs. If none matches, the event is
		/// dropped. RegisterScore's isNewRecord result is ignored.
		/// </summary>
		public override void Handle (FreePlayScoreRegistered message)
		{
			Debug.Log ("EventStore -> Free play register store handler");
			int packId = message.PackId;
			LevelPack pack = ColorGraphGenerator.GetAvailablePacks ().FirstOrDefault (p => p.Id == packId);
			if (pack != null) {
				bool isNewRecord;
				Debug.Log ("EventStore ->  Before RegisterScore");
				PlayerMeta.Instance.RegisterScore (pack, message.Level, message.Score, message.Moves, out isNewRecord, false);
				Debug.Log ("EventStore ->  After RegisterScore");
			}
		}
		#endregion
	}
}
