/*
 * Wraps a typed action as an untyped ICommand, casting each parameter to T.
 */
using System;

namespace ColorFlowGame.Views.Command
{
	/// <summary>
	/// A command that relays to an action, with an optional CanExecute test.
	/// </summary>
	public class RelayCommand<T> : ICommand
	{
		readonly Action<T> mExecute;
		readonly Func<T, bool> mCanExecute;

		public RelayCommand (Action<T> execute) : this(execute, null)
		{
		}

		public RelayCommand (Action<T> execute, Func<T, bool> canExecute)
		{
			// Execute is required. canExecute may be null, which means the command can always
			// execute.
			if (execute == null)
				throw new ArgumentNullException ("execute");
			mExecute = execute;
			mCanExecute = canExecute;
		}

		public bool CanExecute (object parameter)
		{
			return mCanExecute == null || mCanExecute (cast (parameter));
		}

		public void Execute (object parameter)
		{
			mExecute (cast (parameter));
		}

		/// <summary>
		/// Null becomes default(T), so a RelayCommand&lt;bool&gt; gets false. A parameter of the
		/// wrong type throws InvalidCastException.
		/// </summary>
		static T cast (object parameter)
		{
			return parameter == null ? default(T) : (T)parameter;
		}
	}
}
