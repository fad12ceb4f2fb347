/*
 * Keeps a local EventStore in step with event data pulled from the cloud, and applies each newly
 * learned event to game state through per-type handlers. OnSyncReceived handles and then appends
 * the cloud events the local store lacks. GetUnsyncedEvents returns the local events the cloud
 * lacks. ReplayEvents re-runs the handlers over the whole local store without adding anything.
 * Events whose type has no handler are still stored but change nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UnityEngine;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class CloudSync
    {
        private EventStore mLocalEventStore;
        /// <summary>
        /// Keys are exact types: a subclass of a listed event type finds no handler, because
        /// HandleEvent looks up GetType() rather than checking assignability.
        /// </summary>
        private Dictionary<Type, IHandler> eventHandlers = new Dictionary<Type, IHandler>()
        {
            {typeof(FreePlayScoreRegistered), new FreePlayScoreRegisteredHandler()},
            {typeof(TimeTrialScoreRegistered), new TimeTrialScoreRegisteredHandler()},
            {typeof(HintsAwarded), new HintsAwardedHandler()},
            {typeof(HintUsed), new HintUsedHandler()},
            {typeof(PackPurchased), new PackPurchasedHandler()}
        };
        
        public CloudSync(EventStore localEventStore)
        {
            mLocalEventStore = localEventStore;
        }

        public EventStore LocalEventStore
        {
            get
            {
                return mLocalEventStore;
            }
        }

        /// <summary>
        /// Merges the local and cloud events
        /// </summary>
        /// <param name="cloudData">Data retrieved from the cloud.</param>
        public void OnSyncReceived(EventStore cloudData)
        {
            // Apply the missing cloud events to the local storage
            var cloudEvents = cloudData.GetEvents();
            var localEvents = mLocalEventStore.GetEvents();

            Debug.Log("EventStore -> Clound events count: " + cloudData.GetEvents().Count);
            Debug.Log("EventStore -> Local events count: " + mLocalEventStore.GetEvents().Count);

            // Except compares by WCEvent equality and yields distinct items, so a cloud event
            // equal to a local one is skipped, and duplicates within the cloud list are applied
            // once. Both lists are copies from GetEvents, so AddEvent inside the loop does not
            // change the sequence being enumerated.
            var unsyncedCloudEvents = cloudEvents.Except(localEvents);

            foreach (var cloudEvent in unsyncedCloudEvents)
            {
                HandleEvent(cloudEvent);
                mLocalEventStore.AddEvent(cloudEvent);
            }
        }

        /// <summary>
        /// Used when events need to be reporcesssed locally without syncing with cloud. 
        /// </summary>
        public void ReplayEvents()
        {
            foreach(var localEvent in mLocalEventStore.GetEvents())
            {
                HandleEvent(localEvent);
            }
        }

        public List<WCEvent> GetUnsyncedEvents(EventStore cloudData)
        {
            var cloudEvents = cloudData.GetEvents();
            var localEvents = mLocalEventStore.GetEvents();
            return localEvents.Except(cloudEvents).ToList();
        }

        private void HandleEvent(WCEvent localEvent)
        {
            if (eventHandlers.ContainsKey(localEvent.GetType()))
            {
                Debug.Log("EventStore -> Handling event of type: " + localEvent.GetType());
                var handler = eventHandlers[localEvent.GetType()];
                handler.Handle(localEvent);   
            }
        }
    }
}
