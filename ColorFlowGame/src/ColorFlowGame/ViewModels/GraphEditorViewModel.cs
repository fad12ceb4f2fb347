using System;
using System.Collections.Generic;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// The level designer page. It edits one level of a designer pack through the inner board
	/// model, GraphEditViewModel, which handles taps on nodes and edges; this model handles taps
	/// on the empty canvas and the page's buttons.
	/// </summary>
	public class GraphEditorViewModel : BaseViewModel
	{
		private DesignerLevelPack mPack;
		private int mLevel;
		private GraphEditViewModel mGraphEditViewModel;

		/// <summary>
		/// Opens the first level of the saved designer pack, or an empty canvas when it has none.
		/// </summary>
		public GraphEditorViewModel ()
			: this(ColorGraphGenerator.GetDesignerPack(), 1)
		{
		}

		public GraphEditorViewModel (DesignerLevelPack pack, int level)
		{
			mPack = pack;
			// A level past the end of the pack is a new one.
			mLevel = Mathf.Clamp(level, 1, pack.LevelCount + 1);
			GraphEditViewModel = createBoard();

			TouchStarted = new RelayCommand<object>(p => addNode(), p => !GraphEditViewModel.MoveNodes);
			TouchMoved = new RelayCommand<object>(p => moveSelectedNode(), p => GraphEditViewModel.MoveNodes && GraphEditViewModel.SelectedNode != null);
			TouchEnded = new RelayCommand<object>(p => {
				GraphPositioning.ComputeBridges(GraphEditViewModel.FlowGraph);
				GraphEditViewModel.NotifyChanged();
			});
			Back = new RelayCommand<object>(p => {
				store();
				FlowGameMain.Instance.GoToPage(FlowGamePageType.StartPageView, new StartPageViewModel());
			});
			SendLevel = new RelayCommand<object>(p => sendLevel());
			// A fresh board on the level as it was opened; the snap and move modes carry over.
			RefreshEditor = new RelayCommand<object>(p => {
				var board = createBoard();
				board.SnapToGrid = GraphEditViewModel.SnapToGrid;
				board.MoveNodes = GraphEditViewModel.MoveNodes;
				GraphEditViewModel = board;
			});
			MoveMode = new RelayCommand<object>(p => GraphEditViewModel.MoveNodes = !GraphEditViewModel.MoveNodes);
			ToggleStartColor = new RelayCommand<object>(p => {
				var color = GraphEditViewModel.SelectedNode.Color;
				color.StartColor = nextColor(color.StartColor);
				color.Restore();
			}, p => GraphEditViewModel.SelectedNode != null);
			ToggleGoalColor = new RelayCommand<object>(p => {
				var color = GraphEditViewModel.SelectedNode.Color;
				color.GoalColor = nextColor(color.GoalColor);
			}, p => GraphEditViewModel.SelectedNode != null);
			Play = new RelayCommand<object>(p => play());
			GridVisible = true;
			ToggleGrid = new RelayCommand<object>(p => {
				GridVisible = !GridVisible;
				NotifyPropertyChanged("GridVisible");
			});
			Save = new RelayCommand<object>(p => store());
			Delete = new RelayCommand<object>(p => {
				GraphEditViewModel.FlowGraph.RemoveNode(GraphEditViewModel.SelectedNode);
				GraphEditViewModel.SelectedNode = null;
				GraphPositioning.ComputeBridges(GraphEditViewModel.FlowGraph);
				GraphEditViewModel.NotifyChanged();
			}, p => GraphEditViewModel.SelectedNode != null);
		}

		/// <summary>
		/// The board being edited; replacing it raises "GraphEditViewModel".
		/// </summary>
		public GraphEditViewModel GraphEditViewModel
		{
			get { return mGraphEditViewModel; }
			private set
			{
				if (mGraphEditViewModel != value)
				{
					mGraphEditViewModel = value;
					NotifyPropertyChanged("GraphEditViewModel");
				}
			}
		}

		/// <summary>
		/// The canvas touch point in board coordinates; the board snaps it to the grid when asked.
		/// </summary>
		public Vector2 TouchPosition
		{
			set { GraphEditViewModel.TouchPosition = value; }
		}

		/// <summary>
		/// A tap on the empty canvas adds a node there and selects it, except in move mode.
		/// </summary>
		public ICommand TouchStarted { get; private set; }

		/// <summary>
		/// In move mode, dragging on the canvas moves the selected node.
		/// </summary>
		public ICommand TouchMoved { get; private set; }

		public ICommand TouchEnded { get; private set; }

		public ICommand Back { get; private set; }

		public ICommand SendLevel { get; private set; }

		public ICommand RefreshEditor { get; private set; }

		public ICommand MoveMode { get; private set; }

		/// <summary>
		/// Cycles the selected node's start colour through the colours and back to none.
		/// </summary>
		public ICommand ToggleStartColor { get; private set; }

		/// <summary>
		/// Cycles the selected node's goal colour through the colours and back to none.
		/// </summary>
		public ICommand ToggleGoalColor { get; private set; }

		/// <summary>
		/// Plays the designer pack with the edited level in place; the game's Back returns here.
		/// </summary>
		public ICommand Play { get; private set; }

		/// <summary>
		/// Shows or hides the page's canvas grid.
		/// </summary>
		public ICommand ToggleGrid { get; private set; }

		/// <summary>
		/// Whether the canvas grid is drawn; ToggleGrid flips it and raises "GridVisible".
		/// </summary>
		public bool GridVisible { get; private set; }

		/// <summary>
		/// Keeps the edited level in the pack, and the saved designer pack for the next launch.
		/// </summary>
		public ICommand Save { get; private set; }

		/// <summary>
		/// Removes the selected node with its edges.
		/// </summary>
		public ICommand Delete { get; private set; }

		private GraphEditViewModel createBoard ()
		{
			var graph = mLevel <= mPack.LevelCount ? mPack.GetGraph(mLevel) : new FlowGraph();
			return new GraphEditViewModel(graph) { GameStatus = new GameStatus(graph) };
		}

		private void addNode ()
		{
			var graph = GraphEditViewModel.FlowGraph;
			int tag = 1;
			while (graph.GetNode(tag.ToString()) != null)
			{
				tag++;
			}

			var node = new FlowNode(tag.ToString(), GraphEditViewModel.TouchPosition);
			graph.Nodes.Add(node);
			GraphEditViewModel.SelectedNode = node;
			GraphEditViewModel.NotifyChanged();
		}

		private void moveSelectedNode ()
		{
			GraphEditViewModel.SelectedNode.Position = GraphEditViewModel.TouchPosition;
		}

		/// <summary>
		/// None, then each colour in FlowColors.Colors order, then none again.
		/// </summary>
		private static ColorCode? nextColor (ColorCode? color)
		{
			int index = color.HasValue ? FlowColors.Colors.IndexOf(color.Value) + 1 : 0;
			return index < FlowColors.Colors.Count ? FlowColors.Colors[index] : (ColorCode?)null;
		}

		/// <summary>
		/// The pack's levels as descriptors, with the edited board in place of the current level,
		/// in the escaped form that InGameViewModel.backToDesigner also uses.
		/// </summary>
		private List<LevelDescriptor> getDescriptors ()
		{
			var descriptors = new List<LevelDescriptor>();
			for (int i = 1; i <= Math.Max(mPack.LevelCount, mLevel); ++i)
			{
				var graph = i == mLevel ? GraphEditViewModel.FlowGraph : mPack.GetGraph(i);
				string json = Json.Serialize(graph.GetJson()).Replace("\"", "\\\"");
				descriptors.Add(new LevelDescriptor(graph.Name, json));
			}
			return descriptors;
		}

		/// <summary>
		/// Puts the edited board into the pack as its current level; the saved designer pack is
		/// also stored for the next launch.
		/// </summary>
		private void store ()
		{
			mPack.Initialize(getDescriptors());
			if (mPack == ColorGraphGenerator.GetDesignerPack())
				mPack.SaveDesignerLevels();
		}

		private void play ()
		{
			store();
			FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(mPack, mLevel, GameMode.FreePlay));
		}

		/// <summary>
		/// Opens a mail draft with the edited level's definition as the body.
		/// </summary>
		private void sendLevel ()
		{
			store();
			string level = Json.Serialize(GraphEditViewModel.FlowGraph.GetJson());
			Debug.Log("Sending level " + level);
			Application.OpenURL("mailto:levels@mail.example?subject=MasterRainbow%20Level&body=" + Uri.EscapeDataString(level));
		}
	}
}
