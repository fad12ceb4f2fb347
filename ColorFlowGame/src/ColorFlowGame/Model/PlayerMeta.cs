/*
 * Keeps a player's profile and progress. Identity strings and flags live in SecureStorage, each
 * pack's level results are cached in memory and stored as JSON under the pack name, time-trial
 * bests are stored under the game mode name, and a friend list is cached. RegisterScore is the
 * main write path: it pads the pack's list, keeps a result only when it needs fewer moves, adjusts
 * the star and completed-level totals, persists, and asks AchievementManager for a new
 * achievement. CompletedLevels is not stored; Initialize rebuilds it by summing each available
 * pack's non-None scores. Friends come from memory, then storage, then two chained network
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ColorFlowGame.Model.Generator;
using SocialPlatforms = UnityEngine.SocialPlatforms;
using System.Text;
using UniRx;

namespace ColorFlowGame.Model {

	public class PlayerMeta {

		/// <summary>
		/// Keys in SecureStorage. Each string or flag property below reads and writes one of them.
		/// </summary>
		public const string cIntroTutorialKey = "IntroTutorial";
		public const string cFacebookLoginKey = "FacebookLoginPassed";
		public const string cDidAcceptFacebookConnectionKey = "DidAcceptFacebookConnection";
		public const string cCollectedStarsKey = "CollectedStars";
		
		public const string cFacebookId = "PlayerFacebookId";
		public const string cParseObjectId = "PlayerParseObjectId";
		public const string cEmail = "PlayerEmail";
		public const string cName = "PlayerName";
		

		#region Private variables

		/// <summary>
		/// Per-pack cache of results keyed by pack name. Entry i holds level i+1. GetScore fills a
		/// pack's list from storage the first time that pack is asked for.
		/// </summary>
		private Dictionary<String, List<LevelScore>> mPlayerResultHistory;
		private List<SocialPlatforms.IAchievement> mAchievements;
        private List<FacebookUser> mFriends;
		/// <summary>
		/// Stays null until AddPaidPackId first runs. IsPackUnlocked and ResetPaidPackIds treat
		/// null as an empty set.
		/// </summary>
		private List<int> mUnlockedPaidPacksIds;

		#endregion
		#region Public properties

        /// <summary>
        /// Creates an empty score cache and the AchievementManager, which Initialize then sets up.
        /// </summary>
        public PlayerMeta()
        {
            mPlayerResultHistory = new Dictionary<String, List<LevelScore>>();

            AchievementManager = new AchievementManager();
        }

        public string FacebookId
        {
            // Reading writes an empty default when the key is absent, without calling Save. The
            // setter maps null to empty and saves at once. Email, Name and ParseUserObjectId
            // follow the same pattern.
            get
            {
                if (!SecureStorage.HasKey(cFacebookId))
                {
                    SecureStorage.SetString(cFacebookId, string.Empty);
                }

                return SecureStorage.GetString(cFacebookId, string.Empty);                
            }
            set
            {
                SecureStorage.SetString(cFacebookId, value ?? string.Empty);
                SecureStorage.Save();
            }
        }

        public string FacebookAvatarUrl
        {
            get
            {
				// An empty FacebookId yields a URL whose id segment is empty.
				return string.Format("https://graph.facebook.com/{0}/picture?type=square&height=100&width=100", FacebookId);
            }
        }

        public string Email
        {
            get
            {
                if (!SecureStorage.HasKey(cEmail))
                {
                    SecureStorage.SetString(cEmail, string.Empty);
                }

                return SecureStorage.GetString(cEmail, string.Empty);                
            }
            set
            {
                SecureStorage.SetString(cEmail, value ?? string.Empty);
                SecureStorage.Save();
            }
        }

        public string Name
        {
            get
            {
                if (!SecureStorage.HasKey(cName))
                {
                    SecureStorage.SetString(cName, string.Empty);
                }

                return SecureStorage.GetString(cName, string.Empty);
            }
            set
            {
                SecureStorage.SetString(cName, value ?? string.Empty);
                SecureStorage.Save();
            }
        }
        
        public string ParseUserObjectId
        {
            get
            {
                if (!SecureStorage.HasKey(cParseObjectId))
                {
                    SecureStorage.SetString(cParseObjectId, string.Empty);
                }

                return SecureStorage.GetString(cParseObjectId, string.Empty);
            }
            set
            {
                SecureStorage.SetString(cParseObjectId, value ?? string.Empty);
                SecureStorage.Save();
            }
        }

        public bool FacebookLoginScreenPassed
        {
            // Flags are stored as ints: any positive value reads as true, and the setter writes 0
            // or 1. IntroTutorialPassed and AcceptedFacebookConnection work the same way.
            get
            {
                if (!SecureStorage.HasKey(cFacebookLoginKey))
                {
                    SecureStorage.SetInt(cFacebookLoginKey, 0);
                }

                return SecureStorage.GetInt(cFacebookLoginKey, 0) > 0;
            }
            set
            {
                SecureStorage.SetInt(cFacebookLoginKey, value == false ? 0 : 1);
                SecureStorage.Save();
            }
        }

		public bool IntroTutorialPassed
		{
			get
			{
				if (!SecureStorage.HasKey(cIntroTutorialKey))
				{
					SecureStorage.SetInt(cIntroTutorialKey, 0);
				}
				
				return SecureStorage.GetInt(cIntroTutorialKey, 0) > 0;
			}
			set
			{
				SecureStorage.SetInt(cIntroTutorialKey, value == false ? 0 : 1);
				SecureStorage.Save();
			}
		}

        public bool AcceptedFacebookConnection
        {
            get
            {
                if (!SecureStorage.HasKey(cDidAcceptFacebookConnectionKey))
                {
                    SecureStorage.SetInt(cDidAcceptFacebookConnectionKey, 0);
                }

                return SecureStorage.GetInt(cDidAcceptFacebookConnectionKey, 0) > 0;
            }
            set
            {
                SecureStorage.SetInt(cDidAcceptFacebookConnectionKey, value == false ? 0 : 1);
                SecureStorage.Save();
            }
        }

		/// <summary>
		/// Held only in memory. Initialize rebuilds it from the stored pack scores, and
		/// RegisterScore raises it when a level is finished for the first time.
		/// </summary>
		public int CompletedLevels { get; set; }

		/// <summary>
		/// Unlike CompletedLevels, this total is stored. RegisterScore shifts it by the difference
		/// between the old and new scores.
		/// </summary>
		public int CollectedStars
		{
			get
			{
				if (!SecureStorage.HasKey(cCollectedStarsKey))
				{
					SecureStorage.SetInt(cCollectedStarsKey, 0);
				}
				
				return SecureStorage.GetInt(cCollectedStarsKey, 0);
			}
			set
			{
				SecureStorage.SetInt(cCollectedStarsKey, value);
				SecureStorage.Save();
			}
		}

		public AchievementManager AchievementManager { get; protected set; }

		#endregion
		#region Static public properties

        /// <summary>
        /// Assigned from outside; nothing in this class sets it.
        /// </summary>
        public static PlayerMeta Instance { get; set; }
			
        #endregion

		public void Initialize()
		{
			AchievementManager.Initialize();

			// Reset first because UpdateCompletedLevels adds each pack's count to the running
			// total; without the reset, a second call would double the total.
			CompletedLevels = 0;

			ColorFlowGame.Model.Generator.ColorGraphGenerator.GetAvailablePacks().ForEach(UpdateCompletedLevels);

		}

		/// <summary>
		/// Loads a pack's scores from storage once and caches them. Later calls return the same
		/// list, so changes a caller makes to it land in the cache.
		/// </summary>
		public List<LevelScore> GetScore(String packName)
		{
			if (!mPlayerResultHistory.ContainsKey(packName))
			{
				mPlayerResultHistory.Add(packName, loadPackData(packName));
			}
			return mPlayerResultHistory[packName];
		}

		public void AddPaidPackId(int packId)
		{
			if (object.ReferenceEquals(null, mUnlockedPaidPacksIds))
			{
				mUnlockedPaidPacksIds = new List<int>();
			}

			// Skips ids already present, so the list holds no duplicates.
			if (!IsPackUnlocked(packId))
			{
				mUnlockedPaidPacksIds.Add(packId);
			}
		}

		public void ResetPaidPackIds()
		{
			if (object.ReferenceEquals(null, mUnlockedPaidPacksIds))
			{
				return;
			}

			mUnlockedPaidPacksIds.Clear();
		}

		public bool IsPackUnlocked(int packId)
		{
			if (object.ReferenceEquals(null, mUnlockedPaidPacksIds))
			{
				return false;
			}
			
			foreach (var id in mUnlockedPaidPacksIds)
			{
				if (id == packId)
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Serves friends from memory first, then from SecureStorage. Only when both are empty does
        /// it ask Facebook and then the game server, and a failure in either request reaches
        /// getFacebookFriendsFailed. Because an empty list counts as not loaded, a fetch that
        /// returns no friends is repeated on the next call.
        /// </summary>
        public void GetFacebookFriends(Action<List<FacebookUser>> getFacebookFriendsSucceded, Action getFacebookFriendsFailed)
        {
            if (mFriends == null || mFriends.Count == 0)
            {
                // Load from storage
                mFriends = loadFacebookFriends();

                Debug.Log("PlayerMeta -> Freinds count from persistence: " + mFriends.Count);

                // If storage holds friends but the success callback is null, neither branch runs
                // and no request is made.
                if (!object.ReferenceEquals(null, getFacebookFriendsSucceded) && mFriends.Count != 0)
                {
                    getFacebookFriendsSucceded(mFriends);
                }
                else if (mFriends.Count == 0)
                {
                    Debug.Log("PlayerMeta -> Friends is null, getting some");

                    // Try to load from Facebook
                    FacebookHelper.Instance.GetFriendsList(
                        facebookFriendList =>
                        {
                            Debug.Log("PlayerMeta -> Starting find friends request");

                            // The failure callback of this second request passes the failure
                            // on to the caller's failure action.
                            FlowGameMain.Instance.GetFacebookFriendsProgress(FacebookId, facebookFriendList,
                                friends =>
                                {
                                    Debug.Log("PlayerMeta -> Find friends request ended");

                                    // Replaces the cache with a fresh list of the server's friends
                                    // before saving them and reporting them to the caller.
                                    mFriends = new List<FacebookUser>();

                                    Debug.Log("PlayerMeta -> Friends count: " + friends.Count);
                                    foreach (var f in friends)
                                    {
                                        Debug.Log("PlayerMeta -> Adding friend: " + f.Id);
                                        mFriends.Add(f);
                                    }

                                    // Save local
                                    saveFacebookFriends(mFriends);

                                    if (!object.ReferenceEquals(null, getFacebookFriendsSucceded))
                                    {
                                        getFacebookFriendsSucceded(mFriends);
                                    }

                                },
                                () =>
                                {
                                    if (!object.ReferenceEquals(null, getFacebookFriendsFailed))
                                    {
                                        getFacebookFriendsFailed();
                                    }
                                });
                        },
                        () =>
                        {
                            Debug.Log("PlayerMeta -> Get Friends Error");

                            if (!object.ReferenceEquals(null, getFacebookFriendsFailed))
                            {
                                getFacebookFriendsFailed();
                            }
                        });
                   
                }
                
            }
            else if (!object.ReferenceEquals(null, getFacebookFriendsSucceded))
            {
                getFacebookFriendsSucceded(mFriends);
            }
        }
		
		/// <summary>
		/// Level is 1-based, and anything outside 1..Count returns a None score. For example, with
		/// three stored scores, level 4 and level 0 both give None, while level 1 returns
		/// scores[0].
		/// </summary>
		public LevelScore GetScore(String packName, int level)
		{
			var scores = GetScore(packName);

            if (level <= 0 || level > scores.Count)
            {
                return new LevelScore(LevelScoreType.None);
            }

            return scores[level - 1];
		}

        /// <summary>
        /// Records a result only when it improves on the stored one, updating stars, completed
        /// counts, storage and achievements. Returns any achievement earned, and isHighScore tells
        /// the caller whether the result was kept.
        /// </summary>
        public Achievement? RegisterScore(LevelPack pack, int level, LevelScoreType score, int moves, out bool isHighScore, bool shouldReportStoreToAchivManager = true)
        {
            Debug.Log("PlayerMeta -> Registering score: " + score + " for level: " + level);

            try
            {

                if (!mPlayerResultHistory.ContainsKey(pack.Name))
                {
                    mPlayerResultHistory.Add(pack.Name, new List<LevelScore>());
                }

                // Pads the list with None entries so that index level-1 exists; for example, two
                // stored entries and level 5 adds three. A level of 0 or less makes the index
                // below throw, and the catch turns that into a null result with isHighScore false.
                for (var i = mPlayerResultHistory[pack.Name].Count; i < level; i++)
                {
                    mPlayerResultHistory[pack.Name].Add(new LevelScore(LevelScoreType.None));
                }

                // A BestMoves of 0 marks a level never finished. Otherwise the result is kept only
                // with strictly fewer moves: with a best of 12, a new 10 replaces it but a new 12
                // does not.
                if (mPlayerResultHistory[pack.Name][level - 1].BestMoves == 0 || mPlayerResultHistory[pack.Name][level - 1].BestMoves > moves)
                {
                    var oldScore = mPlayerResultHistory[pack.Name][level - 1];

                    // Stars change by the enum value of the new score minus that of the old one,
                    // with a never-scored level counted as Completed.
                    if (score != LevelScoreType.None)
                    {
                        var prevScore = oldScore.Score;

                        if (prevScore == LevelScoreType.None)
                        {
                            prevScore = LevelScoreType.Completed;
                        }

                        if (prevScore != LevelScoreType.None)
                        {
                            CollectedStars -= (int)prevScore;
                            CollectedStars += (int)score;
                        }
                    }

                    // Counted once per level, on its first finish, for both the pack and the
                    // overall total.
                    if (mPlayerResultHistory[pack.Name][level - 1].BestMoves == 0)
                    {
                        pack.CompletedLevels++;
                        CompletedLevels++;
                    }
                    
                    mPlayerResultHistory[pack.Name][level - 1] = new LevelScore(score, moves);
                    
                    Debug.Log("PlayerMeta -> Before persist");
                    persistPackData(pack.Name);
                    Debug.Log("PlayerMeta -> After persist");

                    // Checked after the totals above are updated, so the achievement check sees
                    // this result.
                    var achievement = AchievementManager.CheckForAchievement(pack, CompletedLevels, CollectedStars);
                    
                    Debug.Log("PlayerMeta -> After check for achiv");

                    if (shouldReportStoreToAchivManager)
                    {

                        // Reporting is posted to the main thread and reads CollectedStars and
                        // CompletedLevels when it runs, not when it is posted.
                        MainThreadDispatcher.Post(() =>
                        {
                            AchievementManager.ReportCollectedStars(CollectedStars);
                            Debug.Log("PlayerMeta -> After Report colected stars");

                            AchievementManager.ReportCompletedLevels(CompletedLevels);
                            Debug.Log("PlayerMeta -> After Report ccompleted levels");

                        });
                    }

                    // SaveProgress stores the achievement state; SecureStorage.Save then commits
                    // the pack JSON and star count written above.
                    SaveProgress();
                    SecureStorage.Save();

                    isHighScore = true;

                    return achievement;
                    
                }

                isHighScore = false;

                return null;
            }
            catch (Exception e)
            {
                isHighScore = false;
                Debug.Log("PlayerMeta -> Exception: " + e.Message);
                return null;
            }
        }

		/// <summary>
		/// Only a strictly higher count replaces the best, so an equal count leaves isHighScore
		/// false. The achievement check runs only when reporting is enabled.
		/// </summary>
		public Achievement? RegisterTimeTrialScore(GameMode gameMode, int completedLevels, out bool isHighScore, bool shouldReportStoreToAchivManager = true)
		{
			var prevHighScore = GetTimeTrialScore(gameMode);

			Debug.Log("EventStore -> Got previous score");

			if (completedLevels > prevHighScore)
			{
				isHighScore = true;

				if (shouldReportStoreToAchivManager)
				{
				    MainThreadDispatcher.Post(() =>
				    {
				        Debug.Log("EventStore -> Attempting so set trial score");

				        AchievementManager.ReportTimeTrialScore(gameMode, completedLevels);
				    });
				}    

				Debug.Log("EventStore -> Attempting so set trial score");

				SetTimeTrialScore(gameMode, completedLevels);

				Debug.Log("EventStore -> Set trial score");

				if (shouldReportStoreToAchivManager)
				{
					return AchievementManager.CheckForTimeTrialAchievement(gameMode, completedLevels);
				}

				return null;
			}

			isHighScore = false;

			return null;
		}

		/// <summary>
		/// Best counts are stored under the mode's enum name, so GameMode.TimeTrial1Minute is
		/// stored under "TimeTrial1Minute". An absent key reads as 0.
		/// </summary>
		public int GetTimeTrialScore(GameMode gameMode)
		{
			if (SecureStorage.HasKey(gameMode.ToString()))
			{
				return SecureStorage.GetInt(gameMode.ToString(), 0);
			}

			return 0;
		}

		public void SetTimeTrialScore(GameMode gameMode, int completedLevels)
		{
			SecureStorage.SetInt(gameMode.ToString(), completedLevels);
		}

		/// <summary>
		/// Sets the pack's count to the number of its non-None scores and adds that count to the
		/// overall CompletedLevels.
		/// </summary>
		public void UpdateCompletedLevels(LevelPack pack)
		{
			var results = GetScore(pack.Name);

			pack.CompletedLevels = results.Count(s => s.Score != LevelScoreType.None);
			CompletedLevels += pack.CompletedLevels;
		}

		/// <summary>
		/// Clears scores, stars, time-trial bests and achievements.
		/// </summary>
		public void ResetProgress()
		{
			SecureStorage.DeleteKey(DesignerLevelPack.DesignerPackName);

			// Deletes the stored data of every pack currently in the cache before the cache is
			// replaced.
			foreach (var key in mPlayerResultHistory.Keys)
			{
				SecureStorage.DeleteKey(key);
			}

			mPlayerResultHistory = new Dictionary<string, List<LevelScore>>();

			CollectedStars = 0;
			
			// Recomputes each pack's own count after the deletes. The total this accumulates is
			// discarded by the next line.
			ColorFlowGame.Model.Generator.ColorGraphGenerator.GetAvailablePacks().ForEach(UpdateCompletedLevels);

			CompletedLevels = 0;
			
			SetTimeTrialScore(GameMode.TimeTrial30Seconds, 0);
			SetTimeTrialScore(GameMode.TimeTrial1Minute, 0);
			SetTimeTrialScore(GameMode.TimeTrial2Minutes, 0);
			SetTimeTrialScore(GameMode.TimeTrial4Minutes, 0);

			AchievementManager.ResetPlayerAchievements();
			
			SaveProgress();
		}

		public void SaveProgress()
		{
			AchievementManager.SaveAchivements();
			AchievementManager.SaveUnreportedAchivements();
		}

        /// <summary>
        /// Clears the cache and stores an empty friends object, so the next load returns an empty
        /// list.
        /// </summary>
        public void ResetFriends()
        {
            mFriends = null;
            saveFacebookFriends(null);
        }
		
        #region Persistence

		/// <summary>
		/// Writes the pack's scores as a JSON array of each LevelScore's JSON but does not call
		/// Save; RegisterScore commits afterwards.
		/// </summary>
		private void persistPackData(String packName)
		{
			var scoreObjects = mPlayerResultHistory[packName].Select(s => s.GetJson()).ToList();
			var scoreString = Json.Serialize(scoreObjects);

			Debug.Log("Saving player score: " + scoreString);

			SecureStorage.SetString(packName, scoreString);
		}

		private List<LevelScore> loadPackData(String packName)
		{
			// The designer pack is never read from storage and always starts empty, as does any
			// pack with no stored key.
			if((SecureStorage.HasKey(packName)) && (packName != DesignerLevelPack.DesignerPackName))
			{
				var jsonString = SecureStorage.GetString(packName, string.Empty);

				var jsonNode = SimpleJSON.JSON.Parse(jsonString);

				Debug.Log(String.Format("Loading player score {0} for package {1}", jsonNode, packName));

				return jsonNode.AsArray.Childs.Select(s => LevelScore.FromJson(s)).ToList();
			}

			return new List<LevelScore>();
		}

        /// <summary>
        /// Friends are stored under "FriendsFacebookWC" as an object whose "F" array holds each
        /// user's JSON. An empty string or a missing "F" yields an empty list.
        /// </summary>
        private List<FacebookUser> loadFacebookFriends()
        {
            var friedsList = new List<FacebookUser>();

            var jsonString = SecureStorage.GetString("FriendsFacebookWC", string.Empty);

            Debug.Log("PlayerMeta -> String got from friends: " + jsonString);

            if (jsonString.Equals(string.Empty))
            {
                return friedsList;
            }

            var jsonNode = SimpleJSON.JSON.Parse(jsonString);

            if ((jsonNode["F"] != null) && (jsonNode["F"].AsArray != null))
            {
                var friends = jsonNode["F"].AsArray.Childs.Select(n => FacebookUser.FromJson(n));

                friedsList.AddRange(friends);
            }

            return friedsList;
        }

        private void saveFacebookFriends(List<FacebookUser> friends)
        {

            // Posted to the main thread, so the write happens later. A null or empty list stores
            // an object without "F".
            MainThreadDispatcher.Post(() =>
            {
                var friendsDict = new Dictionary<string, object>();

                if ((friends != null) && (friends.Count > 0))
                {
                    friendsDict.Add("F", friends.Select(n => n.GetJson()).ToList());
                }

                Debug.Log("PlayerMeta -> String saved for friends: " + Json.Serialize(friendsDict));

                SecureStorage.SetString("FriendsFacebookWC", Json.Serialize(friendsDict));
                SecureStorage.Save();

            });

        }
        #endregion

		/// <summary>
		/// Prefixes the achievement's enum name with a fixed identifier.
		/// </summary>
		private string getAchievmentString(Achievement achievement)
		{
			return string.Format("Pelmebex.WaterColors.ach.{0}", achievement.ToString());
		}
	}
}
