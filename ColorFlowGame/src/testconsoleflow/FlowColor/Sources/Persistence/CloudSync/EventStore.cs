/*
 * Holds a player's WCEvent list in memory and persists it as a JSON array in SecureStorage under
 * "EventStore_" plus a suffix. For suffix "abc" the key is "EventStore_abc", and the parameterless
 * constructor uses "EventStore_Annonymous". Every read and write of the list takes mLock, and
 * GetEvents hands out copies, so callers can iterate while others add. Nothing is persisted until
 * Save is called, and Load replaces the in-memory list with the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using SimpleJSON;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UnityEngine;
using Zenject;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class EventStore
    {
        private object mLock = new object();
        private List<WCEvent> mEvents;
        private string mStoreSuffix;
        private const string cNoStoreSuffix = "Annonymous";
        private const string cEventStore = "EventStore";

        [Inject]
        public EventStore(string storeSuffix)
        {
            mStoreSuffix = storeSuffix;
            mEvents = new List<WCEvent>();
        }

        public EventStore()
        {
            mStoreSuffix = cNoStoreSuffix;
            mEvents = new List<WCEvent>();
        }

        public void AddEvent(WCEvent message)
        {
            lock (mLock)
            {
                Debug.Log("EventStore -> Adding event");
                Debug.Log("EventStore -> Event list count before adding message: " + mEvents.Count);
                mEvents.Add(message);
                Debug.Log("EventStore -> Event list count after adding message: " + mEvents.Count);
            }
        }

        public List<WCEvent> GetEvents()
        {
            List<WCEvent> events;

            lock (mLock)
            {
                events = mEvents.ToList();
            }

            return events;
        }

        public void Reset()
        {
            lock (mLock)
            {
                mEvents.Clear();
                // Save takes mLock again from inside this lock; a C# lock is reentrant on the same
                // thread, so the call does not block and the cleared list is written at once.
                Save();
            }
        }

        public void Save()
        {
            lock(mLock) 
            {
                // Each event is turned into a JSON-ready object by its own Serialize, and the
                // whole list is written as one string that overwrites the previous value under the
                // key.
                var jsonString = Json.Serialize(mEvents.Select(e => e.Serialize()).ToList());

                Debug.Log("EventStore -> Inside Save");
                SecureStorage.SetString(getStorageKey(), jsonString);
            }
        }

        public void Load()
        {
            lock(mLock)
            {
                try
                {
                    var jsonString = SecureStorage.GetString(getStorageKey(), string.Empty);
                    Debug.Log("EventStore -> String from storage: " + jsonString);
                    List<object> results = Json.Deserialize(jsonString) as List<object>;


                    // Entries that are not JSON objects or cannot be read are skipped; if the stored
                    // text is missing or not a JSON list, the store starts empty.
                    mEvents = null == results ? new List<WCEvent>() : results.OfType<Dictionary<string, object>>().Select(e => tryDeserialize(e)).Where(e => e != null).ToList();
                    Debug.Log("EventStore -> List count in load: " + mEvents.Count);
                }
                catch (Exception ex)
                {
                    // On any exception the list keeps what it held before Load, and nothing is
                    // thrown to the caller.
                    Debug.Log("EventStore -> Exception: "+ex.Message);
                }
            }
        }

        /// <summary>
        /// Turns a failing entry into null, so one bad entry is dropped by Load's filter instead of
        /// aborting the whole load.
        /// </summary>
        private static WCEvent tryDeserialize(Dictionary<string, object> entry)
        {
            try
            {
                return WCEvent.Deserialize(entry);
            }
            catch (Exception ex)
            {
                Debug.Log("EventStore -> Skipping entry: " + ex.Message);
                return null;
            }
        }

        private string getStorageKey()
        {
            return cEventStore + "_" + mStoreSuffix;
        }
    }
}
