/*
 * Checks that LeanJSON splits an object only on top-level commas, skipping those inside nested
 * objects and quoted strings, single-quoted included.
 */
using Xunit;

public class StorageTests
{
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
