/*
 * Keeps one user's progress in a Parse object of class UserProgress, found by its fbId field,
 * which holds a list of serialized events and a progress JSON string. PullData fetches that
 * object, rebuilds its events into an EventStore and passes them to CloudSync.OnSyncReceived. When
 * no object exists, one is created from CloudSync's local event store. PushData appends the events
 * that CloudSync reports as missing from the cloud, refreshes name, email and progress, and saves.
 * Pull and push share the fetched object, so a push before any successful pull does nothing.
 */
using System;
using System.Threading.Tasks;
using Parse;
using System.Collections;
using System.Collections.Generic;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Model;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using System.Linq;
using UnityEngine;

namespace testconsoleflow.FlowColor.Sources.Persistence.CloudSync
{
    public class CloudStorage {
        private const string cClassName = "UserProgress";

        /// <summary> 
        /// Informs if the cloud data has been already loaded.
        /// </summary>
        public bool CloudDataLoaded { get; set; }

        /// <summary>
        /// CloudDataLoaded starts false, so the first PushData waits for a pull.
        /// </summary>
        public CloudStorage (string facebookId, CloudSync cloudSync)
        {
            this.CloudDataLoaded = false; 
            this.mFacebookId = facebookId;
            this.mCloudSync = cloudSync;
        }
        
        public void Initialize ()
        {
            ParseClient.Initialize("PARSE_APPLICATION_ID_PLACEHOLDER", "PARSE_DOTNET_KEY_PLACEHOLDER");
        }
        
        public void ReplayEvents ()
        {
            mCloudSync.ReplayEvents ();
        }

        public void SyncWith (EventStore eventStore)
        {
            mCloudSync.OnSyncReceived (eventStore);
        }
       

        /// <summary>
        /// Guards the check-and-replace of mPullTask, so concurrent PullData calls share one query.
        /// </summary>
        private object mLock = new object ();

        /// <summary>
        /// Queries every object whose fbId is among the friends' ids and maps each one to a
        /// FacebookUser with an empty name and its progressLevels string. Any exception ends in
        /// findFriendsFailed, whether it comes from a failed query surfacing through t.Result or
        /// from the success callback itself.
        /// </summary>
        public void FindFriendsOnServer (List<FacebookUser> friends, Action<List<FacebookUser>> findFriendsOnServerSuccessAction, Action findFriendsFailed)
        {
            Debug.Log ("ParserServer -> In query");
            List<string> friendIds = friends.Select (f => f.Id).ToList ();
            ParseQuery<ParseObject> query = ParseObject.GetQuery (cClassName).WhereContainedIn ("fbId", friendIds);
            query.FindAsync().ContinueWith((Task<System.Collections.Generic.IEnumerable<Parse.ParseObject>> t) =>
                {
                    try {
                        var friendsOnServer = t.Result.ToList ();
                        foreach (ParseObject po in friendsOnServer) {
                            Debug.Log ("ParserServer -> Object id from query: " + po.Get<string> ("fbId"));
                        }
                        List<FacebookUser> f = friendsOnServer.Select (po =>
                                new FacebookUser (po.Get<string> ("fbId"), string.Empty, po.Get<string> ("progressLevels"))
                        ).ToList ();
                        findFriendsOnServerSuccessAction (f);
                    } catch (Exception) {
                        findFriendsFailed ();
                    }
                });
        }

        /// <summary>
        /// The last non-empty name and email seen. An empty PlayerMeta value keeps the earlier one.
        /// </summary>
        private string mEmail = string.Empty;
        private string mName = string.Empty;
       
        /// <summary>
        /// While a pull is running, the same task is returned. FirstAsync faults when no object
        /// matches, and t.Result rethrows that as an AggregateException. Only the ObjectNotFound
        /// code leads to creating a new object; other failures are swallowed. CloudDataLoaded
        /// becomes true only once an object is held.
        /// </summary>
        public Task PullData () {
            lock (mLock) {
                if(mPullTask != null && !mPullTask.IsCompleted){
                    return mPullTask;
                }
                ParseQuery<ParseObject> query = ParseObject.GetQuery (cClassName).WhereEqualTo ("fbId", this.mFacebookId);
                mPullTask = query.FirstAsync().ContinueWith((Task<Parse.ParseObject> t) =>
                    {
                        try{
                            mParseObject = t.Result;
                            pullReceived();
                        }catch(AggregateException e){
                            if(e.InnerExceptions.Any(e2 => e2 is ParseException && (e2 as ParseException).Code == ParseException.ErrorCode.ObjectNotFound)){
                                tryCreateNewObject(mCloudSync.LocalEventStore);
                            }
                        }catch(Exception){
                        }
                        if(mParseObject != null){
                            CloudDataLoaded = true;
                        }
                    }
                );
                return mPullTask;
            }
        }


        /// <summary>
        /// Unless data is loaded, the push is chained after a pull. If that pull neither finds nor
        /// creates an object, pushAction sees no object and does nothing.
        /// </summary>
        public void PushData ()
        {
            try{
                if(!CloudDataLoaded){
                    PullData().ContinueWith(t => pushAction());                                        
                }else{
                    pushAction();
                }
            }catch(Exception){
            }
        }
        
        private void pullReceived() {
            try{
                if(mParseObject != null){
                    EventStore cloudEvents = getCloudEventStore(mParseObject);
                    mCloudSync.OnSyncReceived(cloudEvents);
                }
            }catch(Exception){

            }
        }
        /// <summary>
        /// Only the events CloudSync reports as missing from the cloud copy are appended to the
        /// events list, so events already stored are not added twice. SaveAsync is not awaited, so
        /// the catch covers only the synchronous steps.
        /// </summary>
        private void pushAction(){

            try
            {
                Debug.Log("EventStore -> Pushing data to cloud");
                if(mParseObject != null){
                    EventStore cloudEvents = getCloudEventStore (mParseObject);
                    List<WCEvent> unsyncedEvents = mCloudSync.GetUnsyncedEvents (cloudEvents);


                    if (!string.IsNullOrEmpty (PlayerMeta.Instance.Email) && !mEmail.Equals (PlayerMeta.Instance.Email)) {
                        mEmail = PlayerMeta.Instance.Email;
                    }
                    if (!string.IsNullOrEmpty (PlayerMeta.Instance.Name) && !mName.Equals (PlayerMeta.Instance.Name)) {
                        mName = PlayerMeta.Instance.Name;
                    }
                    mParseObject ["name"] = mName;
                    mParseObject ["email"] = mEmail;
                    mParseObject.AddRangeToList ("events", unsyncedEvents.Select (e => e.Serialize ()));

                    mParseObject ["progressLevels"] = getSimplifiedJsonProgress (); // this is for friends score
                    mParseObject.SaveAsync ();
                }

            }
            catch (Exception)
            {
                // Do nothing
            }
        }
        
        /// <summary>
        /// Blocks on the save. mParseObject is set only after the save succeeds, so a failed save
        /// leaves no object and CloudDataLoaded stays false.
        /// </summary>
        private void tryCreateNewObject(EventStore eventStore){
            ParseObject cloudStore = createCloudEventStore (eventStore);
            try
            {
                cloudStore.SaveAsync().Wait();
                mParseObject = cloudStore;
            }
            catch (Exception)
            {
                //Do nothing
            }
        }
        
        /// <summary>
        /// Any exception, such as a missing events field or an unknown type tag from
        /// WCEvent.Deserialize, stops the loop and returns what was added so far. If the third of
        /// five events is bad, the store holds two.
        /// </summary>
        private EventStore getCloudEventStore (ParseObject parseObject)
        {
            EventStore cloudEventStore = new EventStore ();
            try
            {
                var remoteEvents = parseObject.Get<IList<IDictionary<string, object>>>("events");
                foreach (IDictionary<string, object> eventDictionary in remoteEvents)
                {
                    Debug.Log("EventStore -> Adding event from CloudStorage");
                    cloudEventStore.AddEvent(WCEvent.Deserialize(eventDictionary));
                }
            }catch (Exception){
                //Do nothing
            }
            return cloudEventStore;
        }

        /// <summary>
        /// Builds a new object, without saving it, carrying fbId, every local event and the
        /// progress string.
        /// </summary>
        private ParseObject createCloudEventStore (EventStore eventStore)
        {
            ParseObject newCloudObject = new ParseObject (cClassName);
            List<WCEvent> events = eventStore.GetEvents ();
            newCloudObject ["fbId"] = mFacebookId;
            newCloudObject.AddRangeToList ("events", events.Select (e => e.Serialize ()));
            newCloudObject ["progressLevels"] = getSimplifiedJsonProgress (); // this is for friends score
            return newCloudObject;
        }

        /// <summary>
        /// Makes one FriendProgress JSON per available pack from its Id and CompletedLevels, and
        /// serializes them together as a single JSON list string.
        /// </summary>
        private static string getSimplifiedJsonProgress(){
            List<object> progress = ColorGraphGenerator.GetAvailablePacks ().Select (p => {
                FriendProgress friendProgress = new FriendProgress (p.Id, p.CompletedLevels);
                return friendProgress.GetJSON ();
            }).ToList ();

            var saveJson = Json.Serialize (progress);
            Debug.Log ("ParserServer -> Json progress: " + saveJson);
            return saveJson;
        }

        private string mFacebookId;

        /// <summary>
        /// Null until a pull finds the object or a new one is saved.
        /// </summary>
        private ParseObject mParseObject;

        private Task mPullTask;

        private CloudSync mCloudSync;
    }
}
