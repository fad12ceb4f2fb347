using System;
using UnityEngine;
using Xunit;

public class StorageTests
{
    [Fact]
    public void SecureStorageValuesSurviveReloadFromDisk()
    {
        string key = "StorageTests." + Guid.NewGuid().ToString("N");
        SecureStorage.Initialize();
        SecureStorage.SetString(key, "progress");
        SecureStorage.SetInt(key + ".i", -7);
        SecureStorage.SetFloat(key + ".f", 1.25f);
        SecureStorage.SetBool(key + ".b", true);
        SecureStorage.Save();

        PlayerPrefs.Reload();
        SecureStorage.Initialize();

        Assert.Equal("progress", SecureStorage.GetString(key, ""));
        Assert.Equal(-7, SecureStorage.GetInt(key + ".i", 0));
        Assert.Equal(1.25f, SecureStorage.GetFloat(key + ".f", 0f));
        Assert.True(SecureStorage.GetBool(key + ".b", false));

        SecureStorage.DeleteKey(key);
        Assert.Equal("gone", SecureStorage.GetString(key, "gone"));
    }

    [Fact]
    public void LeanJsonSplitsOnlyOnTopLevelCommas()
    {
        var json = new LeanJSON("{\"a\":1,\"b\":{\"c\":2,\"d\":3},'e':'x:y,z'}");

        Assert.Equal(3, json.Count);
        Assert.Equal(1, json.Int("a"));
        Assert.Equal(3, json.Object("b").Int("d"));
        Assert.Equal("x:y,z", json.String("e"));
    }
}
