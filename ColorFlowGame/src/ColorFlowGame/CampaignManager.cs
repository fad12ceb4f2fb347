/*
 * Unity component that, once Unity calls Start, creates a Share4Hints instance and exposes itself
 * through the static Instance property, so both are null before Start runs. showInfoPopup shows a
 * modal InfoPopup: it disables the current top scene and pushes the popup, and the popup's command
 * pops it and re-enables that same scene.
 */
using System;
using UnityEngine;
using SmartLocalization;
using testconsoleflow.FlowColor.Sources.Persistence;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync.Events;
using System.Security.Cryptography;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync;
using ColorFlowGame.Views.Controls;
using Assets.FlowColor.Sources.Promotions;

namespace ColorFlowGame
{
    public class CampaignManager : MonoBehaviour
    {
        public static CampaignManager Instance { get; private set; }
        public Share4Hints Share4HintsG { get; private set; }

        public CampaignManager()
        {

        }

        public void Start()
        {

            Debug.Log("Campaign Manager -> Initializing");
            Share4HintsG = new Share4Hints();
            Instance = this;

            attach();
        }

        public void RegisterForPushNotifications()
        {
            try
            {
            }
            catch(Exception)
            {

            }
        }

        private void attach()
        {

        }

        private void showInfoPopup(string messageTitle, string message)
        {
            var topSceneObj = FSceneManager.Instance.TopScene();
            InfoPopup popup = null;
            // The lambda captures the popup variable, not its value; the variable is assigned
            // below before the popup can run the command, so PopScene receives the instance that
            // was pushed.
            var popUpCommand = new Action(() =>
                {
                    FSceneManager.Instance.PopScene(popup);
                    topSceneObj.IsEnabled = true;
                }
            );

            popup = new InfoPopup(200, 160, messageTitle, message, popUpCommand);
            topSceneObj.IsEnabled = false;
            FSceneManager.Instance.PushScene(popup, true);

        }
    }
}
