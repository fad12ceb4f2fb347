/*
 * Backs an update-notice screen: it holds the notice type and offers two exits, GotIt to the start
 * page and GoToStore to a new store page.
 */
using ColorFlowGame.Views.Command;
using ColorFlowGame.Model;

namespace ColorFlowGame.ViewModels
{
    public class UpdateNotificationViewModel:BaseViewModel
    {
        public UpdateNotificationViewModel(UpdateNotificationType updateNotification)
        {
            this.NotificationType = updateNotification;
            this.GotIt = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel(), false));
            // Replaces the store's default Back, so leaving the store returns to the start page
            // instead of the pack list.
            this.GoToStore = new RelayCommand<object>((p) => FlowGameMain.Instance.GoToPage(FlowGamePageType.StoreView, new StoreViewModel()
            {
                Back = new RelayCommand<object>(pp=>FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView,new StartPageViewModel()))
            }, false));
        }

        public UpdateNotificationType NotificationType { get; set; }

        public ICommand GoToStore { get; set; }

        public ICommand GotIt { get; set; }
    }
}
