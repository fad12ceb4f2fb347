using UnityEngine;

/// <summary>
/// This implementation uses SecuredPlayerPrefs.
/// PlayerPrefs is a dictionary saved in the Registry. This storing scheme
/// can be shared among applications running on Linux/Mac/Windows so your
/// data can be easily seen or modified with any registry editing tool. 
/// This storage will secure the value and key you set on the PlayerPrefs.
/// </summary>
public class SecuredPlayerPrefsStorage : IKeyValueStorage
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
        // The guard limits SetSecretKey to one call per instance. SecureStorage creates a new
        // instance on each Initialize, so the guard only matters when an instance is reused.
        if (!mInitialized)
        {
            // The secret key is set before the flag is raised. So no read or write below reaches
            // SecuredPlayerPrefs without it.
            SecuredPlayerPrefs.SetSecretKey(cSecurePrefsKey);
            mInitialized = true;
        }
    }

    ///<summary> 
    ///Save current storage state. This avoids losing progress when game suddenly crash or something.    
    ///</summary>  
    public void Save()
    {
        // Until Initialize runs, this storage does nothing: writes are dropped, HasKey is false,
        // and getters return the caller's default.
        if (mInitialized)
        {
            SecuredPlayerPrefs.Save();
        }
    }

    ///<summary> 
    ///Determines if has key in storage  
    ///</summary>  
    public bool HasKey(string key)
    {
        if (mInitialized)
        {
            return SecuredPlayerPrefs.HasKey(key);
        }

        return false;
    }

    ///<summary> 
    ///Deletes a key  
    ///</summary>  
    public void DeleteKey(string key)
    {
        if (mInitialized)
        {
            SecuredPlayerPrefs.DeleteKey(key);
        }
    }

    ///<summary> 
    ///Gets a string from storage  
    ///</summary> 
    public string GetString(string key, string defaultValue)
    {
        if (mInitialized)
        {
            return SecuredPlayerPrefs.GetString(key, defaultValue);
        }

        return defaultValue;
    }

    ///<summary> 
    ///Sets a string in storage  
    ///</summary>  
    public void SetString(string key, string value)
    {
        if (mInitialized)
        {
            SecuredPlayerPrefs.SetString(key, value);
        }
    }

    ///<summary> 
    ///Gets a boolean from storage 
    ///</summary> 
    public bool GetBool(string key, bool defaultValue)
    {
        if (mInitialized)
        {
            return SecuredPlayerPrefs.GetBool(key, defaultValue);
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
            SecuredPlayerPrefs.SetBool(key, value);
        }
    }

    ///<summary> 
    ///Gets an int from storage  
    ///</summary>  
    public int GetInt(string key, int defaultValue)
    {
        if (mInitialized)
        {
            return SecuredPlayerPrefs.GetInt(key, defaultValue);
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
            SecuredPlayerPrefs.SetInt(key, value);
        }
    }

    ///<summary> 
    ///Gets a float from storage  
    ///</summary> 
    public float GetFloat(string key, float defaultValue)
    {
        if (mInitialized)
        {
            return SecuredPlayerPrefs.GetFloat(key, defaultValue);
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
            SecuredPlayerPrefs.SetFloat(key, value);
        }
    }
}
