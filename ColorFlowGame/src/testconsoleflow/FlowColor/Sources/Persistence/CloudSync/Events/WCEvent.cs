/*
 * The base for progress events that sync through the cloud. Each subclass serializes to a
 * dictionary whose C entry names its type, and Deserialize maps that tag back to the matching
 * subclass constructor.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events
{
	public abstract class WCEvent : IEquatable<WCEvent>
	{
		#region Serialization

		public abstract IDictionary<string, object> Serialize ();

		protected WCEvent ()
		{
			
		}

		#endregion

		#region Internal Properties
		/// <summary>
		/// Gets or sets the event timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public DateTime Timestamp { get; set; }


		/// <summary>
		/// Two events are equal when their timestamps match and their runtime types are the same.
		/// GetHashCode uses only the timestamp, which stays consistent with this rule.
		/// </summary>
		public bool Equals (WCEvent other)
		{
			return Timestamp.Equals (other.Timestamp) && GetType () == other.GetType ();
		}
		#endregion

		#region Overridden methods

		public override int GetHashCode ()
		{
			return Timestamp.GetHashCode ();
		}


		public override bool Equals (object obj)
		{
			if (obj == null)
				return false;
			
			if (obj is WCEvent) {
				return Equals (obj as WCEvent);
			}

			return base.Equals (obj);
		}
		#endregion

		#region Public methods

		/// <summary>
		/// A missing, non-string or unrecognized C value ends in ArgumentException. For example, C
		/// = HU yields a HintUsed.
		/// </summary>
		internal static WCEvent Deserialize (IDictionary<string, object> rawEvent)
		{
			if (rawEvent.ContainsKey ("C") && rawEvent ["C"] is string) {
				string eventTypeString = rawEvent ["C"] as string;
				if (eventTypeString != null) {
					switch (eventTypeString) {
					case "FPSR":
						{
							return new FreePlayScoreRegistered (rawEvent);
						}
					case "TTSR":
						{
							return new TimeTrialScoreRegistered (rawEvent);
						}
					case "HA":
						{
							return new HintsAwarded (rawEvent);
						}
					case "HU":
						{
							return new HintUsed (rawEvent);
						}
					case "PP":
						{
							return new PackPurchased (rawEvent);
						}
					}
				}
			}
			throw new ArgumentException ("Invalid event");
		}
		#endregion
	}
}
