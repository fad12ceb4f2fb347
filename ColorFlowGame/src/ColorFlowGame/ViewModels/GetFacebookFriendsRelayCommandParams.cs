using System;
using System.Collections.Generic;
using ColorFlowGame.Model;

namespace ColorFlowGame.ViewModels
{
	/// <summary>
	/// Parameter of PackListViewModel.GetFacebookFriends: what to do with the friends list, and
	/// what to do when it cannot be loaded.
	/// </summary>
	public class GetFacebookFriendsRelayCommandParams
	{
		public Action<List<FacebookUser>> successAction;
		public Action failedAction;

		public GetFacebookFriendsRelayCommandParams (Action<List<FacebookUser>> successAction, Action failedAction)
		{
			this.successAction = successAction;
			this.failedAction = failedAction;
		}
	}
}
