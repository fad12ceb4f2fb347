using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using UnityEngine;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// What a board view (ColorGraphView) and the in-game page need of a board's view model: the
	/// graph and its game status, the touch commands the node and edge views fire, and undo and
	/// restart.
	/// </summary>
	public interface IGraphViewModel : IBaseViewModel
	{
		FlowGraph FlowGraph { get; }

		GameStatus GameStatus { get; }

		/// <summary>
		/// True while the board is dimmed, for example under a suggestion.
		/// </summary>
		bool Deactivated { get; set; }

		/// <summary>
		/// The touch point in board coordinates, set before each touch command runs.
		/// </summary>
		Vector2 TouchPosition { set; }

		ICommand NodeTouchStarted { get; }

		ICommand NodeTouchMoved { get; }

		ICommand EdgeTouchStarted { get; }

		ICommand EdgeTouchMoved { get; }

		ICommand TouchEnded { get; }

		ICommand UndoMove { get; }

		ICommand RestartLevel { get; }
	}
}
