/*
 * Cloud-sync event recording a free-play level result. It converts to and from a dictionary with
 * short keys and the type code "FPSR". The timestamp travels as DateTime ticks.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
    using System;

    public class FreePlayScoreRegistered : WCEvent
    {
        public FreePlayScoreRegistered()
        {
            
        }

        public FreePlayScoreRegistered(DateTime timeStamp, int packId, int level, LevelScoreType score, int moves)
        {
            Timestamp = timeStamp;
            PackId = packId;
            Level = level;
            Score = score;
            Moves = moves;
        }

        /// <summary>
        /// Numbers are unboxed as long and then narrowed, since a boxed long cannot be unboxed
        /// straight to int. Score takes a further cast to the enum. The "C" code is not read here.
        /// </summary>
        public FreePlayScoreRegistered(IDictionary<string, object> rawEvent)
        {
            Timestamp = new DateTime((long)rawEvent["TS"]);
            PackId = (int)(long)rawEvent["P"];
            Level = (int)(long)rawEvent["L"];
            Score = (LevelScoreType)(int)(long)rawEvent["S"];
            Moves = (int)(long)rawEvent["M"];
        }

        public int PackId { get; set; }

        public int Level { get; set; }

        public LevelScoreType Score { get; set; }

        public int Moves { get; set; }

        public override IDictionary<string, object> Serialize()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("C", "FPSR");
            dict.Add("TS", Timestamp.Ticks);
            dict.Add("P", PackId);
            dict.Add("L", Level);
            // Score is boxed as a long of its int value; the other numbers are boxed as int.
            dict.Add("S", (long)(int)Score);
            dict.Add("M", Moves);

            return dict;
        }

        public override string ToString()
        {
            return string.Format("FreePlayScoreRegistered(Time={0},PackId={1},Level={2},Score={3},Moves={4})",
                Timestamp, PackId, Level, Score, Moves);
        }
    }
}
