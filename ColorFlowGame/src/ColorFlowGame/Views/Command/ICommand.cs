/*
 * This is the command contract that views call: CanExecute is tested first, then Execute runs.
 */
namespace ColorFlowGame.Views.Command
{
	public interface ICommand
	{
		bool CanExecute (object parameter);
		void Execute (object parameter);
	}
}
