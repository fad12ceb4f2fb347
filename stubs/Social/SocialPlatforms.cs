// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local sign-in whose user
// always authenticates, which records the reported achievements and scores and prints what the Show...UI calls
// would show. Reads no environment variable; nothing is kept between runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>Forwards every call to the active platform, as in Unity.</summary>
	public static class Social
	{
		private static ISocialPlatform mActive;

		public static ISocialPlatform Active
		{
			get { return mActive ?? (mActive = new Local()); }
			set { mActive = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool underage { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IScore
	{
		string leaderboardID { get; }
		long value { get; }
		string userID { get; }
		DateTime date { get; }
	}

	/// <summary>
	/// The platform Unity uses on a desktop player. Reports fail until the local user has
	/// authenticated; afterwards they are recorded in Achievements and Scores.
	/// </summary>
	public class Local : ISocialPlatform
	{
		private readonly LocalUser mUser = new LocalUser();
		private readonly object mLock = new object();

		public Local()
		{
			Achievements = new List<IAchievement>();
			Scores = new List<IScore>();
		}

		/// <summary>One entry per achievement id, with its last reported progress.</summary>
		public List<IAchievement> Achievements { get; private set; }

		/// <summary>Every reported score, oldest first.</summary>
		public List<IScore> Scores { get; private set; }

		public ILocalUser localUser
		{
			get { return mUser; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool reported = mUser.authenticated;
			if (reported)
			{
				lock (mLock)
				{
					Achievements.RemoveAll(a => a.id == achievementID);
					Achievements.Add(new Achievement(achievementID, progress, DateTime.Now));
				}
			}
			Debug.Log("Social (stand-in) -> achievement " + achievementID + " at " + progress + "%: " + (reported ? "reported" : "not signed in"));
			if (callback != null)
			{
				callback(reported);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool reported = mUser.authenticated;
			if (reported)
			{
				lock (mLock)
				{
					Scores.Add(new Score(board, score, mUser.id, DateTime.Now));
				}
			}
			Debug.Log("Social (stand-in) -> score " + score + " on " + board + ": " + (reported ? "reported" : "not signed in"));
			if (callback != null)
			{
				callback(reported);
			}
		}

		/// <summary>
		/// Prints each recorded achievement to the log, with its progress. ShowLeaderboardUI below
		/// does the same for the best score of each board. Unity's Local platform opens no window
		/// either, and only logs that these calls are not implemented.
		/// </summary>
		public void ShowAchievementsUI()
		{
			lock (mLock)
			{
				Debug.Log("Social (stand-in) -> achievements of " + mUser.userName + ": " + Achievements.Count);
				foreach (var achievement in Achievements)
				{
					Debug.Log("  " + achievement.id + " " + achievement.percentCompleted + "%" + (achievement.completed ? " (completed)" : string.Empty));
				}
			}
		}

		public void ShowLeaderboardUI()
		{
			lock (mLock)
			{
				Debug.Log("Social (stand-in) -> leaderboards of " + mUser.userName + ":");
				foreach (var board in Scores.GroupBy(s => s.leaderboardID))
				{
					Debug.Log("  " + board.Key + ": best " + board.Max(s => s.value) + " (" + board.Count() + " scores)");
				}
			}
		}

		private sealed class LocalUser : ILocalUser
		{
			public string userName
			{
				get { return Environment.UserName; }
			}

			public string id
			{
				get { return "local:" + Environment.UserName; }
			}

			public bool underage
			{
				get { return false; }
			}

			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social (stand-in) -> signed in as " + userName);
				if (callback != null)
				{
					callback(true);
				}
			}
		}

		private sealed class Achievement : IAchievement
		{
			public Achievement(string id, double percentCompleted, DateTime date)
			{
				this.id = id;
				this.percentCompleted = percentCompleted;
				lastReportedDate = date;
			}

			public string id { get; private set; }
			public double percentCompleted { get; private set; }
			public DateTime lastReportedDate { get; private set; }

			public bool completed
			{
				get { return percentCompleted >= 100.0; }
			}
		}

		private sealed class Score : IScore
		{
			public Score(string leaderboardID, long value, string userID, DateTime date)
			{
				this.leaderboardID = leaderboardID;
				this.value = value;
				this.userID = userID;
				this.date = date;
			}

			public string leaderboardID { get; private set; }
			public long value { get; private set; }
			public string userID { get; private set; }
			public DateTime date { get; private set; }
		}
	}
}
