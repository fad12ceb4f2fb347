/*
 * Builds the start menu's commands, which navigate to other pages, quit the game, open the store
 * page or mail the designer levels. Each navigation command calls FlowGameMain.Instance.GoToPage
 * with a new view model for its target page. Free play, time trial and how-to-play pass false as a
 * third argument, and the other pages use the method's default. Sending levels serializes the
 * designer pack, percent-encodes its quotes and braces, and opens a mailto URL with that text as
 * the body.
 */
using System;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Model;
using Assets.FlowColor.Sources.Utils;

namespace ColorFlowGame.ViewModels
{
    public class StartPageViewModel:BaseViewModel
    {
        /// <summary>
        /// The target view models are created inside the lambdas, so none is built until its
        /// command runs.
        /// </summary>
        public StartPageViewModel()
            : base()
        {
            this.FreePlay = new RelayCommand<object>((p)=> FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView,new PackListViewModel(), false));
            this.TimeTrial = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.TimeTrialView, new TimeTrialViewModel(), false));
            this.HowToPlay = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.HowToPlayView, new HowToPlayViewModel(), false));
            this.StartDesigner = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.GraphEditorView, new GraphEditorViewModel()));
            this.GoToAchievements = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.GameProgressView, new GameProgressViewModel()));
            this.GoToSettings = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.GameSettingsView, new GameSettingsViewModel()));
            this.GoToAbout = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.AboutView, new AboutViewModel()));
            // Opens the platform's store page in the external browser or store app.
            this.SendLove = new RelayCommand<object>((p) => UnityEngine.Application.OpenURL(Platform.StoreLink));
            // The command parameter is ignored.
            this.SendLevels = new RelayCommand<object>((p)=>sendLevels());
            // Back on the start page quits the game instead of going to another page.
            this.Back = new RelayCommand<object>((p) => FlowGameMain.Instance.QuitGame());
        }

        public ICommand FreePlay
        {
            get;
            set;
        }

        public ICommand TimeTrial{
            get;
            set;
        }

        public ICommand HowToPlay { get; set; }

        public ICommand StartDesigner { get; set; }

        public ICommand GoToAchievements { get; set; }

        public ICommand GoToSettings { get; set; }

        public ICommand GoToAbout { get; set; }

        public ICommand SendLove { get; set; }

        public ICommand SendLevels { get; set; }

        public ICommand Back { get; set; }

        /// <summary>
        /// Passes false to AuthenticateUser every time the start page initializes.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            UnityEngine.Debug.Log("StartPageViewModel -> Initialize user");
            PlayerMeta.Instance.AchievementManager.AuthenticateUser(false);
        }

        /// <summary>
        /// Saves the designer pack and opens a mail draft with the saved data as the body.
        /// </summary>
        private void sendLevels(){
            // Only the escaping and URL opening sit inside the try, so an exception from getting
            // or saving the pack reaches the command's caller.
            DesignerLevelPack pack =  ColorFlowGame.Model.Generator.ColorGraphGenerator.GetDesignerPack();
            string designerLevels = pack.SaveDesignerLevels();

            try{
                UnityEngine.Debug.Log("Saving data " + designerLevels);
                // Escaped quotes are replaced before bare quotes, otherwise the second Replace
                // would also hit the quote inside each escaped pair.
                designerLevels = designerLevels.Replace("\\\"", "%5C%22")
                    .Replace("\"", "%22")
                    .Replace("{", "%7B")
                    .Replace("}","%7D");
            
                UnityEngine.Debug.Log("Saving data into" + designerLevels);
                // The subject already has its space written as %20, so only the body needed
                // encoding above; any exception from opening the URL is logged and the command
                // returns normally.
                UnityEngine.Application.OpenURL("mailto:levels@mail.example?subject=MasterRainbow%20Level&body=" + designerLevels);

            }catch(Exception ex){
                UnityEngine.Debug.LogException(ex);
            }
        }
    }
}
