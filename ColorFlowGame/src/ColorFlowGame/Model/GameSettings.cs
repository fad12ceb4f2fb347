/*
 * Keeps audio and accessibility settings in static state and stores them together as one JSON
 * string under the "GameSettings" PlayerPrefs key. LoadGameSettings assigns the stored values
 * through the properties, so loading can start or stop music as a side effect. SaveGameSettings
 * serializes the current values back under the same key.
 */
using System;

namespace ColorFlowGame.Model
{
    using System;
    using System.Collections.Generic;
    using SimpleJSON;
    using UnityEngine;

    public static class GameSettings
    {
        /// <summary>
        /// Starts false, so the first assignment of true, such as the first-run default in
        /// LoadGameSettings, starts the music.
        /// </summary>
        private static bool mMusicEnabled;

        public static bool MusicEnabled
        {
            get
            {
                return mMusicEnabled;
            }
            set
            {
                // Acts only on a real change, so assigning the current value neither restarts nor
                // stops the music.
                if (mMusicEnabled != value)
                {
                    mMusicEnabled = value;

                    if (mMusicEnabled)
                    {
                        MusicManager.PlayMusic();
                    }
                    else
                    {
                        MusicManager.StopMusic();
                    }
                }
            }
        }

        public static bool SoundsEnabled { get; set; }
        
        public static int SoundVolume
        {
            // Maps FSoundManager.volume to a 0..10 step: 0.73 gives 7.3, which rounds to 7.
            // Math.Round defaults to banker's rounding, so 0.25 gives 2.5, which rounds to 2.
            get { return (int)Math.Round(FSoundManager.volume * 10, 0); }
            set
            {
                var newValue = value;

                // Clamps the incoming value to 0..10: 14 becomes 10 and -3 becomes 0.
                if (newValue > 10)
                {
                    newValue = 10;
                }

                if (newValue < 0)
                {
                    newValue = 0;
                }
            }
        }

        public static bool ColorBlindModeOn { get; set; }

        public static void LoadGameSettings()
        {
            if (PlayerPrefs.HasKey("GameSettings"))
            {
                var settingsString = PlayerPrefs.GetString("GameSettings");

                Debug.Log("Loading GameSettings data:" + settingsString);

                var jsonData = JSON.Parse(settingsString);

                SoundsEnabled = jsonData["SoundsEnabled"].AsBool;
                SoundVolume = jsonData["SoundVolume"].AsInt;

                // A key that is missing here leaves the current value of that setting unchanged.
                if (jsonData["ColorBlindModeOn"] != null)
                {
                    ColorBlindModeOn = jsonData["ColorBlindModeOn"].AsBool;
                }

                if (jsonData["MusicEnabled"] != null)
                {
                    MusicEnabled = jsonData["MusicEnabled"].AsBool;
                }
            }
            else
            {
                // First-run defaults. ColorBlindModeOn keeps its default of false and SoundVolume
                // is not touched.
                MusicEnabled = true;
                SoundsEnabled = true;
            }
        }

        public static void SaveGameSettings()
        {
            var settings = new Dictionary<string, object>()
                {
                    {"MusicEnabled", MusicEnabled},
                    {"SoundsEnabled", SoundsEnabled},
                    {"SoundVolume", SoundVolume},
                    {"ColorBlindModeOn", ColorBlindModeOn},
                };

            // These keys match the ones LoadGameSettings reads back.
            PlayerPrefs.SetString("GameSettings", Json.Serialize(settings));
        }
    }
}
