/*
 * Runs one level of a pack and the navigation around it. The constructor stores the pack, level
 * and mode and builds the commands, but no graph exists until Initialize calls recreateGraph.
 * recreateGraph loads the current level's graph and builds a GameStatus, a ColorFlowBehaviour and
 * a GraphViewModel that share that graph and status, then starts the level. Next and Prev change
 * Level and either rebuild the graph or leave for the pack's level list when Level runs past
 * either end. The other commands replace the page through FlowGameMain.Instance.GoToPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Behaviour;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Views.Command;
using System.ComponentModel;
using System.Linq;

namespace ColorFlowGame.ViewModels
{
	public class InGameViewModel : BaseViewModel, INotifyPropertyChanged,IBaseViewModel, IInGameViewModel
	{
		/// <summary>
		/// Queried from the store on every read rather than cached.
		/// </summary>
		public bool UserPerformedPurchase { get { return StoreManager.Instance.Products.UserPerformedPurchase(); } }

		/// <summary>
		/// Only the tips popup is built here; GameStatus and GraphViewModel stay null until
		/// Initialize runs.
		/// </summary>
		public InGameViewModel (LevelPack pack, int level,GameMode gameMode)
		{
			mPack = pack;
			this.Level = level;
			this.GameMode = gameMode;
			TipsPopupViewModel = new TipsPopupViewModel(mPack, level);
			Next = new RelayCommand<object> (p => {
					nextLevel();
				},
				p => {

				// Outside FreePlay, Next is always enabled. In FreePlay it needs a following level
				// that is unlocked; with LevelCount 10 and Level 10 it returns false. GameStatus
				// is assigned only by recreateGraph, so this check relies on Initialize having
				// run.
				if(GameStatus.GameMode != GameMode.FreePlay){
					return true;
				}
				return Level < mPack.LevelCount && !Pack.IsLevelLocked(Level + 1);
			});
			
			Prev = new RelayCommand<object> (p => {
				prevLevel();
			},
			p => {
					// Prev is enabled only in FreePlay and above level 1.
					return Level > 1 && GameMode == GameMode.FreePlay;
				} );

			Back = new RelayCommand<object> (p => {
				backToOrDesignerPackView();
			});
			
			BackToDesigner = new RelayCommand<object> (p => {
				backToDesigner();
			}, p => {
				return GameMode == GameMode.FreePlay;
			});
			
			NextPackage = new RelayCommand<object>( (p=>{
				nextPackage();
			} ), (p=>{
				return GameMode == GameMode.FreePlay;
			} ));

			SelectPackage = new RelayCommand<object>( (p=>{
				selectPackage();
			} ), (p=>{
				return GameMode == GameMode.FreePlay;
			} ));
		}

		int mLevel;
		public int Level {
			get { return mLevel; }
			// Notifies only on an actual change, so setting the same level twice raises one event.
			protected set {
				if(mLevel != value) {
					mLevel = value;
					NotifyPropertyChanged("Level");
				}
			}
		}


		GameStatus mGameStatus;
		public GameStatus GameStatus 
		{
			get { return mGameStatus; }
			set{
				if(mGameStatus != value)
				{
					mGameStatus = value;
					NotifyPropertyChanged("GameStatus");
				}
			}
		}

		public GameMode GameMode { get; set; }



		LevelPack mPack;
		public LevelPack Pack {
			get { return mPack; }
		}

		IGraphViewModel mGraphViewModel;
		public IGraphViewModel GraphViewModel {
			get { return mGraphViewModel; }
			protected set {
				if(mGraphViewModel != value) {
					mGraphViewModel = value;
					NotifyPropertyChanged("GraphViewModel");
				}
			}
		}



		public TipsPopupViewModel TipsPopupViewModel { get; set; }

		public ICommand Next { get; private set; }
		public ICommand Prev { get; private set; }
		public ICommand Back { get; private set; }
		public ICommand BackToDesigner { get; private set; }
		public ICommand NextPackage {get;set;}
		public ICommand SelectPackage {get;set;}

		public override void Initialize ()
		{
			base.Initialize ();
			TipsPopupViewModel.Initialize();
			// Runs after the popup's Initialize because recreateGraph ends by loading hints into
			// that popup.
			recreateGraph ();
            CampaignManager.Instance.RegisterForPushNotifications();
		}
		
		/// <summary>
		/// Walks GetAvailablePacks in order from the current pack and opens the first unlocked pack
		/// after it at level 1. With packs [A, B locked, C] and current A, C opens. If the current
		/// pack is not in the list, or no later pack is unlocked, control falls through to the pack
		/// list.
		/// </summary>
		void nextPackage(){
			var packs = ColorGraphGenerator.GetAvailablePacks().ToList();
			int currPackIndex = packs.IndexOf(mPack);
			if(currPackIndex != -1)
			{
				for(var i = currPackIndex + 1; i < packs.Count; i++)	
				{	
					if(!packs[i].IsLocked)
					{	
						FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel(packs[i],1,GameMode.FreePlay));
						return;
					}
				}
			}

			selectPackage();
		}
		
		void selectPackage(){
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel(){SelectedPack = Pack});
		}
		
		/// <summary>
		/// Level is raised first, then range-checked: with LevelCount 10, Level 10 becomes 11 and
		/// the pack's level view opens instead of a graph.
		/// </summary>
		void nextLevel ()
		{
			Level = Level + 1;
			
			if (Level > mPack.LevelCount) {
				backToPackView ();
			} else {
				recreateGraph ();
			}
		}
		void prevLevel ()
		{
			// Level 1 becomes 0 and leads back to the pack's level view.
			Level = Level - 1;
			
			if (Level <= 0) {
				backToPackView ();
			} else {
				recreateGraph ();
			}
		}
		
		/// <summary>
		/// Copies levels 1 to LevelCount inclusive into a DesignerLevelPack as JSON with every
		/// quote escaped as \", then opens the editor at the current level.
		/// </summary>
		void backToDesigner() {
			var descriptors = new List<LevelDescriptor>();
			for(int i = 1; i <= Pack.LevelCount; ++i) {
				var graph = Pack.GetGraph(i);
				string json = Json.Serialize(graph.GetJson()).Replace("\"", "\\\"");
				descriptors.Add(new LevelDescriptor(graph.Name, json));
			}

			var pack = new DesignerLevelPack();
			pack.Initialize(descriptors);
			FlowGameMain.Instance.GoToPage(FlowGamePageType.GraphEditorView, new GraphEditorViewModel(pack,Level));
		}
		
		void backToOrDesignerPackView ()
		{
			// Pauses the running level before leaving it. In FreePlay a designer pack returns to
			// its editor and any other pack to its level list with the current level passed on;
			// every other mode goes to the time trial view.
			GameStatus.IsPaused = true;
			
			switch(GameMode){
			case GameMode.FreePlay:
				if (Pack is DesignerLevelPack) {
					FlowGameMain.Instance.GoToPage(FlowGamePageType.GraphEditorView, new GraphEditorViewModel(Pack as DesignerLevelPack,Level));
				} else {
					FlowGameMain.Instance.GoToPage(FlowGamePageType.PackLevelsView, new PackLevelsViewModel(mPack, Level), false);
				}
				break;
			
			default:
				FlowGameMain.Instance.GoToPage(FlowGamePageType.TimeTrialView, new TimeTrialViewModel(),false);
					break;
			}
		}
		
		void backToPackView() {
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackLevelsView, new PackLevelsViewModel(mPack));
		}
		
		void recreateGraph ()
		{
			// Every node is moved 25 units down on y before the status and view models are built
			// from the graph.
			var graph = mPack.GetGraph (Level);

			graph.Nodes.ForEach (n => n.Position = new Vector2 (n.Position.x, n.Position.y - 25));
			
			Debug.Log("Loaded graph: " + Json.Serialize(graph.GetJson()).Replace("\"", "\\\""));

			// GameStatus is assigned before the behaviour and GraphViewModel are created from the
			// same status, and StartLevel runs only once both exist.
			var status = new GameStatus (graph, mPack, Level,GameMode);
			GameStatus = status;
			IFlowBehaviour behaviour = new ColorFlowBehaviour (graph, status);
			GraphViewModel = new GraphViewModel (graph, behaviour,status);
			status.StartLevel ();

			TipsPopupViewModel.LoadHints(mPack, Level);
		}
		
		/// <summary>
		/// Sets FlurryWrapper.AddShown and then invokes the stored completion action, whatever
		/// value ad_shown has.
		/// </summary>
		void onInterstitialVideoFinished (bool ad_shown){
			FlurryWrapper.AddShown = true;
			mAddCompleteAction();
		}
		
		int mTimeTrialMovesConunter;
		Action mAddCompleteAction;
	}
}
