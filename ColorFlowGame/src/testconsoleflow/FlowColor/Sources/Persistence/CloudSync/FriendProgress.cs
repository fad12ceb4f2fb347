/*
 * Records a friend's progress in one pack as a pack id and a completed-level number. The record is
 * converted to a dictionary keyed by cPackId and cCompletedLevels and read back from a SimpleJSON
 * node under the same keys.
 */
using UnityEngine;
using System.Collections.Generic;
using testconsoleflow.FlowColor.Sources.Persistence;
using Assets.FlowColor.Sources.ExtensionMethods;
using SimpleJSON;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
	public class FriendProgress
	{
		public static string cPackId = "PackId";
		public static string cCompletedLevels = "CompletedLevels";

		public int packId;
		public int completedLevel;
        
		public FriendProgress(int packId, int completedLevel)
		{
			this.packId = packId;
			this.completedLevel = completedLevel;
		}

		public object GetJSON()
		{
			Dictionary<string, object> results = new Dictionary<string, object>();
			results.Add(cPackId, packId);
			results.Add(cCompletedLevels, completedLevel);

			return results;
		}

		/// <summary>
		/// Because both methods use the same keys, GetJSON output that is serialized and parsed
		/// into a JSONNode comes back through this method with the same values.
		/// </summary>
		public static FriendProgress FromJson(JSONNode node) 
		{
            return new FriendProgress(node[cPackId].AsInt, node[cCompletedLevels].AsInt);
        }
    }
}
