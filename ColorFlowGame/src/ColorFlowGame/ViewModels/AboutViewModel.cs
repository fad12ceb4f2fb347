using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	public class AboutViewModel : BaseViewModel
	{
		public AboutViewModel ()
		{
			// The start page goes under the about page, so its slide-down exit stays visible.
			Back = new RelayCommand<object> (p => {
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel(), false);
			});
			// Opens a mail draft to the studio, as the start page does for designer levels.
			SendFeedback = new RelayCommand<object> (p => {
				UnityEngine.Application.OpenURL("mailto:feedback@brightfield.example?subject=Watercolors%20Feedback");
			});
		}

		public ICommand Back { get; set; }

		public ICommand SendFeedback { get; set; }
	}
}
