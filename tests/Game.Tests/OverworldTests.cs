using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The overworld: the Play scene from a new game's data, walking on the tile map and its events.
/// </summary>
public class OverworldTests
{
    /// <summary>Title scene up, data tables extended by the test, a new game's data, then Play.</summary>
    static PlayerControl StartPlay(System.Action<FixedDataMar> addData = null, int frames = 40)
    {
        var log = new System.IO.StringWriter();
        var old = System.Console.Out;
        System.Console.SetOut(log);
        try { return StartPlayIn(addData, frames); }
        catch (System.Exception e) { throw new System.Exception(log.ToString(), e); }
        finally { System.Console.SetOut(old); }
    }

    static PlayerControl StartPlayIn(System.Action<FixedDataMar> addData, int frames)
    {
        TestWorld.Start();
        Application.RegisterLogCallback((c, st, t) => { if (t != LogType.Log && !string.IsNullOrEmpty(st)) System.Console.WriteLine(st); });
        Application.LoadLevel("Start");
        if (addData != null)
            addData(ProjFileManager.Instance.fixedDataMar);
        StandIn.Frames(20);
        TestWorld.Click("BtnNotice");
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Rival");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5));
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(frames);
        PlayerControl pc = PlayerControl.Instance;
        Assert.NotNull(pc);
        Assert.True(pc.bReady);
        return pc;
    }

    static void Step(string btn, int frames = 15)
    {
        TestWorld.Click(btn, frames);
    }

    [Fact]
    public void Overworld_PlaySceneComesUpWithPanelsAndPlayerFromSave()
    {
        PlayerControl pc = StartPlay();
        Assert.Equal("Play", Application.loadedLevelName);
        Assert.Equal(164, pc.tX);
        Assert.Equal(37, pc.tY);
        Assert.Equal(MapAreaType.TM_Wood, TransferManager.Instance.currMapArea);
        Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
        Assert.NotNull(MapManager.Instance.currMap.eventMap);
        Assert.NotNull(MapManager.Instance.areaRestrict);
        Assert.NotNull(StandIn.FindActive("Panel_Main"));
        Assert.NotNull(StandIn.FindActive("BtnShow"));
        Assert.NotNull(StandIn.FindActive("BtnUp"));
        Assert.NotNull(StandIn.FindActive("BtnA"));
    }

    [Fact]
    public void Overworld_PlayerWalksTileByTileAndStopsAtWall()
    {
        PlayerControl pc = StartPlay();
        Step("BtnDown");
        Assert.Equal(36, pc.tY);
        Assert.Equal(RoleDir.down, pc.roleDir);
        Vector3 p = MapManager.Instance.GetMapNodeWorldPos(164, 36, 9);
        Assert.Equal(p.x, pc.transform.position.x, 3);
        Assert.Equal(p.y, pc.transform.position.y, 3);
        // (164, 35) is a wall (layer 11 code 3)
        Step("BtnDown");
        Assert.Equal(36, pc.tY);
        Step("BtnUp");
        Step("BtnUp");
        Assert.Equal(38, pc.tY);
        Step("BtnLeft");
        Assert.Equal(163, pc.tX);
    }
}
