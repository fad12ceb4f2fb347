using UnityEngine;

/// <summary>
/// This class is a "path" to storage implementations. It's a singleton class so we can choose the implementation we want to use
/// </summary>
public class SecureStorage
{
    /// <summary>
    /// One backend is shared by all static members. It stays null until Initialize runs, and every
    /// member checks for that before delegating.
    /// </summary>
    private static IKeyValueStorage sStorage;

    /// <summary>
    /// Initializes the storage. This must be done right after the start. 
    /// </summary>
    public static void Initialize()
    {
        // The platform is only logged. The block below runs on every platform, so
        // SecuredPlayerPrefsStorage is always the backend chosen.
        Debug.Log (Application.platform);
        {
            Debug.Log("SecureStorage is using SecuredPlayerPrefsStorage");
            SecureStorage.sStorage = new SecuredPlayerPrefsStorage();
        }

        // Each call builds and initializes a fresh backend, so calling Initialize again replaces
        // sStorage rather than reusing it.
        SecureStorage.sStorage.Initialize();
    }

    /// <summary>
    /// Save the current state.
    /// </summary>
    public static void Save()
    {
        // Only Save catches exceptions: a failing backend save is logged and swallowed. Exceptions
        // from the other members reach the caller.
        if (sStorage != null) {
            try
            {
                sStorage.Save();

            }
            catch(System.Exception e)
            {
                Debug.Log("SecureStorage -> Exception when saving :"+ e.Message);
            }
        }
        else
        {
			// Before Initialize, each member only logs a warning. Getters return defaultValue,
			// HasKey returns false, and writes are dropped.
			WatercolorsDebug.Log("SecureStorage", "Save", "Warning! Storage not initialized.");
        }
    }

    ///<summary> 
    ///Determines if has key in storage  
    ///</summary>  
    public static bool HasKey(string key)
    {
        if (sStorage != null)
        {
            return sStorage.HasKey(key);
        }
        else
        {
			WatercolorsDebug.Log("SecureStorage", "HasKey", "Warning! Storage not initialized.");
            return false;
        }
    }

    ///<summary> 
    ///Deletes a key  
    ///</summary>  
    public static void DeleteKey(string key)
    {
        if (sStorage != null)
        {
            sStorage.DeleteKey(key);
        }
        else
        {
			WatercolorsDebug.Log("SecureStorage", "DeleteKey", "Warning! Storage not initialized.");
        }
    }

    ///<summary> 
    ///Gets a string from storage 
    ///</summary> 
    public static string GetString(string key, string defaultValue)
    {
        if (sStorage != null)
        {
            return sStorage.GetString(key, defaultValue);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "GetString", "Warning! Storage not initialized.");
            return defaultValue;
        }
    }

    ///<summary> 
    ///Sets a string in storage  
    ///</summary>  
    public static void SetString(string key, string value)
    {
        if (sStorage != null)
        {
            sStorage.SetString(key, value);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "SetString", "Warning! Storage not initialized.");
        }
    }

    ///<summary> 
    ///Gets a boolean from storage 
    ///</summary> 
    public static bool GetBool(string key, bool defaultValue)
    {
        if (sStorage != null)
        {
            return sStorage.GetBool(key, defaultValue);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "GetBool", "Warning! Storage not initialized.");
            return defaultValue;
        }
    }

    ///<summary> 
    ///Sets a boolean in storage
    ///</summary> 
    public static void SetBool(string key, bool value)
    {
        if (sStorage != null)
        {
            sStorage.SetBool(key, value);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "SetBool", "Warning! Storage not initialized.");
        }
    }

    ///<summary> 
    ///Gets an int from storage  
    ///</summary>  
    public static int GetInt(string key, int defaultValue)
    {
        if (sStorage != null)
        {
            return sStorage.GetInt(key, defaultValue);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "GetInt", "Warning! Storage not initialized.");
            return defaultValue;
        }
    }

    ///<summary> 
    ///Sets an int to storage  
    ///</summary>  
    public static void SetInt(string key, int value)
    {
        if (sStorage != null)
        {
            sStorage.SetInt(key, value);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "SetInt", "Warning! Storage not initialized.");
        }
    }

    ///<summary> 
    ///Gets a float from storage  
    ///</summary> 
    public static float GetFloat(string key, float defaultValue)
    {
        if (sStorage != null)
        {
            return sStorage.GetFloat(key, defaultValue);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "GetFloat", "Warning! Storage not initialized.");
            return defaultValue;
        }
    }

    ///<summary> 
    ///Sets a float in storage  
    ///</summary>  
    public static void SetFloat(string key, float value)
    {
        if (sStorage != null)
        {
            sStorage.SetFloat(key, value);
        }
        else
        {
            WatercolorsDebug.Log("SecureStorage", "SetFloat", "Warning! Storage not initialized.");
        }
    }
}
