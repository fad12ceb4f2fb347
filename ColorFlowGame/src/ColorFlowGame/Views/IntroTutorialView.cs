/*
 * Shows a sequence of tutorial cards under a multicolored title, advancing one card per Ok press.
 * After the last card it slides the title up and relays the view model's TutorialEnded command.
 * Start builds everything: the title label, a list of three cards, and one Ok button added to each
 * card, with all button handlers sharing the captured selectedIndex counter. Only the first card
 * is attached at first; each press detaches the current card through removeCard and fades in the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Model;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Services;

namespace ColorFlowGame.Views
{
	public class IntroTutorialView : BaseView
	{
		public IntroTutorialView ()
		{
			TransitionOff = new FTransitionFadeOut(this, 0.5f);
		}


		public IntroTutorialViewModel IntroTutorialViewModel
		{
			get {return ViewModel as IntroTutorialViewModel;}
		}

		public override void Start ()
		{
			base.Start();
			
			AddBackground();
			
			string rootkitBigFont 	= Theme.Instance.RootkitBigFont;
			// The second word gets one style tag per letter so each letter takes a different theme
			// color, while the first word uses the title text color.
			string title 			= string.Format("<style text-color='#{0:x}'>WATER</style><style text-color='#{1:x}'>C</style><style text-color='#{2:x}'>O</style><style text-color='#{3:x}'>L</style><style text-color='#{4:x}'>O</style><style text-color='#{5:x}'>R</style><style text-color='#{6:x}'>S</style>",RXUtils.GetHexFromColor(Theme.Instance.TitleTextColor),RXUtils.GetHexFromColor(Theme.Instance.Blue),RXUtils.GetHexFromColor(Theme.Instance.Yellow),RXUtils.GetHexFromColor(Theme.Instance.Red),RXUtils.GetHexFromColor(Theme.Instance.Orange),RXUtils.GetHexFromColor(Theme.Instance.Purple),RXUtils.GetHexFromColor(Theme.Instance.Green));
			
			
			
			FlowGameMain app = FlowGameMain.Instance;
			FTextParams textParams = new FTextParams();
			textParams.kerningOffset = 0.0f;
			textParams.lineHeightOffset = 0.0f;
			
			FPseudoHtmlText titleLabel = new FPseudoHtmlText(rootkitBigFont, title, textParams, Futile.screen.width - 20, PseudoHtmlTextAlign.center, 1.0f, this);
			titleLabel.scale = 1.25f;
			titleLabel.y = 190.0f;
			AddChild(titleLabel);
			
			int x = 200;
			int y = 360;
			
			List<HowToPlayCard> helpCards = new List<HowToPlayCard>()
			{
				new HowToPlayCard1 (x, y, app.LanguageManagerWrapper.GetTextForKey("SL.Tutorial.Page1.Title")) ,
				new HowToPlayCard5(x, y),
				new HowToPlayCard2 (x, y, app.LanguageManagerWrapper.GetTextForKey("SL.Tutorial.Page3.Title"))
			};
			
			// Shared by every Ok handler through closure capture, so it tracks the visible card
			// across all buttons.
			int selectedIndex = 0;
			
			helpCards[selectedIndex].Card.y = -30;
			helpCards[selectedIndex].Animation.Start();
			AddChild(helpCards[selectedIndex]);
			
			foreach (HowToPlayCard howToPlayCard in helpCards)
			{
				LabelButton okButton = new LabelButton("Ok", "btn-small", "btn-small-pressed");
				okButton.sprite.color = Theme.Instance.StoreButtonColor;
				okButton.sprite.width = 80f;
				okButton.sprite.height = 32f;
				okButton.y = -165;
				okButton.SignalRelease += (FButton b) => 
				{
					// Incremented before logging, so leaving the first card logs TutorialPage1 and
					// leaving the last logs TutorialPage3.
					selectedIndex++;

					FlurryWrapper.LogEvent("TutorialPage" + selectedIndex);
					Debug.Log("Flurry -> Logging event: TutorialPage" + selectedIndex);

					// selectedIndex now points at the next card; when it reaches Count there is
					// none and the tutorial ends.
					if(selectedIndex < helpCards.Count) 
					{
						AndroidLogger.Log("NORMAL TUTORIAL DISMISS");
						
						removeCard(helpCards[selectedIndex - 1]);
						
						helpCards[selectedIndex].Card.y = -30;
						// Starting at zero alpha lets the 0.1 second tween below fade the card in.
						helpCards[selectedIndex].alpha = 0.0f;
						
						Go.to(helpCards[selectedIndex], 0.1f, new GoTweenConfig()
						      .floatProp("alpha", 1.0f)
						      .setEaseType(GoEaseType.Linear));
						
						helpCards[selectedIndex].Animation.Start();
						
						
						AddChild(helpCards[selectedIndex]);
						okButton.MoveToFront();
					}
					else
					{
						AndroidLogger.Log("FINAL TUTORIAL DISMISS");
						removeCard(helpCards[helpCards.Count - 1]);
						
						// Slides the title to two thirds of the half height, e.g. 160 on a 480
						// high screen, and relays TutorialEnded only once that tween completes.
						Go.to(titleLabel, 0.5f, new GoTweenConfig()
						      .floatProp("y", 2 * Futile.screen.halfHeight/3)
						      .setEaseType(GoEaseType.Linear)
						      .onComplete((t)=>{
							
							CommandExtentions.RelayExecute(IntroTutorialViewModel.TutorialEnded, null); 
						}));
					}
				};
				howToPlayCard.AddChild(okButton);
			}

		}
		
		private void removeCard (HowToPlayCard howToPlayCard)
		{
			// The tween animates no property, so it acts as a 0.1 second delay before the card is
			// detached.
			Go.to(howToPlayCard, 0.1f, new GoTweenConfig()
			      .setEaseType(GoEaseType.Linear)
			      .onComplete((t)=>{
				
				howToPlayCard.RemoveFromContainer();
			}));
		}
	}
}
