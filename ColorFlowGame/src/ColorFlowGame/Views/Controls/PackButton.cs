/*
 * Builds the pack-selection button as a small stack of three cards. Two tilted colored back cards
 * sit behind a PackCard face that shows the pack icon, name, description, progress and a lock or
 * star. Setting Friends places up to three avatar sprites along the top edge of the stack and
 * re-sorts the cards so the avatars sit behind the face. Avatar images are looked up in the atlas
 * by the friend's picture URL.
 */
using System;
using System.Collections.Generic;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views.Controls
{
	public class PackButton : FScrollButton
	{
		List<FacebookUser> friends;
		List<FSprite> friendSprites;

		public PackButton (LevelPack pack, int completedLevels, float buttonWidth):base("card", "card", "card")
		{
			this.Pack = pack;

			// Locked packs use the theme's locked color for every card instead of the pack color.
			Color c = pack.IsLocked ? Theme.Instance.PackLockedColor : pack.Color.GetColor();
			sprite.scale = buttonWidth / sprite.textureRect.width;
			sprite.color = c;
			// Adding 4 times the sign pushes the tilt further from zero. Here -3 becomes -7
			// degrees.
			sprite.rotation = -3;
			sprite.rotation += 4 * Mathf.Sign(sprite.rotation);

			// The card height comes from the texture's aspect ratio at the scaled width, so
			// PackCard matches the back cards.
			float ratio = sprite.height / sprite.width;
			float h = buttonWidth * ratio;

			FSprite fSprite = new FSprite("card");
			fSprite.scale = buttonWidth / fSprite.textureRect.width;
			fSprite.color = c;
			// The second back card tilts the other way: 1 becomes 5 degrees.
			fSprite.rotation = 1;
			fSprite.rotation += 4 * Mathf.Sign(fSprite.rotation);


			this.AddChild(fSprite);

			PackCard innerSprite = new PackCard(pack, completedLevels, buttonWidth, h);
			this.AddChild(innerSprite);

			// These references let the avatar code reorder the cards later.
			this.BackCard1 = this.sprite;
			this.BackCard2 = fSprite;
			this.FrontCard = innerSprite;

			this.SignalRelease += PackButton_SignalRelease;
		}

		#region Properties
		public int Level { get; set; }
		public LevelPack Pack { get; set; }
		public List<FacebookUser> Friends 
		{
			get 
			{
				return friends;
			}
			set
			{
				// Old avatars are removed before new ones are added. The value must not be null,
				// because its Count is read.
				if (friendSprites != null) {
					removeFriendSpritesFromView();
				}
				friends = value;
				addFriendSpritesToView (friends);
			}
		}

		private void removeFriendSpritesFromView()
		{
			foreach (FSprite fSprite in friendSprites) 
			{
				RemoveChild(fSprite);
			}
			friendSprites.Clear();
		}

		void addFriendSpritesToView (List<FacebookUser> friends)
		{
			// Only the first three friends get sprites. Later entries are skipped.
			friendSprites = new List<FSprite>();
			for (int i=0; i<friends.Count; i++) {
				
				FacebookUser friend = friends[i];
				if (i > 2)
				{
					continue;
				}
				FSprite aSprite = new FSprite ("Futile_White");
				aSprite.width = 50;
				aSprite.height = 50;
				float x = 0;
				float h = 145;
				float y = h;
				// Two friends sit symmetrically at x = -35 and 35. One or three friends use x = 6,
				// -60 and 72. Each one is 4 units lower than the last, from y = 145.
				switch(i)
				{
				case 0:
					if (friends.Count != 2)
					{
						x = 6;
					}
					else
					{
						x = -35;
					}
					y = h;
					break;
				case 1:
					if (friends.Count != 2)
					{
						x = -60;
					}
					else
					{
						x = 35;
					}
					y = h - 4;
					break;
				case 2:
					x = 72;
					y = h - 8;
					break;
				}
				aSprite.SetPosition(new Vector2(x, y));
				this.AddChild(aSprite);

				// After the first avatar, the second back card is raised above it, except in the
				// two-friend layout.
				if (i == 0 && friends.Count != 2)
				{
					this.BackCard2.MoveToFront();
				}
				// The face card is raised after each avatar, so avatars peek out only above its
				// edge.
				this.FrontCard.MoveToFront();

				Debug.Log ("FB -> User id: " + friend.Id);

				friendSprites.Add(aSprite);
				this.setUrlImageToFSprite(friend.GetProfilePicUrl(), aSprite);

			}
		}

		public FSprite BackCard1 { get; set;}

		public FSprite BackCard2 { get; set;}

		public PackCard FrontCard { get; set;}
		#endregion

		void PackButton_SignalRelease (FButton button)
		{
			SoundManager.PlaySound("ClickSound");
		}

		/// <summary>
		/// The URL is used as an atlas element name. If the lookup throws, the exception is
		/// swallowed and the white placeholder stays.
		/// </summary>
		public void setUrlImageToFSprite(string url, FSprite fSprite)
		{
			try 
			{ 
				// The size is saved first and written back after the element swap, so the picture
				// fills the same 50×50 box.
				float w = fSprite.width;
				float h = fSprite.height;
				FAtlasElement e = Futile.atlasManager.GetElementWithName(url);
				fSprite.element = e;
				fSprite.width = w;
				fSprite.height = h;
				Debug.Log("BaseView -> Found atlas");
			} 
			catch (System.Exception)
			{
			} 
		}
	}
	
	/// <summary>
	/// Draws the front face of a pack card, layered bottom to top: shadow strips, a filled
	/// rectangle, the pack icon, a colored band with title and description, a completed/total
	/// count, a star when every level is done, and a lock when the pack is locked.
	/// </summary>
	public class PackCard : FContainer
	{
		public PackCard(LevelPack pack, int completedLevels, float buttonWidth, float buttonHeight)
		{


			Color c = pack.IsLocked ? Theme.Instance.PackLockedColor : pack.Color.GetColor();

			addShadow (buttonWidth, buttonHeight);



			FDrawingSprite rect = new FDrawingSprite ("my-white");
			rect.Clear ();
			rect.SetLineColor (c);

			rect.DrawFillRect(new Vector2(-buttonWidth/2, buttonHeight/2), new Vector2 (buttonWidth, buttonHeight));
			this.AddChild (rect);
			
			// Locked packs use the icon name with "-locked" appended.
			FSprite packImage = new FSprite (pack.Icon + (pack.IsLocked ? "-locked" : String.Empty));
			packImage.scale = 1.45f;

			packImage.y = buttonHeight / 4 - 10;
			this.AddChild (packImage);

			
			FSprite sprite = new FSprite ("pack-band");
			sprite.y = -50;
			// The band is stretched to exactly 65 units tall and the full card width.
			sprite.scaleY = 65 / sprite.textureRect.height;
			sprite.scaleX = buttonWidth / sprite.textureRect.width;
			sprite.color = c;
			this.AddChild (sprite);

			Label labelTitle = new Label (Theme.Instance.RootkitBigFont, pack.LocalizedName);
			labelTitle.color = Theme.Instance.PackTitleColor;

			labelTitle.y = sprite.y + 10;
			labelTitle.scale = 1.2f;
			AddChild (labelTitle);

			Label labelShort = new Label (Theme.Instance.RootkitFont, pack.ShortDescription);
			labelShort.scale = 1.2f;

			labelShort.y = sprite.y - 15;
			labelShort.color = Theme.Instance.PackTitleColor;
			labelShort.alpha = 0.8f;
			this.AddChild (labelShort);

			// Shows, for example, "3/10".
			Label levelIndicator = new Label(Theme.Instance.RootkitBigFont, String.Format("{0}/{1}", completedLevels, pack.LevelCount));
			levelIndicator.scale = 1.2f;
			levelIndicator.y = -buttonHeight/2 + 25;
			levelIndicator.color = Theme.Instance.PackTitleColor;
			this.AddChild(levelIndicator);
			
			// A pack with zero levels and zero completed also gets the star.
			if (completedLevels == pack.LevelCount)
			{
				FSprite star = new FSprite("star_filled_big");
				star.scale = 20 / star.textureRect.width;
				star.x = -50;
				star.y = levelIndicator.y + 2;
				AddChild(star);
			}
			
			if (pack.IsLocked) 
			{
				FSprite lockSprite = new FSprite("lock");
				lockSprite.y = 10;
				
				// The lock's width becomes half of buttonWidth + 40. For example, a 200-wide card
				// gives a 120-wide lock.
				lockSprite.scale = (buttonWidth + 40) / (2 * lockSprite.textureRect.width);
				
				this.AddChild(lockSprite);
			}
			
		}

		/// <summary>
		/// Adds four semi-transparent grey strips, 5 units thick. The two side strips are rotated
		/// ±90°, so their width runs along the card height.
		/// </summary>
		private void addShadow(float buttonWidth, float buttonHeight)
		{
			int shadowHeight = 5;
			float alpha = 0.5f;
			Color shadowColor = FlowColors.GetRGBColor(145, 145, 145);
			//bottom
			FSprite shadow = new FSprite("shadow");
			shadow.alpha = alpha;
			shadow.color = shadowColor;
			shadow.height = shadowHeight;
			shadow.width = buttonWidth;
			AddChild(shadow);
			RXWatcher.Watch(shadow);
			// right
			shadow = new FSprite("shadow");
			shadow.alpha = alpha;
			shadow.color = shadowColor;
			shadow.height = shadowHeight;
			shadow.x = buttonWidth/2;
			shadow.width = buttonHeight;
			shadow.rotation = -90;
			AddChild(shadow);
			RXWatcher.Watch(shadow);
			// top
			shadow = new FSprite("shadow");
			shadow.alpha = alpha;
			shadow.color = shadowColor;
			shadow.height = shadowHeight;
			shadow.y = buttonHeight/2;
			shadow.width = buttonWidth;
			shadow.rotation = 180;
			AddChild(shadow);
			RXWatcher.Watch(shadow);
			// left
			shadow = new FSprite("shadow");
			shadow.alpha = alpha;
			shadow.color = shadowColor;
			shadow.height = shadowHeight;
			shadow.x = -buttonWidth/2;
			shadow.width = buttonHeight;
			shadow.rotation = 90;
			AddChild(shadow);
			RXWatcher.Watch(shadow);
		}
	
	}
}
