using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Assets.FlowColor.Sources.ExtensionMethods;
using Assets.FlowColor.Sources.Addons.Drawing;
using Assets.FlowColor.Sources;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using UniRx;
using Assets.FlowColor.Sources.Croissant;
using Assets.FlowColor.Sources.Audio;

/// <summary>
/// Manages caching and importing of FB user avatars into the program
/// </summary>
public class FacebookAvatarManager
{
	private bool finishedLoadingAtlases = false;
	private Action finishAction = null;
	private static FacebookAvatarManager mInstance;
	public static FacebookAvatarManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new FacebookAvatarManager();
			}
		return mInstance;
		}
	}
    public FacebookAvatarManager()
    {

    }

	/// <summary>
	/// Gets a list of facebook avatars and loads them into a new texture atlas in the game
	/// </summary>
	/// <param name="playerFBAvatarUrl">Player FB avatar URL.</param>
	/// <param name="friendsList">Friends list.</param>
	/// <param name="finishAction">Finish action.</param>
	public void GetFacebookAvatars(string playerFBAvatarUrl, List<FacebookUser> friendsList, Action finishAction)
	{
		// When atlases already finished loading, the new action is called at once and loading
		// still runs again below.
		if(null != finishAction && finishedLoadingAtlases)
		{
			finishAction();
		}

		// Only the latest action is kept; an earlier call's action is replaced and may not be
		// called.
		this.finishAction = finishAction;

		// The player's avatar is loaded without the finish flag, so it never triggers the finish
		// callback itself.
		bool alreadyExists = processUrl(playerFBAvatarUrl);

		MainThreadDispatcher.Post(() =>
		{
			//If there are no friends, call the finish callback and end the loop
			if(null == friendsList || friendsList.Count == 0)
			{
				Debug.Log("LeanLoader -> Calling finish because no friends");
				callFinishCallBack();
				return;
			}

			friendsList.ForEach(friend =>
			{
				var url = friend.GetProfilePicUrl();
				// IndexOf finds the first equal element, so if a friend repeats, the last-element
				// test can fail and finish never fires.
				var isLastElement = friendsList.IndexOf(friend) == friendsList.Count - 1;

				bool isLoaded = processUrl(url, isLastElement);

				// An already cached last avatar gives no load event, so finish must be called here
				// instead.
				if(isLoaded)
				{
					//If this object has already been loaded in, check to see if it is the last element
					if(isLastElement)
					{
						Debug.Log("LeanLoader -> Calling finish because last friend");
						callFinishCallBack();
					}

				}
			});
			
		});
		
	}

	public void Reset()
	{
		finishedLoadingAtlases = false;
	}

	/// <summary>
	/// Processes a URL. If the FB Image is already loaded into the game, no need to process the URL
	/// </summary>
	/// <returns><c>true</c> if the FB image is already loaded into the game. <c>false</c> otherwise</returns>
	/// <param name="url">URL.</param>
	/// <param name="finish">If set to <c>true</c> finish.</param>
	private bool processUrl(string url, bool finish = false)
	{
		bool isAlreadyLoaded = false;
		
		//Check to see if this image already exists in the game
		try
		{
			// Atlas elements are named by URL; a missing element throws FutileException, which
			// marks the image as not yet loaded.
			Futile.atlasManager.GetElementWithName(url);
			isAlreadyLoaded = true;
		}
		catch(FutileException)
		{
			//Load in the URL
			loadUrl(url, finish);
			isAlreadyLoaded = false;
		}

		return isAlreadyLoaded;
	}

	/// <summary>
	/// Loads the URL into unity using LeanLoader
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="finish">If set to <c>true</c> finish.</param>
	private void loadUrl(string url, bool finish)
	{
		// The URL and finish flag travel with the request, since the load callback gets only this
		// dictionary.
		var dict = new Dictionary<string, object>();
		dict.Add("url", url);
		dict.Add("finish", finish);

		MainThreadDispatcher.Post(() =>
		{
			// Downloads are cached for 86400 seconds, which is one day.
			LeanLoader.load(url, new LLOptions().setOnLoad(onTextureLoaded).setUseCache(true).setCacheLife(86400).setOnLoadParam(dict));
		});

	}

	/// <summary>
	/// Event to be handled when a texture has been successfully loaded in from LeanLoader
	/// </summary>
	/// <param name="tex">The loaded texture asset</param>
	/// <param name="dictionary">A dictionary of additional information that was passed into LeanLoader</param>
	private void onTextureLoaded(Texture2D tex, Dictionary<string, object> dictionary)
	{
		MainThreadDispatcher.Post(() => 
		{
			var url = (string)dictionary["url"];
			var finish = (bool)dictionary["finish"];
			
			Debug.Log("LeanLoader -> Finished loading URL: " + url + " finish: " + finish);
			
			// The texture is masked to a circle and registered under its URL, so later processUrl
			// calls find it.
			Futile.atlasManager.LoadAtlasFromTexture(url, tex.ApplyMask("circle_mask"));

			Debug.Log("LeanLoader -> Finished adding URL to atlas: " + url);

			// Only the load for the last friend ends the batch, even if earlier loads are still
			// running.
			if(finish)
			{
				callFinishCallBack();
			}
		});
	}

	/// <summary>
	/// Calls upon the callback.
	/// </summary>
	private void callFinishCallBack()
	{
		// Set before calling the action so a later GetFacebookAvatars sees loading as finished.
		finishedLoadingAtlases = true;

		//Call the finish action
		if(null != finishAction)
		{
			finishAction();
		}
	}
}
