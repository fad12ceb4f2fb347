/*
 * Routes progress events either to a locally saved anonymous EventStore, when no user id is given,
 * or to a per-user CloudWrapper that is made on first use by the injected factory and cached by
 * user id. SetUserContext replays a user's own events, then merges any anonymous events into that
 * user's wrapper and empties the anonymous store. The first user id that ever got a wrapper is
 * kept in SecureStorage, which must be initialized first or its reads fall back to defaults.
 */
using System;
using System.Collections.Generic;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using Zenject;
using UnityEngine;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class CloudManager
    {
        public const string cFirstUserId = "CMFirstUserId";
        
        /// <summary>
        /// One wrapper per user id. Every path checks ContainsKey before createWrapper, because
        /// Dictionary.Add throws on a key that is already present.
        /// </summary>
        private Dictionary<string, CloudWrapper> cloudWrappers;
        private EventStore anonymousEventStore;

        [Inject] private CloudWrapperFactory cloudWrapperFactory;

        /// <summary>
        /// The getter writes an empty entry when the key is absent, so an unset value reads as the
        /// empty string. The setter stores null as empty and saves at once.
        /// </summary>
        public string firstUserId
        {
            get{
                if(!SecureStorage.HasKey(cFirstUserId)){
                    SecureStorage.SetString(cFirstUserId, string.Empty);
                }
                return SecureStorage.GetString(cFirstUserId, string.Empty);
            }
            set{
                SecureStorage.SetString(cFirstUserId, value == null? string.Empty : value);
                SecureStorage.Save();
            }
        }
        public CloudManager()
        {
            cloudWrappers = new Dictionary<string, CloudWrapper>();
            anonymousEventStore = new EventStore();
            anonymousEventStore.Load();
        }
        
        /// <summary>
        /// The order matters. The anonymous store is reloaded from storage and the user's own
        /// events are replayed. Only then are anonymous events merged and reset, so a second call
        /// does not merge them again. For example, 3 anonymous events are synced once, and the
        /// count is 0 afterwards.
        /// </summary>
        public void SetUserContext(string userId)
        {
            if(string.IsNullOrEmpty(userId)){
                Debug.Log("EventStore -> Sync id is null");
                return;
            }
            if (!cloudWrappers.ContainsKey(userId)) {
                createWrapper (userId);
            }
            anonymousEventStore.Load();
            cloudWrappers[userId].ReplayEvents();
            if(anonymousEventStore.GetEvents().Count > 0){
                cloudWrappers[userId].SyncWith (anonymousEventStore);
                anonymousEventStore.Reset();
            }
        }

        public void ResetLocalUserProgress() {
            anonymousEventStore.Reset ();
        }

        public void ResetCloud(string userId) {
            if (string.IsNullOrEmpty (userId)) {
                Debug.Log("EventStore -> Reset id is null");
                return;
            }
            if (!cloudWrappers.ContainsKey (userId)) {
                createWrapper (userId);
            }
            cloudWrappers [userId].ResetProgress ();
        }
        
        /// <summary>
        /// Anonymous events are loaded, appended and saved in one step, so the stored list stays
        /// current before any later SetUserContext merges it.
        /// </summary>
        public void AddEvent (WCEvent wcEvent, string userId)
        {
            if(string.IsNullOrEmpty(userId)){
                anonymousEventStore.Load();
                Debug.Log("EventStore -> Adding event to anon store");
                anonymousEventStore.AddEvent(wcEvent);
                anonymousEventStore.Save();
                return;
            }
            Debug.Log("EventStore -> Adding event to store with id: "+userId);
            if (!cloudWrappers.ContainsKey(userId))
            {
                createWrapper(userId);
            }
            cloudWrappers[userId].AddEvent(wcEvent);
        }

        /// <summary>
        /// An empty id returns before any wrapper is reached, so completedPullAction is not
        /// invoked.
        /// </summary>
        public void PullData (string userId, Action completedPullAction = null)
        {
            if(string.IsNullOrEmpty(userId)){
                Debug.Log("EventStore -> Pull data id is null");
                return;
            }
            if (!cloudWrappers.ContainsKey(userId))
            {
                createWrapper(userId);
            }
            cloudWrappers[userId].PullData(completedPullAction);
        }

        public void GetFacebookFriendsProgress(string userId, List<FacebookUser> friends, Action<List<FacebookUser>> findFriendsOnServerSuccessAction, Action findFriendsFailed)
        {
            if (!cloudWrappers.ContainsKey(userId))
            {
                createWrapper(userId);
            }

            cloudWrappers[userId].GetFacebookFriends(friends, findFriendsOnServerSuccessAction, findFriendsFailed);
        }

        /// <summary>
        /// Records userId as firstUserId only when none is stored yet. With ids A and then B,
        /// firstUserId stays A.
        /// </summary>
        private void createWrapper(string userId){
            if(string.IsNullOrEmpty(firstUserId)){
                firstUserId = userId;
            }
            if(cloudWrapperFactory == null){
                Debug.Log("Cloud factory is null");
            }
            cloudWrappers.Add(userId, cloudWrapperFactory.Create(userId));

        }

    }
}
