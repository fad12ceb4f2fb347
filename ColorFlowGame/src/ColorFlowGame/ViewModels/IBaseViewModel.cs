using System.ComponentModel;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// What a view needs of its view model: change notification, and Load/Unload when the view
	/// enters or leaves the stage.
	/// </summary>
	public interface IBaseViewModel : INotifyPropertyChanged
	{
		void Load();
		void Unload();
	}
}
