/*
 * Cloud-sync event recording which pack was bought and when, under code "PP". The pack id uses key
 * "PI", unlike the "P" key used by FreePlayScoreRegistered.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
    using System;

    public class PackPurchased : WCEvent
    {
        public PackPurchased()
        {
            
        }

        public PackPurchased(DateTime timeStamp, int packId)
        {
            Timestamp = timeStamp;
            PackId = packId;
        }

        public PackPurchased(IDictionary<string, object> rawEvent)
        {
            Timestamp = new DateTime((long)rawEvent["TS"]);
            PackId = (int)(long)rawEvent["PI"];
        }

        /// <summary>
        /// A public field rather than a property, written by the constructors and read by
        /// Serialize.
        /// </summary>
        public int PackId;

        public override IDictionary<string, object> Serialize()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("C", "PP");
            dict.Add("TS", Timestamp.Ticks);
            dict.Add("PI", PackId);

            return dict;
        }

        public override string ToString()
        {
            return string.Format("PackPurchased(Time={0},PackId={1})", Timestamp, PackId);
        }
    }
}
