using System;
using ColorFlowGame.Views.Controls;
using UnityEngine;

namespace Assets.FlowColor.Sources.Promotions
{
	/// <summary>
	/// Three free hints once a day for sharing the game on Facebook. Uses AdManager's storage key
	/// and time scale, so both count the same daily limit.
	/// </summary>
	public class Share4Hints
	{
		private const string cLastShareForHintsKey = "LastShareForHintsKey";
		private const int cFreeHints = 3;
		private const double cHoursBetweenShares = 24;

		/// <summary>
		/// True when a day has passed since the last free hints, or none were ever given.
		/// </summary>
		public bool CanGetFreeHints()
		{
			if (!SecureStorage.HasKey(cLastShareForHintsKey))
			{
				return true;
			}

			return hoursNow() - SecureStorage.GetFloat(cLastShareForHintsKey, 0) >= cHoursBetweenShares;
		}

		/// <summary>
		/// Opens the Facebook share; only a completed post gives the hints. Within a day of the last
		/// free hints, a popup says so instead.
		/// </summary>
		public void GetFreeHints()
		{
			if (!CanGetFreeHints())
			{
				showInfoPopup("Free hints", "You can only get 3 free hints\nonce a day. Try again tomorrow\nor buy more hints!");
				return;
			}

			FacebookHelper.Instance.ShareAppForHints(success =>
			{
				Debug.Log("Share4Hints -> Share completed: " + success);
				if (success)
				{
					SecureStorage.SetFloat(cLastShareForHintsKey, (float)hoursNow());
					StoreManager.Instance.Products.IncrementHints(cFreeHints);
				}
			});
		}

		/// <summary>
		/// Hours since DateTime.MinValue in local time, the scale AdManager stores.
		/// </summary>
		private static double hoursNow()
		{
			return (DateTime.Now - DateTime.MinValue).TotalHours;
		}

		private static void showInfoPopup(string title, string message)
		{
			var topScene = FSceneManager.Instance.TopScene();
			InfoPopup popup = null;
			popup = new InfoPopup(200, 160, title, message, () =>
			{
				FSceneManager.Instance.PopScene(popup);
				topScene.IsEnabled = true;
			});
			topScene.IsEnabled = false;
			FSceneManager.Instance.PushScene(popup, true);
		}
	}
}
