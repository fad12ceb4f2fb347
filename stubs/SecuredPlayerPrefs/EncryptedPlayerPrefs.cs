// Stand-in for the EncryptedPlayerPrefs plugin: PlayerPrefs with hashed keys and encrypted values, secret taken from its keys list.
/// <summary>PlayerPrefs-like store; set keys before the first read or write.</summary>
public static class EncryptedPlayerPrefs
{
	private static string[] sKeys = new string[0];
	private static PrefsCipher sCipher = new PrefsCipher("");

	/// <summary>The secret words; together they key the cipher.</summary>
	public static string[] keys
	{
		get { return sKeys; }
		set
		{
			sKeys = value ?? new string[0];
			sCipher = new PrefsCipher(string.Join("\n", sKeys));
		}
	}

	public static void Save() { UnityEngine.PlayerPrefs.Save(); }

	public static bool HasKey(string key) { return sCipher.HasKey(key); }

	public static void DeleteKey(string key) { sCipher.DeleteKey(key); }

	public static string GetString(string key, string defaultValue) { return sCipher.GetString(key, defaultValue); }

	public static void SetString(string key, string value) { sCipher.Set(key, value); }

	public static bool GetBool(string key, bool defaultValue) { return sCipher.GetBool(key, defaultValue); }

	public static void SetBool(string key, bool value) { sCipher.SetBool(key, value); }

	public static int GetInt(string key, int defaultValue) { return sCipher.GetInt(key, defaultValue); }

	public static void SetInt(string key, int value) { sCipher.SetInt(key, value); }

	public static float GetFloat(string key, float defaultValue) { return sCipher.GetFloat(key, defaultValue); }

	public static void SetFloat(string key, float value) { sCipher.SetFloat(key, value); }
}
