/*
 * An event recording a time-trial result, with its game mode, completed level count and timestamp.
 * It converts to and from the dictionary form used for cloud storage.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public class TimeTrialScoreRegistered : WCEvent
	{
		#region Constructors

		public TimeTrialScoreRegistered (DateTime timeStamp, GameMode gameMode, int completedLevels)
		{
			Timestamp = timeStamp;
			GameMode = gameMode;
			CompletedLevels = completedLevels;
		}

		/// <summary>
		/// Values are unboxed through long because unboxing must match the boxed type exactly.
		/// Casting a boxed long straight to int would throw.
		/// </summary>
		public TimeTrialScoreRegistered (IDictionary<string, object> rawEvent)
		{
			Timestamp = new DateTime ((long)rawEvent ["TS"]);
			GameMode = (GameMode)(long)rawEvent ["GM"];
			CompletedLevels = (int)(long)rawEvent ["CL"];
		}
		#endregion

		#region Public Properties

		public GameMode GameMode { get; set; }

		public int CompletedLevels { get; set; }

		#endregion

		#region Serialization
		/// <summary>
		/// C holds the TTSR tag that WCEvent.Deserialize switches on. TS holds the timestamp ticks.
		/// </summary>
		public override IDictionary<string, object> Serialize ()
		{
			Dictionary<string, object> raw = new Dictionary<string, object> ();
			raw ["C"] = "TTSR";
			raw ["TS"] = Timestamp.Ticks;
			raw ["GM"] = (long)(int)GameMode;
			raw ["CL"] = CompletedLevels;

			return raw;
		}
		#endregion

		#region Override methods

		public override string ToString ()
		{
			return string.Format (" TimeTrialScoreRegistered(Time={0},PackId={1},Level={2})", Timestamp, GameMode, CompletedLevels);
		}
		#endregion
	}
}
