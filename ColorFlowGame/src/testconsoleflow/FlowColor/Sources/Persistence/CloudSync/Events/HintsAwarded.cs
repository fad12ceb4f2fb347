/*
 * Cloud-sync event recording a number of hints granted at a time, under code "HA" with keys "TS"
 * and "A".
 */
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
    using System;

    public class HintsAwarded : WCEvent
    {
        public HintsAwarded()
        {
        }

        public HintsAwarded(DateTime timeStamp, int amount)
        {
            Timestamp = timeStamp;
            Amount = amount;
        }

        public HintsAwarded(IDictionary<string, object> rawEvent)
        {
            Timestamp = new DateTime((long)rawEvent["TS"]);
            // Unboxes the stored long and then narrows it to int; a value outside the int range
            // wraps under the default unchecked context.
            Amount = (int)(long)rawEvent["A"];
        }

        public int Amount { get; set; }

        public override IDictionary<string, object> Serialize()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("C", "HA");
            dict.Add("TS", Timestamp.Ticks);
            dict.Add("A", Amount);

            return dict;
        }

        public override string ToString()
        {
            return string.Format("HintsAwarded(Time={0},Amount={1})", Timestamp, Amount);
        }
    }
}
