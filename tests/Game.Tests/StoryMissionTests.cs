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

    /// <summary>Waits for the dialog window with that dialog (two lines), then reads each line to its end and clicks on.</summary>
    static void Talk(int dialogId)
    {
        Assert.True(RunUntil(() => Active("BtnNext") && DialogShows("k" + dialogId + "_0")), "dialog " + dialogId + " " + Logs() + LabText());
        string key = "k" + dialogId + "_";
        int clicks = 0;
        for (; clicks < 8 && OnDialog(key); clicks++)
            TestWorld.Click("BtnNext", 40);
        Assert.False(OnDialog(key), "dialog " + dialogId + " still open");
        Assert.True(clicks >= 2, "one click for each line");
    }

    /// <summary>The texts of the dialog window's active line labels.</summary>
    static string LabText()
    {
        string t = "";
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (l.name == "LabDialog" && l.gameObject.activeInHierarchy) t += "|" + l.text;
        return t;
    }

    static bool OnDialog(string key)
    {
        return MonoSingleton<UIDialogMenu>.Instance.opening && LabText().Contains(key);
    }

    /// <summary>The open dialog window shows that line, typed to its end.</summary>
    static bool DialogShows(string key)
    {
        if (!MonoSingleton<UIDialogMenu>.Instance.opening) return false;
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (l.name == "LabDialog" && l.gameObject.activeInHierarchy && (l.text.EndsWith(key) || l.text.Contains(key + "[-]"))) return true;
        return false;
    }

    static NPCBase Npc(string key) { return RoleManager.Instance.GetNPCByNameKey(key); }

    /// <summary>Into the house (the door three steps left of the start), two steps up: the sister's scene.</summary>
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
        Assert.True(RunUntil(() => MonoSingleton<UIDialogMenu>.Instance.opening), "no dialog, sister at " + sister.tX + "," + sister.tY + " " + Logs());
        Assert.Equal(19, sister.tX);
        Assert.Equal(12, sister.tY);
        Talk(41011);
        Assert.True(RunUntil(() => !sister.bMove && sister.tX == 10 && sister.tY == 10), "sister at " + sister.tX + "," + sister.tY);
        StandIn.Frames(5);
    }

    [Fact]
    public void Story_M_1_1_TheSisterComesToThePlayerInTheHouseAndGoesBack()
    {
        PlayerControl pc = NewGame();
        // A new game starts with the first story mission taken: the quest log lists it.
        Step("BtnShow");
        Step("BtnMission");
        UIMissionItem row = Array.Find(UnityEngine.Object.FindObjectsOfType<UIMissionItem>(), r => r.missionId == M11);
        Assert.NotNull(row);
        Assert.Contains(Localization.Get("k8211"), row.transform.Find("LabTitle").GetComponent<UILabel>().text);
        Step("BtnBack");
        Step("BtnShow");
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

    static int StepOf(int id) { return M(id).GetData().step; }

    /// <summary>Up through the house's back door into the town (WO_T1): the assistant is seen walking off.</summary>
    static void PlayM12Town(PlayerControl pc)
    {
        Step("BtnUp");
        Step("BtnUp");
        Assert.Equal(14, pc.tY);
        Step("BtnUp", 5);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.WO_T1 && !pc.bTransfer), "town");
        Assert.Equal(25, pc.tX);
        Assert.Equal(30, pc.tY);
        NPCBase assistant = null;
        Assert.True(RunUntil(() => (assistant = Npc("k10003")) != null));
        Assert.True(RunUntil(() => !assistant.gameObject.activeSelf), "assistant still at " + assistant.tX + "," + assistant.tY + Logs());
        Assert.Equal(26, assistant.tY);
        Assert.True(RunUntil(() => StepOf(M12) == 1 && Mission.storying == null));
        StandIn.Frames(5);
    }

    [Fact]
    public void Story_M_1_2_InTheTownTheAssistantWalksOffToTheRoute()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        Assert.Equal(Mission.PickUped, M(M12).state);
        Assert.Equal(GameAreaType.WO_F1_A1, Load("k10003").areaType);
        // control is back; going out and in again plays nothing
        Step("BtnDown", 5);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.WO_T1_H4_L1 && !pc.bTransfer));
        Step("BtnUp", 5);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.WO_T1 && !pc.bTransfer));
        StandIn.Frames(30);
        Assert.Null(Mission.storying);
        Assert.False(Npc("k10003").gameObject.activeSelf);
        Step("BtnUp");
        Assert.Equal(31, pc.tY);
    }

    /// <summary>From the town up to the route (WO_F1_A1): the player is walked to the assistant, who talks.</summary>
    static void PlayM12Route(PlayerControl pc)
    {
        for (int i = 0; i < 5; i++)
            Step("BtnUp");
        Assert.Equal(35, pc.tY);
        Step("BtnUp", 5);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.WO_F1_A1 && !pc.bTransfer), "route");
        Assert.True(RunUntil(() => MonoSingleton<UIDialogMenu>.Instance.opening), "no dialog on the route " + Logs());
        Assert.Equal(48, pc.tX);
        Assert.Equal(41, pc.tY);
        Assert.Equal(RoleDir.up, pc.roleDir);
        Talk(41012);
    }

    [Fact]
    public void Story_M_1_2_OnTheRouteThePlayerIsLedToTheAssistant()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        PlayM12Route(pc);
        Assert.Equal(Mission.Awarded, M(M12).state);
        NPCLoadData k3 = Load("k10003");
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, k3.battleState);
        Assert.Equal(M21, k3.missionId);
        // the assistant's own talk sends the next story mission at once
        Assert.Equal(Mission.PickUped, M(M21).state);
        Assert.True(RunUntil(() => OnDialog("k41021_")), "M_2_1 dialog " + Logs());
    }

    /// <summary>The assistant talks, the rival comes from the left and stops beside the assistant, they talk.</summary>
    static void PlayM21(PlayerControl pc)
    {
        Talk(41021);
        NPCBase rival = Npc("k10004");
        Assert.True(rival.gameObject.activeSelf);
        Assert.True(RunUntil(() => OnDialog("k41022_")), "rival dialog at " + rival.tX + "," + rival.tY + Logs());
        Assert.Equal(47, rival.tX);
        Assert.Equal(42, rival.tY);
        Assert.Equal(RoleDir.right, rival.roleDir);
        Talk(41022);
    }

    [Fact]
    public void Story_M_2_1_TheRivalComesAndStaysBesideTheAssistant()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        PlayM12Route(pc);
        PlayM21(pc);
        Assert.Equal(Mission.Awarded, M(M21).state);
        NPCLoadData k4 = Load("k10004");
        Assert.Equal(LoadState.LoadAndActive, k4.loadState);
        Assert.Equal(NPCBattleState.DoNotBattle, k4.battleState);
        Assert.True(k4.usePositionSettings);
        Assert.Equal(47, k4.x);
        Assert.Equal(42, k4.y);
        Assert.Equal(M22, Load("k10003").missionId);
        Assert.Equal(Mission.PickUped, M(M22).state);
        Assert.True(RunUntil(() => OnDialog("k41023_")), "M_2_2 dialog " + Logs());
    }

    /// <summary>The battle tutorial, fought with its skill button until the result and the new-skill panels.</summary>
    static void FightTutorial()
    {
        Assert.True(RunUntil(() => Active("Skill0") && Panel_Fighting.Instance.skillClick != null), "tutorial menu " + Logs());
        Assert.NotNull(UISingleton<UIBattleTutorial>.Instance);
        TestWorld.Click("Skill0", 2);
        for (int i = 0; i < 5 && !Active("BtnResultOk"); i++)
        {
            RunUntil(() => Active("BtnResultOk") || (Active("Skill0") && Active("BattleSelect")), 1000);
            if (Active("Skill0") && !Active("BtnResultOk")) TestWorld.Click("Skill0", 2);
        }
        Assert.True(RunUntil(() => Active("BtnResultOk")), "result " + Logs());
        TestWorld.Click("BtnResultOk", 2);
        Assert.True(RunUntil(() =>
        {
            if (Active("BtnGetSkillOk")) TestWorld.Click("BtnGetSkillOk", 1);
            return !MonoSingleton<BattleMgr>.Instance.battling && MonoSingleton<UIDialogMenu>.Instance.opening;
        }), "back from the battle " + Logs());
    }

    /// <summary>The assistant talks, the player steps beside the rival, the tutorial battle, the rival leaves.</summary>
    static void PlayM22(PlayerControl pc)
    {
        Talk(41023);
        Assert.True(RunUntil(() => MonoSingleton<BattleMgr>.Instance.battling || Active("Skill0")), "no battle " + Logs());
        Assert.Equal(1, StepOf(M22));
        Assert.Equal(47, pc.tX);
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, Load("k10004").battleState);
        Assert.Equal(M22, Load("k10004").missionId);
        FightTutorial();
        Assert.Equal(NPCBattleState.DoNotBattle, Load("k10004").battleState);
        Talk(41024);
        NPCBase rival = Npc("k10004");
        Assert.True(RunUntil(() => !rival.gameObject.activeSelf), "rival at " + rival.tX + "," + rival.tY);
        Assert.Equal(39, rival.tX);
        Assert.Equal(41, rival.tY);
        Assert.Equal(48, pc.tX);
        Assert.Equal(RoleDir.up, pc.roleDir);
    }

    [Fact]
    public void Story_M_2_2_TheBattleTutorialAgainstTheRival()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        PlayM12Route(pc);
        PlayM21(pc);
        PlayM22(pc);
        Assert.Equal(Mission.Awarded, M(M22).state);
        NPCLoadData k4 = Load("k10004");
        Assert.Equal(LoadState.DoNotLoad, k4.loadState);
        Assert.False(k4.usePositionSettings);
        Assert.Equal(M31, Load("k10003").missionId);
        Assert.Equal(Mission.PickUped, M(M31).state);
        Assert.True(RunUntil(() => OnDialog("k41031_")), "M_3_1 dialog " + Logs());
    }

    [Fact]
    public void Story_M_3_1_TheAssistantLeavesAndTheSaveTutorialIsShown()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        PlayM12Route(pc);
        PlayM21(pc);
        PlayM22(pc);
        Talk(41031);
        NPCBase assistant = Npc("k10003");
        Assert.True(RunUntil(() => !assistant.gameObject.activeSelf), "assistant at " + assistant.tX + "," + assistant.tY);
        Assert.Equal(58, assistant.tX);
        Assert.Equal(42, assistant.tY);
        Assert.Equal(Mission.Awarded, M(M31).state);
        Assert.Equal((GameAreaType)27, Load("k10003").areaType);
        Assert.Equal((GameAreaType)27, Load("k10005").areaType);
        Assert.Equal(LoadState.LoadAndActive, Load("k10005").loadState);
        Assert.Contains(GameAreaType.WO_T2_H4_L1, MapManager.Instance.areaRestrict.allowAreas);
        // the report to k10005 in area 27 is taken at once: the next chapter starts there
        Assert.Equal(Mission.PickUped, M(10032).state);
        Assert.Equal(TaskSignType.FinishM, Load("k10005").taskSignType);

        // The save tutorial: its finger leads to the menu, the save button and the save screen.
        Assert.True(RunUntil(() => Active("ClickPanel")), "save tutorial " + Logs());
        TestWorld.Click("ClickPanel", 30);
        TestWorld.Click("ClickPanel", 30);
        Assert.NotNull(Panel_SaveOrLoad.Instance);
        TestWorld.Click("ClickPanel", 5);
        Assert.True(RunUntil(() => !Active("ClickPanel")));

        // The story state is kept in the save and read back when Play is entered again.
        Assert.True(RunUntil(() => Active("BtnSaveData")), "save screen");
        Assert.True(DataManager.I.SaveData("story"));
        Assert.Contains(DataManager.I.currData.missions, m => m.hashId == M31 && m.state == Mission.Awarded);
        Assert.True(DataManager.I.LoadData(0));
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        pc = PlayerControl.Instance;
        Assert.Equal(GameAreaType.WO_F1_A1, TransferManager.Instance.currGameArea);
        Assert.Equal(48, pc.tX);
        foreach (int id in new[] { M11, M12, M21, M22, M31 })
            Assert.Equal(Mission.Awarded, M(id).state);
        Assert.False(Npc("k10003").gameObject.activeSelf);
        Assert.False(Npc("k10004").gameObject.activeSelf);
    }

    [Fact]
    public void Story_M_1_2_TheStepIsKeptInTheSaveAndTheRouteSceneFollowsAfterLoading()
    {
        PlayerControl pc = NewGame();
        PlayM11(pc);
        PlayM12Town(pc);
        Assert.True(DataManager.I.SaveData("town"));
        Assert.True(DataManager.I.LoadData(0));
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        ResetSighting();
        pc = PlayerControl.Instance;
        Assert.Equal(GameAreaType.WO_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(25, pc.tX);
        Assert.Equal(30, pc.tY);
        Assert.Equal(Mission.Awarded, M(M11).state);
        Assert.Equal(Mission.PickUped, M(M12).state);
        Assert.Equal(1, StepOf(M12));
        Assert.False(Npc("k10003").gameObject.activeSelf);
        Assert.Null(Mission.storying);
        PlayM12Route(pc);
        Assert.Equal(Mission.Awarded, M(M12).state);
        Assert.True(RunUntil(() => OnDialog("k41021_")), "M_2_1 dialog " + Logs());
    }
}
