using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// Reads and changes the saved GameSettings; every toggle saves them at once.
	/// </summary>
	public class GameSettingsViewModel : BaseViewModel
	{
		public GameSettingsViewModel ()
		{
			// The music setter itself starts or stops the music.
			ToggleMusic = new RelayCommand<bool> (on => {
				GameSettings.MusicEnabled = on;
				GameSettings.SaveGameSettings();
			});
			ToggleVolume = new RelayCommand<bool> (on => {
				GameSettings.SoundsEnabled = on;
				GameSettings.SaveGameSettings();
			});
			ToggleColorBlindMode = new RelayCommand<bool> (on => {
				GameSettings.ColorBlindModeOn = on;
				GameSettings.SaveGameSettings();
			});
			Back = new RelayCommand<object> (p => {
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel(), false);
			});
			ResetProgress = new RelayCommand<object> (p => PlayerMeta.Instance.ResetProgress());
			RestorePurchases = new RelayCommand<object> (p => StoreManager.Instance.RestorePurchases());
		}

		public bool MusicEnabled
		{
			get { return GameSettings.MusicEnabled; }
		}

		/// <summary>
		/// Sound effects, kept as GameSettings.SoundsEnabled.
		/// </summary>
		public bool SoundEnabled
		{
			get { return GameSettings.SoundsEnabled; }
		}

		public bool ColorBlindModeOn
		{
			get { return GameSettings.ColorBlindModeOn; }
		}

		public ICommand ToggleMusic { get; set; }

		/// <summary>
		/// Turns sound effects on or off.
		/// </summary>
		public ICommand ToggleVolume { get; set; }

		public ICommand ToggleColorBlindMode { get; set; }

		public ICommand Back { get; set; }

		public ICommand ResetProgress { get; set; }

		public ICommand RestorePurchases { get; set; }
	}
}
