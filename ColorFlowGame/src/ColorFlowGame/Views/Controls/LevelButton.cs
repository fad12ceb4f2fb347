/*
 * Draws one level card for a level picker. A card is either locked, unplayed or scored. A locked
 * card shows a faded lock. An unplayed card shows an open lock in the pack colour. A scored card
 * shows its score, a coloured band and the best move count. Setting Friends replaces the friend
 * avatars, which are 37 by 37 squares textured from the atlas by profile picture URL.
 * repositionElements then moves the level number and move count for the layout with or without
 * friends. Everything except the card sprite lives in ContentContainer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace ColorFlowGame.Views.Controls
{
	public class LevelButton : FScrollButton
	{
		public int Level { get; set; }
		public LevelScore Score { get; set; }
		public FContainer ContentContainer { get; set; }
		private FLabel lbLevel { get; set; }
		private FLabel lbBestMoves { get; set; }
		private FLabel lbBestMovesText { get; set; }
		private FSprite spBestMoves { get; set; }
		private FSprite spLevelBand {get; set;}
		private bool isLocked { get; set;}
		/// <summary>
		/// Set only through Friends; read by repositionElements to pick the layout.
		/// </summary>
		private List<FacebookUser> friends;
		
		public List<FacebookUser> Friends {
			get {
				return friends;
			}
			set {
				
				// Earlier avatars are taken off the card before new ones are added, so repeated
				// sets do not stack.
				if (friendSprites != null)
				{					
					removeFriendSpritesFromView();
				}
				
				friends = value;
				addFriendSpritesToView(friends);
			}
		}
		
		public LevelButton(ColorCode color, int level, LevelScore score, bool isLocked, float buttonWidth) : base("card", "card", "card") {
			
			// Scales the card sprite uniformly so its width equals buttonWidth; the height used
			// below follows from that scale.
			sprite.scale = buttonWidth / sprite.textureRect.width;					
			
			sprite.color = !isLocked ? color.GetColor() : Theme.Instance.PackLockedColor;
			
			ContentContainer = new FContainer();
			AddChild(ContentContainer);
			
			FDrawingSprite bg = new FDrawingSprite("my-white");            
			bg.Clear();			
			bg.SetLineColor(Theme.Instance.BackgroundColor);      
			
			float height = this.sprite.height;
        	// A background-coloured fill covering the whole card, added first so it is drawn below
        	// the other content.
        	bg.DrawFillRect(new Vector2(-buttonWidth / 2, height / 2), new Vector2(buttonWidth, height));        	
			
			ContentContainer.AddChild(bg);
			
			this.isLocked = isLocked;
			this.Score = score;
			
			if (!isLocked)
			{
				if (score.Score != LevelScoreType.None)
				{
					LevelScoreSprite scoreSprite = new LevelScoreSprite(score.Score, 16);
					scoreSprite.y = 33;
					ContentContainer.AddChild(scoreSprite);

					spLevelBand = new FSprite("level-band");
					spLevelBand.scaleX = buttonWidth / spLevelBand.textureRect.width;
					// The band uses the perfect colour only for a perfect score; any other score
					// gets the completed colour.
					spLevelBand.color = score.Score != LevelScoreType.Perfect ? 
						Theme.Instance.LevelBandCompletedColor : Theme.Instance.LevelBandPerfectColor;
					spLevelBand.scaleY = 18 / spLevelBand.textureRect.height;
					spLevelBand.y = -17;
					ContentContainer.AddChild(spLevelBand);

					spBestMoves = new FSprite("crown_best_number_of_swipes");
					spBestMoves.scale = 16f / spBestMoves.textureRect.width;
					spBestMoves.x = -12;
					spBestMoves.y = -38;
					ContentContainer.AddChild(spBestMoves);
					
					lbBestMovesText = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.BestMoves"));
					lbBestMovesText.y = -17;
					lbBestMovesText.scale = 0.75f;
					ContentContainer.AddChild(lbBestMovesText);
					
					lbBestMoves = new Label(Theme.Instance.RootkitFont, score.BestMoves.ToString());
					lbBestMoves.x = 12;
					lbBestMoves.y = -40;
					ContentContainer.AddChild(lbBestMoves);
				}
				else
				{
					FSprite openLock = new FSprite("open_lock");
					openLock.alpha = 1f;
					openLock.y = 5f;				
					openLock.color = color.GetColor();
					openLock.scale = 38f/openLock.textureRect.width;
					ContentContainer.AddChild(openLock);
					RXWatcher.Watch(openLock);					
				}
			}
			else
			{
				Label lbLevelBg = new Label(Theme.Instance.RootkitBigFont, level.ToString());
				lbLevelBg.y = 7;
				lbLevelBg.scale = 1.2f;
				lbLevelBg.alpha = 0.4f;            
				
				FSprite lockSprite = new FSprite("lock");
				lockSprite.alpha = 0.4f;
				lockSprite.y = 2f;				
				lockSprite.scale = 38f/lockSprite.textureRect.width;
				ContentContainer.AddChild(lockSprite);
				RXWatcher.Watch(lockSprite);				
			}
			
			lbLevel = new Label(Theme.Instance.RootkitBigFont, level.ToString());
			lbLevel.y = 5;
			lbLevel.scale = 1.2f;
			ContentContainer.AddChild(lbLevel);	
			
			// Puts the card sprite above the content container that was added earlier.
			sprite.MoveToFront();
			SignalRelease += LevelButton_SignalRelease;
			
			// Friends is still null here, so the layout without friends is applied.
			repositionElements();
		}		
		
		private void removeFriendSpritesFromView()
		{
			foreach(FSprite friendSprite in friendSprites)
			{
				ContentContainer.RemoveChild(friendSprite);
			}
			
			friendSprites.Clear();
		}

		private void LevelButton_SignalRelease (FButton button)
		{
			SoundManager.PlaySound("ClickSound");
		}
		
		List<FSprite> friendSprites;
		
		private void addFriendSpritesToView(List<FacebookUser> friends)
		{		
			friendSprites = new List<FSprite>();
			float posY;
			
			// The avatar's vertical centre depends on the card state: -8.5 locked, -7.5 unplayed,
			// 0 scored.
			if (isLocked) {
				posY = -8.5f;
			} else if(Score.Score==LevelScoreType.None) {
				posY = -7.5f;
			} else {
				posY = 0;
			}
        	
        	// Every avatar sits at the same position, so a later friend covers an earlier one.
        	foreach(FacebookUser user in friends) {
                
                FSprite friendOutline = new FSprite("Futile_White");
                friendOutline.width = 37f;
            	friendOutline.height = 37f;
            	friendOutline.SetPosition(new Vector2(-0.5f,posY));                
            	ContentContainer.AddChild(friendOutline);				
				
				if (!isLocked)
				{
					// The band and best-moves caption are kept above each new avatar; on an
					// unplayed card those fields are null, and the exception is only logged.
					try {
							spLevelBand.MoveToFront(); 
							lbBestMovesText.MoveToFront();
						} catch (Exception e) {
							Debug.Log("LevelButton -> Exception: " + e.Message);
						}
				} 
				
                friendSprites.Add(friendOutline);
                setUrlImageToFSprite(user.GetProfilePicUrl(),friendOutline);                
            }			
			
			repositionElements();
		}
		
		private void repositionElements()
		{
			if (!isLocked)
			{
				if (Score.Score != LevelScoreType.None)
				{
					// With friends present, the level number shrinks to scale 1 and moves to the
					// bottom-left (-20, -40). The crown and count shift right to 12 and 26.
					// Without friends, they return to the constructor's centred layout.
					if (Friends != null && Friends.Count > 0)
					{
						spBestMoves.x = 12;
						lbBestMoves.x = 26;
						lbLevel.x = -20;
						lbLevel.y = -40;
						lbLevel.scale = 1f;
					}
					else
					{
						spBestMoves.x = -12;
						lbBestMoves.x = 12;
						lbLevel.x = 0;
						lbLevel.y = 5;
						lbLevel.scale = 1.2f;
					}
				}
				else
				{
					lbLevel.x = 0;
					lbLevel.y = -40;
					lbLevel.scale = 1f;
				}
			}
			else
			{
				lbLevel.x = 0;
				lbLevel.y = -40;
				lbLevel.scale = 1f;
			}
		}
		
		/// <summary>
		/// Looks up an atlas element named by the URL and keeps the sprite's size; if the lookup
		/// throws, the sprite keeps its old texture.
		/// </summary>
		public void setUrlImageToFSprite(string url, FSprite fSprite) {  
			try  
			{
				// The size is saved first because changing the element changes width and height.
				float width = fSprite.width;
				float height = fSprite.height;
				
				FAtlasElement el = Futile.atlasManager.GetElementWithName(url);
				fSprite.element = el;
				
				fSprite.width = width;
				fSprite.height = height;
				
				Debug.Log("BaseView -> Found atlas");
			}
			catch(Exception) {
				//The image is not in the atlas
			}        
		}		
	}
}
