using Xunit;

/// <summary>
/// The save body (JCUtils over EncryptUtils: AES now, DES for legacy saves).
/// </summary>
public class SaveBodyTests
{
    [Fact]
    public void SaveBodyRoundTripsEncrypted()
    {
        TestWorld.Start();
        GameData data = new GameData();
        data.Init();
        data.playerName = "Ann";
        data.ChangeGold(1234);
        string body = JCUtils.Serialize(data);
        Assert.DoesNotContain("Ann", body);
        GameData back = JCUtils.Deserialize<GameData>(body);
        Assert.Equal("Ann", back.playerName);
        Assert.Equal(1234, back.GetGold());
        Assert.Null(JCUtils.Deserialize<GameData>(""));
    }
}
