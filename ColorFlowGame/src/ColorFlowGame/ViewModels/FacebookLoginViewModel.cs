/*
 * View model exposing one settable Next command; the constructor assigns nothing, so Next stays
 * null unless a caller sets it.
 */
using UnityEngine;
using Parse;
using ColorFlowGame.Views.Command;

namespace ColorFlowGame.ViewModels
{
	public class FacebookLoginViewModel: BaseViewModel
	{
		public FacebookLoginViewModel ()
		{
            
		}
        
        public ICommand Next { get; set; }
    }
}
