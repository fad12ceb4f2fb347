namespace ColorFlowGame
{
	/// <summary>
	/// The pages GoToPage opens; each name is a view class in ColorFlowGame.Views.
	/// </summary>
	public enum FlowGamePageType
	{
		AboutView,
		FacebookLoginView,
		GameProgressView,
		GameSettingsView,
		GraphEditorView,
		HowToPlayView,
		InGameView,
		IntroTutorialView,
		PackLevelsView,
		PackListView,
		StartPageView,
		StoreView,
		TimeTrialView,
		UpdateNotificationView
	}
}
