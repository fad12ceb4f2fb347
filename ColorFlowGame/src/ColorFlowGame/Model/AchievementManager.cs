/*
 * Tracks which achievements the player has earned and sends them, along with leaderboard scores,
 * to the Social platform once Google Play Games is activated. Earned ids are kept as
 * comma-separated strings in SecureStorage. Initialize must run first, because it creates both id
 * lists; until then every member that reads them throws. CheckForAchievement and
 * CheckForTimeTrialAchievement pass each qualifying achievement to reportAchivement, which records
 * it and calls Social.ReportProgress. The report callback removes the id from the unreported list,
 * and persisting either list is left to the caller through the Save methods. The same namespace
 * also holds achievement display data, level packs with lock and shuffle rules, and per-level
 * scores with a compact JSON form.
 */
namespace ColorFlowGame.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
	using SmartLocalization;
	using UnityEngine;
	using GooglePlayGames;
	using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Achievement state lives in two in-memory id lists that are loaded once in Initialize and
    /// written back only when a Save method is called.
    /// </summary>
    public class AchievementManager
    {
        #region Constants

        /// <summary>
        /// SecureStorage keys for the earned ids and for the ids whose platform report has not yet
        /// succeeded.
        /// </summary>
        public const string cSavedAchivementIdsKey = "saved-ach";
        public const string cUnreportedAchivementIdsKey = "unreported-ach";
        public const string cCollectedStarsLeaderboardId = "LEADERBOARD_ID_COLLECTED_STARS";
        public const string cCompletedLevelsLeaderboardId = "LEADERBOARD_ID_COMPLETED_LEVELS";
        public const string c30secLeaderboardId = "LEADERBOARD_ID_TIME_TRIAL_30_SEC";
        public const string c1minLeaderboardId = "LEADERBOARD_ID_TIME_TRIAL_1_MIN";
		public const string c2minLeaderboardId = "LEADERBOARD_ID_TIME_TRIAL_2_MIN";
		public const string c4minLeaderboardId = "LEADERBOARD_ID_TIME_TRIAL_4_MIN";

        /// <summary>
        /// Maps each Achievement to the id string sent to the platform and stored locally.
        /// getAchievmentString indexes this table directly, so an Achievement with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<Achievement, string> cAchievementMappings = new Dictionary<Achievement, string>
        {
            { Achievement.Complete15Levels, "ACHIEVEMENT_ID_COMPLETE_15_LEVELS" },
            { Achievement.Complete25Levels, "ACHIEVEMENT_ID_COMPLETE_25_LEVELS" },
            { Achievement.Complete50Levels, "ACHIEVEMENT_ID_COMPLETE_50_LEVELS" },
            { Achievement.Complete100Levels, "ACHIEVEMENT_ID_COMPLETE_100_LEVELS" },
            { Achievement.Complete200Levels, "ACHIEVEMENT_ID_COMPLETE_200_LEVELS" },
            { Achievement.Complete270Levels, "ACHIEVEMENT_ID_COMPLETE_270_LEVELS" },
            { Achievement.CompletePack1, "ACHIEVEMENT_ID_COMPLETE_PACK_1" },
            { Achievement.CompletePack2, "ACHIEVEMENT_ID_COMPLETE_PACK_2" },
            { Achievement.CompletePack3, "ACHIEVEMENT_ID_COMPLETE_PACK_3" },
            { Achievement.CompletePack4, "ACHIEVEMENT_ID_COMPLETE_PACK_4" },
            { Achievement.CompletePack5, "ACHIEVEMENT_ID_COMPLETE_PACK_5" },
            { Achievement.CompletePack6, "ACHIEVEMENT_ID_COMPLETE_PACK_6" },
            { Achievement.Collected50Stars, "ACHIEVEMENT_ID_COLLECTED_50_STARS" },
            { Achievement.Collected100Stars, "ACHIEVEMENT_ID_COLLECTED_100_STARS" },
            { Achievement.Collected250Stars, "ACHIEVEMENT_ID_COLLECTED_250_STARS" },
            { Achievement.Collected500Stars, "ACHIEVEMENT_ID_COLLECTED_500_STARS" },
            { Achievement.Collected800Stars, "ACHIEVEMENT_ID_COLLECTED_800_STARS" },
			{ Achievement.TimeTrial30Seconds, "ACHIEVEMENT_ID_TIME_TRIAL_30_SEC" },
			{ Achievement.TimeTrial1Minute, "ACHIEVEMENT_ID_TIME_TRIAL_1_MIN" },
			{ Achievement.TimeTrial2Minutes, "ACHIEVEMENT_ID_TIME_TRIAL_2_MIN" },
			{ Achievement.TimeTrial4Minutes, "ACHIEVEMENT_ID_TIME_TRIAL_4_MIN" }
        };
        #endregion

        #region Members

        /// <summary>
        /// Guards the additions in reportAchivement and the removals in onAchivementReported,
        /// because report callbacks change the unreported list.
        /// </summary>
        private object unreportedAchivementsLock = new object();
        /// <summary>
        /// Every achievement ever awarded on this device, as platform ids. It stays null until
        /// Initialize runs.
        /// </summary>
        private List<string> mSavedAchievementIds;
        /// <summary>
        /// Ids that were awarded but have had no successful report callback yet.
        /// sendUnreportedAchievements retries them.
        /// </summary>
        private List<string> mUnreportedAchievementIds;
        /// <summary>
        /// Set on the first AuthenticateUser call and never cleared, so later calls do nothing
        /// unless forced, even when authentication failed.
        /// </summary>
        private bool mAuthenticationStarted = false;

        #endregion

        #region Properties

		/// <summary>
		/// True from the start of AuthenticateUser until onUserAthenticated runs, whether or not
		/// the login succeeded.
		/// </summary>
		public bool IsAuthentificating
		{
			get;
			protected set;
		}

        /// <summary>
        /// Counts locally earned ids, including ones the platform has not yet acknowledged.
        /// </summary>
        public int CompletedAchievements { get { return mSavedAchievementIds.Count; } }

        #endregion

        #region Public

        /// <summary>
        /// Must be called before any other member that reads the id lists. Loading replaces both
        /// lists, so any unsaved in-memory ids are lost.
        /// </summary>
        public void Initialize()
        {
            loadSavedAchievements();
			loadUnreportedAchievements();
        }

        /// <summary>
        /// Pass forceAuthentication to retry after a failed login, because the started flag
        /// otherwise blocks every later call.
        /// </summary>
        public void AuthenticateUser(bool forceAuthentication = false)
        {
			Debug.Log("AchievementManager -> AuthenticateUser, mAuthenticationStarted=" + mAuthenticationStarted);
            if (mAuthenticationStarted && !forceAuthentication)
            {
                return;
            }

            mAuthenticationStarted = true;
            IsAuthentificating = true;

			Debug.Log("AchievementManager -> Play games debug");
			PlayGamesPlatform.DebugLogEnabled = true;

			Debug.Log("AchievementManager -> Play games after debug");
            // Activate makes Play Games the active Social platform, so the Authenticate,
            // ReportProgress and ReportScore calls below and elsewhere go to it.
            PlayGamesPlatform.Activate();

			Debug.Log("AchievementManager -> Play games after activate");

			Debug.Log("AchievementManager -> AuthenticateUser starting authentication...");
            // The result arrives later through onUserAthenticated. This method returns before
            // authentication finishes.
            Social.localUser.Authenticate(this.onUserAthenticated);
        }

        public void ResetPlayerAchievements()
        {
        }

        /// <summary>
        /// Joins the ids with commas, so ["A","B"] is stored as "A,B" and an empty list as an empty
        /// string. The string reads back to the same list because the loader drops empty entries.
        /// </summary>
        public void SaveAchivements()
        {
            var ids = string.Join(",", mSavedAchievementIds.ToArray());
            SecureStorage.SetString(cSavedAchivementIdsKey, ids);
        }

        /// <summary>
        /// Needs to be called after reports succeed or fail, because removals in
        /// onAchivementReported change only the in-memory list.
        /// </summary>
        public void SaveUnreportedAchivements()
        {
            var ids = string.Join(",", mUnreportedAchievementIds.ToArray());
            SecureStorage.SetString(cUnreportedAchivementIdsKey, ids);
        }

        #endregion

        #region Loading and Saving
        /// <summary>
        /// Returns the raw stored string without parsing it, or an empty string when nothing has
        /// been saved.
        /// </summary>
        public string GetAchievements()
        {
            if (!SecureStorage.HasKey(cSavedAchivementIdsKey))
                return string.Empty;

            return SecureStorage.GetString(cSavedAchivementIdsKey, string.Empty);
        }

        public string GetUnreportedAchievements()
        {
            if (!SecureStorage.HasKey(cUnreportedAchivementIdsKey))
                return string.Empty;

            return SecureStorage.GetString(cUnreportedAchivementIdsKey, string.Empty);
        }

        #endregion

        #region GooglePlayServices

		/// <summary>
		/// Reports every achievement the arguments qualify for but returns at most one: the first
		/// newly earned one, checked in order of pack, then level thresholds from highest to
		/// lowest, then star thresholds from highest to lowest. reportAchivement is evaluated
		/// before the HasValue test, so later matches are still reported. For example, with 60
		/// completed levels and nothing earned, 50, 25 and 15 are all reported, and
		/// Complete50Levels is returned.
		/// </summary>
		public Achievement? CheckForAchievement(LevelPack pack, int completedLevels, int collectedStars)
		{
			Debug.Log(string.Format("CheckForAchievement in {0} completedlevels:{1} collectedstars:{2}",
				pack.Name, completedLevels, collectedStars
				));

			// Retries earlier failed reports before anything new is added to the unreported list.
			sendUnreportedAchievements();

			Achievement? achievementToReturn = null;
			//check for completed packs
			if (pack.LevelCount == pack.CompletedLevels)
			{
                switch (pack.Id)
                {
                    case 1: if (reportAchivement(Achievement.CompletePack1) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack1; break;
                    case 2: if (reportAchivement(Achievement.CompletePack2) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack2; break;
                    case 3: if (reportAchivement(Achievement.CompletePack3) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack3; break;
                    case 4: if (reportAchivement(Achievement.CompletePack4) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack4; break;
                    case 5: if (reportAchivement(Achievement.CompletePack5) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack5; break;
                    case 6: if (reportAchivement(Achievement.CompletePack6) && !achievementToReturn.HasValue) achievementToReturn = Achievement.CompletePack6; break;
                }
			}

			if (completedLevels >= 270 && reportAchivement(Achievement.Complete270Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete270Levels;
			if (completedLevels >= 200 && reportAchivement(Achievement.Complete200Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete200Levels;
			if (completedLevels >= 100 && reportAchivement(Achievement.Complete100Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete100Levels;
			if (completedLevels >= 50 && reportAchivement(Achievement.Complete50Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete50Levels;
			if (completedLevels >= 25 && reportAchivement(Achievement.Complete25Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete25Levels;
			if (completedLevels >= 15 && reportAchivement(Achievement.Complete15Levels) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Complete15Levels;


			if (collectedStars >= 800 && reportAchivement(Achievement.Collected800Stars) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Collected800Stars;
			if (collectedStars >= 500 && reportAchivement(Achievement.Collected500Stars) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Collected500Stars;
			if (collectedStars >= 250 && reportAchivement(Achievement.Collected250Stars) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Collected250Stars;
			if (collectedStars >= 100 && reportAchivement(Achievement.Collected100Stars) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Collected100Stars;
			if (collectedStars >= 50 && reportAchivement(Achievement.Collected50Stars) && !achievementToReturn.HasValue) achievementToReturn = Achievement.Collected50Stars;

			return achievementToReturn;
		}

		/// <summary>
		/// The required levels are 7, 14, 25 and 50 for the 30-second, 1, 2 and 4-minute modes.
		/// Null is returned for other modes, for scores below the threshold, and for achievements
		/// already earned.
		/// </summary>
		public Achievement? CheckForTimeTrialAchievement(GameMode gameMode, int levelsCompleted)
		{
			if (gameMode == GameMode.TimeTrial30Seconds && levelsCompleted >= 7 && reportAchivement(Achievement.TimeTrial30Seconds))
				return Achievement.TimeTrial30Seconds;
			if (gameMode == GameMode.TimeTrial1Minute && levelsCompleted >= 14 && reportAchivement(Achievement.TimeTrial1Minute))
				return Achievement.TimeTrial1Minute;
			if (gameMode == GameMode.TimeTrial2Minutes && levelsCompleted >= 25 && reportAchivement(Achievement.TimeTrial2Minutes))
				return Achievement.TimeTrial2Minutes;
			if (gameMode == GameMode.TimeTrial4Minutes && levelsCompleted >= 50 && reportAchivement(Achievement.TimeTrial4Minutes))
				return Achievement.TimeTrial4Minutes;

			return null;
		}

		/// <summary>
		/// Compares against the local list only, so an achievement counts as held even when its
		/// platform report has not yet succeeded.
		/// </summary>
		public bool HasAchivement(Achievement achievement)
		{
            return mSavedAchievementIds.Any(a => { return a == getAchievmentString(achievement); });
		}

		public void ReportCollectedStars(int collectedStars)
		{
			reportScore(cCollectedStarsLeaderboardId, collectedStars);
		}

		public void ReportCompletedLevels(int completedLevels)
		{
			reportScore(cCompletedLevelsLeaderboardId, completedLevels);
		}

		/// <summary>
		/// Game modes other than the four time trials leave the id empty, and no score is sent.
		/// </summary>
		public void ReportTimeTrialScore(GameMode gameMode, int completedLevels)
		{
			string leaderboardId = string.Empty;

			switch (gameMode)
			{
				case GameMode.TimeTrial30Seconds: leaderboardId = c30secLeaderboardId; break;
				case GameMode.TimeTrial1Minute: leaderboardId = c1minLeaderboardId; break;
				case GameMode.TimeTrial2Minutes: leaderboardId = c2minLeaderboardId; break;
				case GameMode.TimeTrial4Minutes: leaderboardId = c4minLeaderboardId; break;
			}

			if (!string.IsNullOrEmpty(leaderboardId))
			{
				reportScore(leaderboardId, completedLevels);
			}
		}

        #endregion

        #region Private

        /// <summary>
        /// Splits on commas and drops empty entries, so a stored "A,,B" loads as ["A","B"] and an
        /// empty string loads as an empty list.
        /// </summary>
        private void loadSavedAchievements()
        {
            if (!SecureStorage.HasKey(cSavedAchivementIdsKey))
            {
                mSavedAchievementIds = new List<string>();
                return;
            }

            mSavedAchievementIds = SecureStorage.GetString(cSavedAchivementIdsKey, string.Empty).
                                                     Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).
                                                     ToList();

        }

		private void loadUnreportedAchievements()
		{
			if (!SecureStorage.HasKey(cUnreportedAchivementIdsKey))
			{
				mUnreportedAchievementIds = new List<string>();
				return;
			}

			mUnreportedAchievementIds = SecureStorage.GetString(cUnreportedAchivementIdsKey, string.Empty).
                                                          Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).
                                                          ToList();

		}

		/// <summary>
		/// Only logs the outcome and clears IsAuthentificating. Nothing here retries on failure or
		/// sends pending achievements.
		/// </summary>
		private void onUserAthenticated(bool success)
		{			
			IsAuthentificating = false;
			Debug.Log("AchievementManager onUserAthenticated, success=" + success);
			if (success == true)
			{
				Debug.Log("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id +
					"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log(userInfo);
			}
			else
			{
				Debug.Log("Authentication failed");
			}
		}

		/// <summary>
		/// Returns true only when the achievement was not already held and the ReportProgress call
		/// did not throw. The id goes into both lists before the call, so it counts as earned even
		/// if the platform later rejects it, and it stays queued for retry. An exception from
		/// ReportProgress leaves it in both lists but returns false.
		/// </summary>
		private bool reportAchivement(Achievement achievement)
		{
			Debug.Log("Reporting achivement: " + achievement);

			if (HasAchivement(achievement))
			{
				return false;
			}
			
			try
			{
				var achId = getAchievmentString(achievement);
				mSavedAchievementIds.Add(achId);
				lock (unreportedAchivementsLock)
				{
					mUnreportedAchievementIds.Add(achId);
				}

				// A progress of 100 marks the achievement as fully unlocked. The callback captures
				// achId so the matching entry can be removed.
				Social.ReportProgress(achId, 100.0f, (success) => { onAchivementReported(success, achId); });
				return true;
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				return false;
			}
		}

        /// <summary>
        /// Failures are only logged, both from the callback and from exceptions, and scores are
        /// never queued for retry.
        /// </summary>
        private void reportScore(string leaderboard, int score)
		{
			Debug.Log("AchievementManager -> Reporting score: " + leaderboard + " score " + score);
			try
			{
				Social.ReportScore (score, leaderboard, (success) => { Debug.Log("AchievementManager -> Reported Score: " + success); });
			}
			catch(Exception ex)
			{
				Debug.Log("AchievementManager -> Exception: " + ex.Message);
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Iterates over a copy because successful callbacks remove entries from the live list.
		/// Each report is posted to UniRx's MainThreadDispatcher, so it runs later on the main
		/// thread rather than during this loop.
		/// </summary>
		private void sendUnreportedAchievements()
		{
			List<string> unreportedAchievements = mUnreportedAchievementIds.ToList();
			foreach (var achId in unreportedAchievements)
			{
				try
				{
					Debug.Log("====> Trying to send unreported achievement: " + achId);
                    MainThreadDispatcher.Post(() => Social.ReportProgress(achId, 100.0f, (success) => { onAchivementReported(success, achId); }));
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}

		/// <summary>
		/// On failure the id stays in the unreported list for the next sendUnreportedAchievements
		/// pass. Success removes it only in memory.
		/// </summary>
		private void onAchivementReported(bool success, string achievementId)
		{
            Debug.Log((success ? "Reported" : "Failed to report") + " achievement" + achievementId);
            if (success)
			{
				lock (unreportedAchivementsLock)
				{
					mUnreportedAchievementIds.Remove(achievementId);
				}
			}
		}

        private string getAchievmentString(Achievement achievement)
        {
            return cAchievementMappings[achievement];
        }

		#endregion
    }


	/// <summary>
	/// Display data for each achievement: theme color, icon name, title and reason text. The table
	/// is built when the class is first used, which reads Theme.Instance at that moment.
	/// </summary>
	public class AchievementUIDescription
	{
		public static readonly Dictionary<Achievement, AchievementUIDescription> GetDescription = new Dictionary<Achievement, AchievementUIDescription>
		{
            { Achievement.Complete15Levels, new AchievementUIDescription(Theme.Instance.Red, "achievements_15lvls", "\"Clumsy Doodler\"\nAward", "for completing 15 levels" ) },
            { Achievement.Complete25Levels, new AchievementUIDescription(Theme.Instance.Blue, "achievements_25lvls_2", "\"Artsy & Craftsy\"\nAward", "for completing 25 levels" ) },
            { Achievement.Complete50Levels, new AchievementUIDescription(Theme.Instance.Green, "achievements_50lvls", "\"Qualified Fingerpainter\"\nAward", "for completing 50 levels" ) },
            { Achievement.Complete100Levels, new AchievementUIDescription(Theme.Instance.Purple, "achievements_100lvls", "\"Top-Class Artist\"\nAward", "for completing 100 levels" ) },
            { Achievement.Complete200Levels, new AchievementUIDescription(Theme.Instance.Orange, "achievements_200lvls", "\"Born to Paint\"\nAward", "for completing 200 levels" ) },
            { Achievement.Complete270Levels, new AchievementUIDescription(Theme.Instance.Yellow, "achievements_all-lvls", "\"Watercolors Tamer\"\nAward", "for completing ALL levels" ) },
            { Achievement.CompletePack1, new AchievementUIDescription(Theme.Instance.Blue, "achievements_pack1", "\"Color Mixing Expert\"\nAward", "for completing Two Colors\npack" ) },
            { Achievement.CompletePack2, new AchievementUIDescription(Theme.Instance.Red, "achievements_pack2", "\"Heavy Duty Artist\"\nAward", "for completing Three Colors\npack" ) },
            { Achievement.CompletePack3, new AchievementUIDescription(Theme.Instance.Yellow, "achievements_pack3", "\"Master of Disaster\"\nAward", "for completing Grid Pack" ) },
            { Achievement.CompletePack4, new AchievementUIDescription(Theme.Instance.Purple, "achievements_pack4", "\"Superhuman Color\nVision\"Award", "for completing Colors Frenzy\npack" ) },
            { Achievement.CompletePack5, new AchievementUIDescription(Theme.Instance.Orange, "achievements_pack5", "\"Pigment Smasher\"\nAward", "for completing Crazy Grids\npack" ) },
            { Achievement.CompletePack6, new AchievementUIDescription(Theme.Instance.Green, "achievements_pack6", "\"King of the Canvas\"\nAward", "for completing Pro Pack" ) },
            { Achievement.Collected50Stars, new AchievementUIDescription(Theme.Instance.Yellow, "achievements_50stars", "\"Talented Apprentice\"\nAward", "for collecting 50 stars" ) },
            { Achievement.Collected100Stars, new AchievementUIDescription(Theme.Instance.Red, "achievements_100stars", "\"Artsy Pants\"\nAward", "for collecting 100 stars" ) },
            { Achievement.Collected250Stars, new AchievementUIDescription(Theme.Instance.Blue, "achievements_250stars", "\"Rich Before Dead Artist\"\nAward", "for collecting 250 stars" ) },
            { Achievement.Collected500Stars, new AchievementUIDescription(Theme.Instance.Purple, "achievements_500stars", "\"Watercolors Star\"\nAward", "for collecting 500 stars" ) },
            { Achievement.Collected800Stars, new AchievementUIDescription(Theme.Instance.Yellow, "achievements_800stars", "\"Superstar\" Award", "for collecting 800 stars" ) },
            { Achievement.TimeTrial30Seconds, new AchievementUIDescription(Theme.Instance.Yellow, "achievement_30sec", "\"Timesaving Painter\"\nAward", "for completing 7 levels\nin 30 seconds" ) },
            { Achievement.TimeTrial1Minute, new AchievementUIDescription(Theme.Instance.Red, "achievements_1min", "\"Colorficient\"\nAward", "for completing 14 levels\nin 1 minute" ) },
            { Achievement.TimeTrial2Minutes, new AchievementUIDescription(Theme.Instance.Green, "achievements_2min", "\"Dye Fast\"\nAward", "for completing 25 levels\nin 2 minutes" ) },
            { Achievement.TimeTrial4Minutes, new AchievementUIDescription(Theme.Instance.Blue, "achievements_4min", "\"Speed Art Master\"\nAward", "for completing 50 levels\nin 4 minutes" ) }
		};

		public AchievementUIDescription(Color color, string icon, string title, string reason)
		{
			Color = color;
			Icon = icon;
			Title = title;
			Reason = reason;
		}
		public Color Color
		{
			get;
			set;
		}

		public string Icon
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public string Reason
		{
			get;
			set;
		}
	}

	/// <summary>
	/// A numbered set of levels. Level numbers are 1-based, and CompletedLevels is set from outside
	/// and drives locking and pack-completion checks.
	/// </summary>
	public class LevelPack
	{
		#region Members
		protected List<FlowGraph> mLevels;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorFlowGame.Model.LevelPack"/> class.
        /// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="shortDescription">Short description.</param>
		/// <param name="color">Color.</param>
		/// <param name="isLocked">If set to <c>true</c> is locked.</param>
		/// <param name="levels">Levels.</param>
		public LevelPack(int id, string name, string shortDescription, string icon, ColorCode color, bool isLocked, List<FlowGraph> levels, string localizedName)
		{
			Id = id;
			Name = name;
			ShortDescription = shortDescription;
			Icon = icon;
			Color = color;
			IsLocked = isLocked;
			mLevels = levels;
			LocalizedName = localizedName;
		}
		#endregion

		#region Properties

		public int Id
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Compared against LevelCount in CheckForAchievement and against the level number in
		/// IsLevelLocked.
		/// </summary>
		public int CompletedLevels
		{
			get;
			set;
		}

		public int LevelCount
		{
			get
			{
				return mLevels.Count;
			}
		}

		public string ShortDescription
		{
			get;
			set;
		}

		public string Icon
		{
			get;
			set;
		}

		public ColorCode Color
		{
			get;
			set;
		}

		public bool IsLocked
		{
			get;
			set;
		}

		public string LocalizedName
		{
			get;
			set;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Level 1 is always open, and level n opens once n is at most CompletedLevels + 1. For
		/// example, with CompletedLevels = 3, levels 1 to 4 are open and level 5 is locked.
		/// </summary>
		public bool IsLevelLocked(int level)
		{
			if (level == 1)
			{
				return false;
			}
			else
			{
				return (CompletedLevels + 1 < level);
			}
		}

		/// <summary>
		/// Converts the 1-based level to a list index. Level 0 or a level above LevelCount throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public virtual FlowGraph GetGraph(int level)
		{
			return mLevels[level-1].Clone();
		}

		/// <summary>
		/// Shuffles the levels in place with a Fisher-Yates pass. The integer Random.Range excludes
		/// its maximum, so swapIndex lies in [i, Count-1]. The hint lists at the same indices are
		/// swapped too, so each level keeps its hints. This changes the shared
		/// AnimatedHintDefinitions.Hints entry for this pack, which must have at least as many
		/// entries as there are levels.
		/// </summary>
		public void RandomizeLevelOrder()
		{
			List<List<Hint>> hints = AnimatedHintDefinitions.Hints[Id];
			for (int i = 0; i < mLevels.Count - 1; ++i)
			{
				int swapIndex = UnityEngine.Random.Range(i, mLevels.Count);
				
				FlowGraph temp = mLevels[i];
				mLevels[i] = mLevels[swapIndex];
				mLevels[swapIndex] = temp;

				List<Hint> tempHints = hints[i];
				hints[i] = hints[swapIndex];
				hints[swapIndex] = tempHints;
			}
		}

		#endregion
    }


    /// <summary>
    /// The stored result for one level: a score grade and the best move count.
    /// </summary>
    public class LevelScore
    {
        public LevelScore(LevelScoreType score)
        {
            Score = score;
        }

        public LevelScore(LevelScoreType score, int moves)
        {
            Score = score;
            BestMoves = moves;
        }

        public LevelScoreType Score
        {
            get;
            set;
        }

        public int BestMoves
        {
            get;
            set;
        }

		/// <summary>
		/// Uses single-letter keys, "S" for the score as an int and "M" for best moves. FromJson
		/// reads the same keys.
		/// </summary>
		public object GetJson()
		{
			var jNode = new Dictionary<string, object>();
			jNode.Add("S", (int)Score);
			jNode.Add("M", BestMoves);
			return jNode;
		}

		public static LevelScore FromJson(SimpleJSON.JSONNode node)
		{
			return new LevelScore((LevelScoreType)node["S"].AsInt, node["M"].AsInt);
		}
    }

}
