using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// Opens the platform's leaderboard and achievement screens; the start page signs the player
	/// in when it initializes.
	/// </summary>
	public class GameProgressViewModel : BaseViewModel
	{
		public GameProgressViewModel ()
		{
			Back = new RelayCommand<object> (p => {
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel(), false);
			});
			GoToLeaderboards = new RelayCommand<object> (p => UnityEngine.Social.ShowLeaderboardUI());
			GoToAchievements = new RelayCommand<object> (p => UnityEngine.Social.ShowAchievementsUI());
		}

		public ICommand Back { get; set; }

		public ICommand GoToLeaderboards { get; set; }

		public ICommand GoToAchievements { get; set; }
	}
}
