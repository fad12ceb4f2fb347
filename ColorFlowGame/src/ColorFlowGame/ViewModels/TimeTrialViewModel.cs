/*
 * Drives the time-trial menu: picking a game mode opens the in-game page on a newly randomized
 * time-trial pack starting at level 1, and Back returns to the start page.
 */
using ColorFlowGame.Views.Command;
using ColorFlowGame.Model;

namespace ColorFlowGame.ViewModels
{
    public class TimeTrialViewModel:BaseViewModel
    {
        public TimeTrialViewModel()
            : base()
        {
            // The command parameter is the chosen GameMode, which is passed unchanged to
            // startTimeTrial.
            this.GameModeSelected = new RelayCommand<GameMode>(startTimeTrial);

            this.Back = new RelayCommand<object>((p) => { FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel()); });
        }

        public ICommand GameModeSelected
        {
            get;
            set;
        }

        public ICommand Back { get; set; }

        private void startTimeTrial(GameMode gameMode)
        {
            // The time trial starts at the pack's first level.
            int firstLevel = 1;

            // Each call requests a fresh pack from GetRandomizedTimeTrialPack.
            FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(ColorFlowGame.Model.Generator.ColorGraphGenerator.GetRandomizedTimeTrialPack(),firstLevel,gameMode));
        }
    }
}
