using System;
using System.Linq;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;

namespace ColorFlowGame.Model
{
	/// <summary>
	/// State of the level being played: its pack, number and mode, the pause flag, the win test,
	/// and the end of the level (score, records, cloud events). The one-argument form is an empty
	/// status for demos and hint replays: it records nothing and shows no suggestions.
	/// </summary>
	public class GameStatus
	{
		FlowGraph mGraph;

		public GameStatus(FlowGraph graph)
		{
			mGraph = graph;
			IsEmptyGameStatus = true;
			SuggestionsManager = new SuggestionsManager(this);
		}

		public GameStatus(FlowGraph graph, LevelPack pack, int level, GameMode mode)
		{
			mGraph = graph;
			Pack = pack;
			Level = level;
			GameMode = mode;
			SuggestionsManager = new SuggestionsManager(this);
		}

		#region Properties

		public bool IsEmptyGameStatus { get; private set; }

		/// <summary>
		/// While set, the behaviours take no strokes and the views skip their animations.
		/// </summary>
		public bool IsPaused { get; set; }

		public GameMode GameMode { get; private set; }

		public int Level { get; private set; }

		public LevelPack Pack { get; private set; }

		public SuggestionsManager SuggestionsManager { get; private set; }

		/// <summary>
		/// True when the board has targets and every target node holds its goal colour.
		/// </summary>
		public bool GameGoalAchieved
		{
			get
			{
				var goals = mGraph.Nodes.Where(n => n.Color.GoalColor != null).ToList();
				return goals.Count > 0 && goals.All(n => n.Color.CurrentColor == n.Color.GoalColor);
			}
		}

		#endregion

		public event EventHandler<GameCompletedEventArgs> OnGameGoalAchieved;

		#region Public methods

		/// <summary>
		/// Called once the level's view model is built; asks for the suggestion the free-play
		/// level teaches with, if it has one.
		/// </summary>
		public void StartLevel()
		{
			IsPaused = false;

			if (IsEmptyGameStatus || GameMode != GameMode.FreePlay)
				return;

			SuggestionType? suggestion = getLevelSuggestion(Pack.Id, Level);
			if (suggestion != null)
			{
				SuggestionsManager.SuggestionRequired(suggestion.Value, null);
			}
		}

		public void EndLevel()
		{
			EndLevel(false);
		}

		/// <summary>
		/// Free play: scores the strokes against Best and registers the result. Time trial: a
		/// solved level only reports itself, unless it was the pack's last; when the time ran out
		/// or the pack is done, the solved levels are counted and registered.
		/// </summary>
		public void EndLevel(bool timeExpired)
		{
			IsPaused = true;

			if (IsEmptyGameStatus)
				return;

			bool isLastInPackage = Level == Pack.LevelCount;
			bool isHighScore = false;
			Achievement? achievement = null;
			LevelScoreType score;

			if (GameMode == GameMode.FreePlay)
			{
				score = GetScore(mGraph.Moves, mGraph.Best);
				achievement = PlayerMeta.Instance.RegisterScore(Pack, Level, score, mGraph.Moves, out isHighScore);
				if (!(Pack is DesignerLevelPack))
				{
					addEvent(new FreePlayScoreRegistered(DateTime.Now, Pack.Id, Level, score, mGraph.Moves));
				}
			}
			else
			{
				score = GameGoalAchieved ? LevelScoreType.Completed : LevelScoreType.None;
				if (timeExpired || isLastInPackage)
				{
					int completedLevels = Level - (GameGoalAchieved ? 0 : 1);
					achievement = PlayerMeta.Instance.RegisterTimeTrialScore(GameMode, completedLevels, out isHighScore);
					addEvent(new TimeTrialScoreRegistered(DateTime.Now, GameMode, completedLevels));
				}
			}

			if (OnGameGoalAchieved != null)
			{
				OnGameGoalAchieved(this, new GameCompletedEventArgs(score, isLastInPackage, isHighScore, achievement));
			}
		}

		/// <summary>
		/// Perfect at Best strokes or fewer; two stars within a quarter of Best more (at least
		/// one stroke), one star within half of Best more (at least two strokes).
		/// </summary>
		public static LevelScoreType GetScore(int moves, int best)
		{
			if (moves <= best)
				return LevelScoreType.Perfect;
			if (moves <= best + Math.Max(1, best / 4))
				return LevelScoreType.TwoStars;
			if (moves <= best + Math.Max(2, best / 2))
				return LevelScoreType.OneStar;
			return LevelScoreType.Completed;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The first-pack levels that introduce the board, mixing, targets of several colours and
		/// bridges, and the first second-pack level, which introduces clearing.
		/// </summary>
		static SuggestionType? getLevelSuggestion(int packId, int level)
		{
			if (packId == 1 && level == 1)
				return SuggestionType.Noob;
			if (packId == 1 && level == 2)
				return SuggestionType.Combine;
			if (packId == 1 && level == 5)
				return SuggestionType.ColorMarkedNodesWithIndicatedColor;
			if (packId == 1 && level == 20)
				return SuggestionType.ThereIsABridgeThere;
			if (packId == 2 && level == 1)
				return SuggestionType.Spartaaa;
			return null;
		}

		static void addEvent(WCEvent wcEvent)
		{
			if (FlowGameMain.Instance != null)
			{
				FlowGameMain.Instance.AddEvent(wcEvent);
			}
		}

		#endregion
	}
}
