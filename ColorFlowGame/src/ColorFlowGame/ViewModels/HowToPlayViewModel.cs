/*
 * Offers a Back command that navigates to the start page with a fresh StartPageViewModel.
 */
using UnityEngine;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	public class HowToPlayViewModel: BaseViewModel
	{
		public HowToPlayViewModel ()
		{
			Back = new RelayCommand<object> (p => {
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
			});
		}
		
		
		public ICommand Back { get; set; }
	}
}
