using ColorFlowGame.Views.Command;

namespace ColorFlowGame.Views
{
	public static class CommandExtentions
	{
		/// <summary>
		/// Executes the command only when it can execute with the given parameter.
		/// </summary>
		public static void RelayExecute (this ICommand command, object parameter = null)
		{
			if (command != null && command.CanExecute (parameter)) {
				command.Execute (parameter);
			}
		}
	}
}
