// Stand-in for the SecuredPlayerPrefs plugin: PlayerPrefs with hashed keys and encrypted values under a secret key.
/// <summary>PlayerPrefs-like store; call SetSecretKey before the first read or write.</summary>
public static class SecuredPlayerPrefs
{
	private static PrefsCipher sCipher = new PrefsCipher("");

	public static void SetSecretKey(string secretKey) { sCipher = new PrefsCipher(secretKey); }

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
