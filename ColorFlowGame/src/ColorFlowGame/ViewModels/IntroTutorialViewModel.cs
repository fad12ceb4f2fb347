/*
 * Exposes a TutorialEnded command that navigates to the start page, then sets
 * PlayerMeta.Instance.IntroTutorialPassed, logging before and after.
 */
using UnityEngine;
using ColorFlowGame.Model;

namespace ColorFlowGame.ViewModels
{
	public class IntroTutorialViewModel: BaseViewModel
	{
		public IntroTutorialViewModel ()
		{
			TutorialEnded = new Views.Command.RelayCommand<object>(p => 
           {
                AndroidLogger.Log("ENTERING TUTORIAL END");
               FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel(), false);
                PlayerMeta.Instance.IntroTutorialPassed = true;
                AndroidLogger.Log("TUTORIAL SEEN SET TO TRUE");
           });
		}
		
		
		
		
		public Views.Command.ICommand TutorialEnded { get; set; }
	}
}
