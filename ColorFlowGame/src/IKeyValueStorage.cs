/// <summary>
/// A persistent key-value store that SecureStorage forwards to.
/// </summary>
public interface IKeyValueStorage
{
    void Initialize();

    void Save();

    bool HasKey(string key);

    void DeleteKey(string key);

    /// <summary>
    /// Values are read with a caller-supplied default for keys not yet written; ProductManager,
    /// through SecureStorage, passes defaults such as 0 hints and an empty purchase list.
    /// </summary>
    string GetString(string key, string defaultValue);

    void SetString(string key, string value);

    bool GetBool(string key, bool defaultValue);

    void SetBool(string key, bool value);

    int GetInt(string key, int defaultValue);

    void SetInt(string key, int value);

    float GetFloat(string key, float defaultValue);

    void SetFloat(string key, float value);
}
