/*
 * Ties one player's local EventStore to a CloudStorage. The constructor loads the saved events and
 * initializes storage, so the wrapper is ready as soon as it is injected. New events go through
 * AddEvent, which stores and saves them locally before asking the cloud storage to push. Pulling,
 * syncing, replay and friend lookup are passed straight to CloudStorage.
 */
using System;
using System.Collections.Generic;
using Assets.FlowColor.Sources.Achievements;
using Assets.FlowColor.Sources.Social;
using ColorFlowGame.Views.Achievements;
using SimpleJSON;
using SmartLocalization;
using testconsoleflow.FlowColor.Sources.Persistence;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UniRx;
using UnityEngine;
using Zenject;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class CloudWrapper
    {
        private CloudStorage cloudStorage;
        private EventStore eventStore;

        [Inject]
        public CloudWrapper(string facebookId, EventStore eventStore, CloudStorage cloudStorage)
        {
            this.eventStore = eventStore;
            this.eventStore.Load();

            this.cloudStorage = cloudStorage;
            this.cloudStorage.Initialize();
        }

        public void PullData(Action completedPullAction = null)
        {
            // The continuation runs once the pull task completes; it logs the events now in the
            // local store and then calls the optional callback.
            cloudStorage.PullData().ContinueWith(t =>
            {
                foreach (var e in eventStore.GetEvents())
                {
                    Debug.Log("\nEvent received:\n\t" + e.ToString());
                }

                //if we have an action after pulling has complete, call it here.
                if (!object.ReferenceEquals(null, completedPullAction))
                {
                    completedPullAction();
                }
            });
        }

        public void GetFacebookFriends(List<FacebookUser> friends, Action<List<FacebookUser>> findFriendsOnServerSuccessAction, Action findFriendsFailed)
        {
            cloudStorage.FindFriendsOnServer(friends, findFriendsOnServerSuccessAction, findFriendsFailed);
        }

        public void ReplayEvents()
        {
            cloudStorage.ReplayEvents();
        }

        public void SyncWith(EventStore eventStore)
        {
            cloudStorage.SyncWith(eventStore);
        }

        public void ResetProgress(){
            eventStore.Reset();
        }

        public void Load()
        {
            eventStore.Load();
        }

        public void Save()
        {
            eventStore.Save();
        }

        public void AddEvent(WCEvent wcEvent)
        {
            // A null event, store or storage makes this call a no-op: nothing is stored, saved or
            // pushed.
            if(null == wcEvent || null == eventStore || null == cloudStorage)
            {
                return;
            }
            
            //Then push to event store to
            eventStore.AddEvent(wcEvent);
            eventStore.Save();

            // The push starts only after the event has been saved locally, so the event stays on
            // the device whatever happens to the push.
            Observable.Start(() =>
            {
                cloudStorage.PushData();
            });
        }
    }
}
