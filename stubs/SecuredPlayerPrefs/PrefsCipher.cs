// Stand-in support for the SecuredPlayerPrefs and EncryptedPlayerPrefs plugins: AES-encrypted values under hashed keys in UnityEngine.PlayerPrefs.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps text values in PlayerPrefs under a secret: the PlayerPrefs key is an HMAC-SHA256 of the
/// key, the value is AES-CBC with a fresh IV, both keyed by SHA-256 of the secret. A value that
/// does not decrypt (changed by hand, or written under another secret) reads as missing.
/// </summary>
internal sealed class PrefsCipher
{
	private readonly byte[] mKey;

	public PrefsCipher(string secret)
	{
		mKey = SHA256.HashData(Encoding.UTF8.GetBytes(secret ?? ""));
	}

	public bool HasKey(string key) { return PlayerPrefs.HasKey(prefsKey(key)); }

	public void DeleteKey(string key) { PlayerPrefs.DeleteKey(prefsKey(key)); }

	public void Set(string key, string value)
	{
		using (var aes = Aes.Create())
		{
			aes.Key = mKey;
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes(value ?? "");
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] stored = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
			PlayerPrefs.SetString(prefsKey(key), Convert.ToBase64String(stored));
		}
	}

	/// <summary>The stored text, or null when missing or unreadable.</summary>
	public string Get(string key)
	{
		string stored = PlayerPrefs.GetString(prefsKey(key), null);
		if (stored == null) return null;
		try
		{
			byte[] data = Convert.FromBase64String(stored);
			using (var aes = Aes.Create())
			{
				aes.Key = mKey;
				byte[] iv = new byte[16];
				Buffer.BlockCopy(data, 0, iv, 0, 16);
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv);
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return null;
		}
	}

	public string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

	public void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

	public int GetInt(string key, int defaultValue)
	{
		int v;
		return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}

	public void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

	public float GetFloat(string key, float defaultValue)
	{
		float v;
		return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}

	public void SetBool(string key, bool value) { Set(key, value ? "1" : "0"); }

	public bool GetBool(string key, bool defaultValue)
	{
		string v = Get(key);
		return v == null ? defaultValue : v == "1";
	}

	private string prefsKey(string key)
	{
		using (var hmac = new HMACSHA256(mKey))
		{
			return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(key)));
		}
	}
}
