/*
 * Holds the shared base for on-screen hints and a factory that maps a SuggestionType to a concrete
 * hint. Subclasses add ISuggestionElement parts to mElements. End ends each part, cancels any
 * close animation, and removes the hint either at once or after a delay. A helper picks a caption
 * height that avoids the lowest graph node.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
	public class GraphSuggestion : FContainer
	{
		protected ColorGraphView mGraphView;
		protected List<ISuggestionElement> mElements = new List<ISuggestionElement>();
		protected GoTween mCloseAnimation;

		public GraphSuggestion (ColorGraphView graphView)
		{
			this.mGraphView = graphView;
		}

		public virtual void Start()
		{
		}

		public virtual void End (bool forced)
		{
			Debug.Log("Ending suggestions");
			mElements.ForEach(e => e.End());

			if (mCloseAnimation != null)
			{
				mCloseAnimation.destroy();
			}

			if (forced)
			{
				RemoveFromContainer();
			}
			else
			{
				// The tween animates no property and only acts as a timer. Removal happens after
				// about 5.1 s (5 s delay plus 0.1 s duration).
				Go.to(this, 0.1f, new GoTweenConfig().setDelay(5f).onComplete(a => RemoveFromContainer()));
			}
		}

		protected float TryGetSuggestionTextPosition ()
		{
			// With no nodes, lowestY stays at float.MaxValue, so the caption goes to the bottom.
			// Example, halfHeight 480: a lowest node at -400 gives 400, and one at 0 gives -395.
			float highestY = float.MinValue;
			float lowestY = float.MaxValue;
			foreach (FlowNode node in mGraphView.GraphViewModel.FlowGraph.Nodes) {
				Vector2 position = node.Position;
				highestY = System.Math.Max (position.y, highestY);
				lowestY = System.Math.Min (node.Position.y, lowestY);				
			}
			// If the lowest node lies within 90 of the bottom, the caption goes near the top;
			// otherwise it goes near the bottom.
			if (lowestY < -Futile.screen.halfHeight + 90) {		
				return Futile.screen.halfHeight - 80;
			} else {
				return -Futile.screen.halfHeight + 85;
			}
		}

		public static GraphSuggestion GetSuggestion(ColorGraphView graphView, SuggestionType suggestionType, object target)
		{
			switch (suggestionType)
			{
			case SuggestionType.Noob:
				return new NoobSuggestion (graphView);
			case SuggestionType.Combine:
				return new CombineSuggestion (graphView);
			case SuggestionType.ColorMarkedNodesWithIndicatedColor:
				return new ColorMarkedNodesSuggestion (graphView);
			case SuggestionType.ThereIsABridgeThere:
				return new BridgeSuggestion (graphView);
			case SuggestionType.Spartaaa:
				return new SpartaSuggestion (graphView);
			case SuggestionType.AhaGreenBeatsYellowAndBlue:
				// Both Aha types build the same class and differ only in the localized text key.
				return new AhaSuggestion (graphView, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Suggestion.Aha"));
			case SuggestionType.AhaSpartaa:
				return new AhaSuggestion (graphView, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Suggestion.Aha2"));
			case SuggestionType.NoDragObjective:
				// target becomes null when it is not a FlowNode.
				return new NoDragMarkedNodesSuggestion (graphView, target as FlowNode, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Suggestion.NoDrag"));
			case SuggestionType.NoNoNoDragObjective:				
				return new NoDragMarkedNodesSuggestion (graphView, target as FlowNode, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Suggestion.NoDrag2"));
			case SuggestionType.UseLessMoves:
				return new LessMoveSuggestion (graphView, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey ("SL.Suggestion.LessMoves"));
			default:
				// Unknown types give null, which callers must check.
				return null;
			}
		}
	}
	
}
