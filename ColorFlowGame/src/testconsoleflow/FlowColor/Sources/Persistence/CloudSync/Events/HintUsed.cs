/*
 * Cloud-sync event recording only the time a hint was used, under code "HU", with the timestamp
 * stored as DateTime ticks.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
    using System;

    public class HintUsed : WCEvent
    {
        public HintUsed()
        {
        }

        public HintUsed(DateTime timeStamp)
        {
            Timestamp = timeStamp;
        }

        public HintUsed(IDictionary<string, object> rawEvent)
        {
            // The stored value must be a boxed long, because unboxing to long needs that exact
            // type.
            Timestamp = new DateTime((long)rawEvent["TS"]);
        }

        public override IDictionary<string, object> Serialize()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("C", "HU");
            dict.Add("TS", Timestamp.Ticks);

            return dict;
        }

        public override string ToString()
        {
            return string.Format("HintUsed(Time={0})", Timestamp);
        }
    }
}
