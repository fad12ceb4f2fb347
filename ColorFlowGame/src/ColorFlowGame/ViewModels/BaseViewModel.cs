using System.ComponentModel;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// Base of every view model and of the observable model classes.
	/// </summary>
	public class BaseViewModel : IBaseViewModel
	{
		public BaseViewModel ()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Free value handed on with the view model, for example the LevelButton a level was
		/// opened from.
		/// </summary>
		public object Param { get; set; }

		public void NotifyPropertyChanged (string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null) {
				handler (this, new PropertyChangedEventArgs (propertyName));
			}
		}

		/// <summary>
		/// Runs once the page's view has started.
		/// </summary>
		public virtual void Initialize ()
		{
		}

		public virtual void Load ()
		{
		}

		public virtual void Unload ()
		{
		}
	}
}
