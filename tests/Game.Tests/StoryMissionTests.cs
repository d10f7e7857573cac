using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The first story chapters from a new game: Mission_M_1_1 (the sister in the house), M_1_2 (the
/// assistant in the town, then on the route), M_2_1 (the rival comes), M_2_2 (the battle tutorial
/// against the rival) and M_3_1 (the assistant leaves, the save tutorial), walked and clicked.
/// </summary>
public class StoryMissionTests
{
    const int M11 = 10011, M12 = 10012, M21 = 10021, M22 = 10022, M31 = 10031;

    /// <summary>Title scene, a new game's data, then Play at the start (WO_T1_H4_L2, 164/37).</summary>
    static PlayerControl NewGame()
    {
        TestWorld.Start();
        logs.Clear();
        Application.RegisterLogCallback((c, st, t) => { if (t != LogType.Log) logs.Add(t + ": " + c + " " + st); });
        Application.LoadLevel("Start");
        StandIn.Frames(20);
        TestWorld.Click("BtnNotice");
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Rival");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5));
        DoorPlateManager.currAreaStr = string.Empty;
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        ResetSighting();
        PlayerControl pc = PlayerControl.Instance;
        Assert.True(pc.bReady);
        return pc;
    }

    static void ResetSighting()
    {
        typeof(FightSearch).GetProperty("waiting").GetSetMethod(true).Invoke(null, new object[] { false });
    }

    static readonly System.Collections.Generic.List<string> logs = new System.Collections.Generic.List<string>();
    static string Logs() { return string.Join("\n", logs); }

    static Mission M(int id) { return MonoSingleton<MissionManager>.Instance.GetMission(id); }
    static NPCLoadData Load(string key) { return DataManager.I.currData.GetTaskNPCLoadData(key); }
    static bool Active(string name) { return StandIn.FindActive(name) != null; }

    static bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            StandIn.Frame();
        }
        return done();
    }

    static void Step(string btn, int frames = 15) { TestWorld.Click(btn, frames); }

    /// <summary>Waits for the dialog window with that dialog, then clicks through it until it closes.</summary>
    static void Talk(int dialogId)
    {
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        string key = "k" + dialogId + "_0";
        Assert.True(RunUntil(() => menu.opening && Active("BtnNext") && DialogShows(key)), "dialog " + dialogId);
        for (int i = 0; i < 10 && DialogShows("k" + dialogId + "_"); i++)
            TestWorld.Click("BtnNext", 5);
        Assert.False(DialogShows("k" + dialogId + "_"), "dialog " + dialogId + " still open");
    }

    static bool DialogShows(string key)
    {
        if (!MonoSingleton<UIDialogMenu>.Instance.opening) return false;
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (l.name == "LabDialog" && l.gameObject.activeInHierarchy && l.text.Contains(key)) return true;
        return false;
    }

    static NPCBase Npc(string key) { return RoleManager.Instance.GetNPCByNameKey(key); }

    /// <summary>Into the house (the door three steps left of the start), one step up: the sister's scene.</summary>
    static void PlayM11(PlayerControl pc)
    {
        Step("BtnLeft");
        Step("BtnLeft");
        Step("BtnLeft", 60);
        Assert.Equal(GameAreaType.WO_T1_H4_L1, TransferManager.Instance.currGameArea);
        Assert.Equal(Mission.PickUped, M(M11).state);
        Step("BtnUp");
        Step("BtnUp", 5);
        Assert.Equal(12, pc.tY);
        NPCBase sister = Npc("k10001");
        Assert.NotNull(sister);
        // she walks up to the player's row and to the tile left of the player, then they talk
        Assert.True(RunUntil(() => MonoSingleton<UIDialogMenu>.Instance.opening), "no dialog " + Logs() + " storying=" + Mission.storying + " sister=" + sister.tX + "," + sister.tY + " active=" + sister.gameObject.activeInHierarchy + " cb=" + (MapManager.Instance.taskEventDataCB != null) + " m11=" + M(M11).state);
        Assert.Equal(19, sister.tX);
        Assert.Equal(12, sister.tY);
        Talk(41011);
        Assert.True(RunUntil(() => !sister.bMove && sister.tX == 10 && sister.tY == 10), "sister back at " + sister.tX + "," + sister.tY);
        StandIn.Frames(5);
    }

    [Fact]
    public void Story_M_1_1_TheSisterComesToThePlayerInTheHouseAndGoesBack()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        Assert.Equal(Mission.Awarded, M(M11).state);
        Assert.Equal(Mission.PickUped, M(M12).state);
        Assert.Equal(RoleDir.down, Npc("k10001").roleDir);
        Assert.Equal(LoadState.LoadAndActive, Load("k10003").loadState);
        Assert.Equal(GameAreaType.WO_T1, Load("k10003").areaType);
        Assert.Equal((GameAreaType)15, Load("k10004").areaType);
        Assert.Equal(LoadState.LoadAndInactive, Load("k10004").loadState);
        Assert.True(MapManager.Instance.areaRestrict.bRestrict);
        Assert.Contains(GameAreaType.WO_T1, MapManager.Instance.areaRestrict.allowAreas);
        // control is back: the player walks on
        Step("BtnUp");
        Assert.Equal(13, pc.tY);
    }
}
