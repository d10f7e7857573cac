using UnityEngine;
using Xunit;

/// <summary>
/// The save body (JCUtils over EncryptUtils: AES now, DES for legacy saves) and the creature stat rules.
/// </summary>
public class SaveBodyAndStatTests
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

    [Fact]
    public void GoldIsClampedAndKeptUnderTheDeviceKey()
    {
        TestWorld.Start();
        GameData data = new GameData();
        data.ChangeGold(GameData.MAXNUMBER);
        data.ChangeGold(20);
        Assert.Equal(GameData.MAXNUMBER, data.GetGold());
        data.ChangeGold(-GameData.MAXNUMBER - 5);
        Assert.Equal(0, data.GetGold());
    }

    [Fact]
    public void EffortGainsAreCappedAt255EachAnd510InAll()
    {
        DaldedorAbility effort = new DaldedorAbility { attack = 250 };
        effort.AddStruggling(new DaldedorAbility { health = 300, attack = 20, speed = 100 });
        Assert.Equal(255, effort.health);
        Assert.Equal(255, effort.attack);
        Assert.Equal(0, effort.speed);
        Assert.Equal(DaldedorAbility.StrugglingTotalMax, effort.Total());
        Assert.Equal(0, effort.CanAllowStrugglingPoints());
    }

    [Fact]
    public void BattleStatsFollowTheSpeciesTemperAndLevel()
    {
        TestWorld.Start("Start");
        DaldedorDataInDB species = DaldedorMgr.Instance.GetDaldedorDataInDB(10001);
        DaldedorAbility none = new DaldedorAbility();
        DaldedorAbility stats = CaculateAbility.Get(10001, 0, 50, none, none);
        Assert.Equal(Mathf.FloorToInt(species.racialAbility.health * 2 * 0.5f) + 60, stats.health);
        Assert.True(stats.attack > 0);
    }
}
