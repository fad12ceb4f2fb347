using UnityEngine;

/// <summary>
/// This implementation uses EncryptedPlayerPrefs.
/// </summary>
public class EncryptedPlayerPrefsStorage : IKeyValueStorage
{
    /// <summary>
    /// The secure preferences key. (Used for checksums)
    /// </summary>
    public const string cSecurePrefsKey = "SECURE_PREFS_KEY_PLACEHOLDER";

    /// <summary>
    /// Informs if there was an initialization before.
    /// </summary>
    private bool mInitialized = false;

    /// <summary>
    /// Initializes the PlayerPrefs internal (encrypted) storage.
    /// </summary>
    public void Initialize()
    {
        // The guard keeps the key table as first assigned on later calls. Every other member
        // checks the flag that is set here.
        if (!mInitialized)
        {
            // Initialize the keys. This is necessary due to the platform restrictions
            EncryptedPlayerPrefs.keys = new[]
                {
                    "KEY_PLACEHOLDER_01",
                    "KEY_PLACEHOLDER_02",
                    "KEY_PLACEHOLDER_03",
                    "KEY_PLACEHOLDER_04",
                    "KEY_PLACEHOLDER_05",
                    "KEY_PLACEHOLDER_06",
                    "KEY_PLACEHOLDER_07",
                    "KEY_PLACEHOLDER_08",
                    "KEY_PLACEHOLDER_09",
                    "KEY_PLACEHOLDER_10",
                    "KEY_PLACEHOLDER_11",
                    "KEY_PLACEHOLDER_12",
                    "KEY_PLACEHOLDER_13",
                    "KEY_PLACEHOLDER_14",
                    "KEY_PLACEHOLDER_15",
                    "KEY_PLACEHOLDER_16",
                    "KEY_PLACEHOLDER_17",
                    "KEY_PLACEHOLDER_18",
                    "KEY_PLACEHOLDER_19",
                    "KEY_PLACEHOLDER_20",
                    "KEY_PLACEHOLDER_21",
                    "KEY_PLACEHOLDER_22"
                };

            mInitialized = true;
        }
    }

    ///<summary> 
    ///Save current storage state. This avoids losing progress when game suddenly crash or something.    
    ///</summary>  
    public void Save()
    {
        // Until Initialize has run, every member does nothing. Writes are dropped rather than
        // queued, and Save does not flush.
        if (mInitialized)
        {
            EncryptedPlayerPrefs.Save();
        }
    }

    ///<summary> 
    ///Determines if has key in storage  
    ///</summary>  
    public bool HasKey(string key)
    {
        if (mInitialized)
        {
            return EncryptedPlayerPrefs.HasKey(key);
        }

        // An uninitialized store reports every key as absent.
        return false;
    }

    ///<summary> 
    ///Deletes a key  
    ///</summary>  
    public void DeleteKey(string key)
    {
        if (mInitialized)
        {
            EncryptedPlayerPrefs.DeleteKey(key);
        }
    }

    ///<summary> 
    ///Gets a string from storage  
    ///</summary> 
    public string GetString(string key, string defaultValue)
    {
        if (mInitialized)
        {
            return EncryptedPlayerPrefs.GetString(key, defaultValue);
        }

        // An uninitialized store answers every getter with the caller's default rather than an
        // error. So callers cannot tell it apart from an absent key.
        return defaultValue;
    }

    ///<summary> 
    ///Sets a string in storage  
    ///</summary>  
    public void SetString(string key, string value)
    {
        if (mInitialized)
        {
            EncryptedPlayerPrefs.SetString(key, value);
        }
    }

    ///<summary> 
    ///Gets a boolean from storage 
    ///</summary> 
    public bool GetBool(string key, bool defaultValue)
    {
        if (mInitialized)
        {
            return EncryptedPlayerPrefs.GetBool(key, defaultValue);
        }

        return defaultValue;
    }

    ///<summary> 
    ///Sets a boolean in storage
    ///</summary> 
    public void SetBool(string key, bool value)
    {
        if (mInitialized)
        {
            EncryptedPlayerPrefs.SetBool(key, value);
        }
    }

    ///<summary> 
    ///Gets an int from storage  
    ///</summary>  
    public int GetInt(string key, int defaultValue)
    {
        if (mInitialized)
        {
            return EncryptedPlayerPrefs.GetInt(key, defaultValue);
        }

        return defaultValue;
    }

    ///<summary> 
    ///Sets an int to storage  
    ///</summary>  
    public void SetInt(string key, int value)
    {
        if (mInitialized)
        {
            EncryptedPlayerPrefs.SetInt(key, value);
        }
    }

    ///<summary> 
    ///Gets a float from storage  
    ///</summary> 
    public float GetFloat(string key, float defaultValue)
    {
        if (mInitialized)
        {
            return EncryptedPlayerPrefs.GetFloat(key, defaultValue);
        }

        return defaultValue;
    }

    ///<summary> 
    ///Sets a float in storage  
    ///</summary>  
    public void SetFloat(string key, float value)
    {
        if (mInitialized)
        {
            EncryptedPlayerPrefs.SetFloat(key, value);
        }
    }
}
