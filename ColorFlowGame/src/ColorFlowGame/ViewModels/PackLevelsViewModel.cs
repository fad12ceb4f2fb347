/*
 * Lists the levels of one pack. LevelSelected receives a level number paired with its button, is
 * enabled only for unlocked levels, and opens that level in FreePlay with the button as Param.
 * Back returns to the pack list with this pack selected. GetFacebookFriends fetches friends once
 * and keeps only those whose current pack is this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;

namespace ColorFlowGame.ViewModels
{
	public class PackLevelsViewModel: BaseViewModel
	{
		public PackLevelsViewModel (LevelPack pack)
		{
			Pack = pack;
			// The key is the level number and the value is the button that was pressed.
			LevelSelected = new RelayCommand<KeyValuePair<int, LevelButton>>(kv => {
				selectLevel(kv.Key, kv.Value);
			},  kv => {
				return !Pack.IsLevelLocked(kv.Key);
			});
			Back = new RelayCommand<object> (p => {
				backToPacksList ();
			});
		}
		
		/// <summary>
		/// SelectedLevel is set after the main constructor has set Pack and the commands.
		/// </summary>
		public PackLevelsViewModel (LevelPack pack, int selectedLevel) : this(pack)
		{
			this.SelectedLevel = selectedLevel;
		}

		LevelPack mPack;
		public LevelPack Pack {
			get { return mPack; }
			set {
				if (mPack != value) {
					mPack = value;
					NotifyPropertyChanged ("Pack");
				}
			}
		}
        
		public int SelectedLevel { get; set; }
		
		public ICommand LevelSelected { get; set; }

		public ICommand Back { get; set; }



		void selectLevel (int level, LevelButton button)
		{
			FlowGameMain.Instance.GoToPage(FlowGamePageType.InGameView, new InGameViewModel (Pack, level,GameMode.FreePlay){Param = button}, true);
		}
	

		void backToPacksList ()
		{
			FlowGameMain.Instance.GoToPage(FlowGamePageType.PackListView, new PackListViewModel(){SelectedPack=Pack});
		}

		List<FacebookUser> mFriends;

		/// <summary>
		/// The first successful fetch caches the filtered list, and later calls return that same
		/// list without fetching. If friends are in packs 2, 3 and 2 and this pack's Id is 2, two
		/// friends are cached. A failed fetch leaves mFriends null, so the next call fetches again.
		/// </summary>
		public void GetFacebookFriends(Action<List<FacebookUser>> getFacebookFriendsSucceded, Action getFacebookFriendsFailed)
		{
			if(mFriends == null)
			{
				Debug.Log("PackLevelsViewModel -> Friends is null, getting some; pack id " + mPack.Id);
                PlayerMeta.Instance.GetFacebookFriends((facebookFriendList) =>
				{
					// The list is created only inside the success callback, which is why failure
					// leaves the cache null.
					mFriends = new List<FacebookUser>();
					
					foreach(var fb in facebookFriendList)
					{
						Debug.Log("PackLevelsViewModel -> " + fb.toString());
						if(fb.CurrentPackId == mPack.Id)
						{
							mFriends.Add(fb);
						}
					}
					
					getFacebookFriendsSucceded(mFriends);
				},() =>
				{
					Debug.Log("PackLevelsViewModel -> Get Friends Error");
					getFacebookFriendsFailed();
				});
			}
			else 
			{
				Debug.Log("PackLevelsViewModel -> Friends not is null");
				getFacebookFriendsSucceded(mFriends);
			}
		}
	}
}
