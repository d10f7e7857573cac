using System;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// The later story chapters (Mission_M_13_2 .. M_17_2, M_32 .. M_37_1): a save at the state the chapter before
/// leaves, Play loaded from it, then the mission's own steps driven by the buttons (talk, walk through the doors, battle).
/// </summary>
public class LaterStoryTests
{
    // mission ids of the shipped set-up (Boot/MissionManager)
    const int M3_1 = 10031, M3_2 = 10032;
    const int M13_2 = 6132, M14_1 = 6141, M14_2 = 6142, M15_1 = 6151, M15_2 = 6152, M15_3 = 6153,
        M16_1 = 6161, M16_2 = 6162, M17_1 = 6171, M17_2 = 6172;
    const int M32_1 = 6321, M32_2 = 6322, M33_1 = 6331, M33_2 = 6332, M33_3 = 6333, M34_1 = 6341, M34_2 = 6342,
        M35_1 = 6351, M35_2 = 6352, M36_1 = 6361, M36_2 = 6362, M37_1 = 6371;

    /// <summary>Title scene and a new game's data with one strong creature; Play is not loaded yet.</summary>
    static GameData NewGame()
    {
        TestWorld.NewGame("Ann", 10004, 30);
        GameData gd = DataManager.I.currData;
        UnityEngine.Random.seed = 7;
        return gd;
    }

    /// <summary>A save at the mission's state: the mission taken (its chain before it done) and the task NPC that starts it.</summary>
    static void Taken(GameData gd, int missionId, params int[] done)
    {
        foreach (int id in done)
            gd.missions.Add(new MissionData { hashId = id, state = Mission.Awarded, step = 1 });
        gd.missions.Add(new MissionData { hashId = missionId, state = Mission.PickUped });
    }

    static NPCLoadData TaskNpc(GameData gd, string key, GameAreaType area, int missionId, TaskSignType sign = TaskSignType.None)
    {
        NPCLoadData ld = gd.GetTaskNPCLoadData(key);
        Assert.NotNull(ld);
        ld.areaType = area;
        ld.loadState = LoadState.LoadAndActive;
        ld.battleState = missionId > 0 ? NPCBattleState.BattleAndSendMissionParam : NPCBattleState.DoNotBattle;
        ld.missionId = missionId;
        ld.taskSignType = sign;
        return ld;
    }

    /// <summary>Loads Play at that place, as a loaded save does (the missions read from the game data on entry).</summary>
    static PlayerControl EnterPlay(MapAreaType map, GameAreaType area, int x, int y, RoleDir dir)
    {
        GameData gd = DataManager.I.currData;
        gd.mapType = map;
        gd.areaType = area;
        gd.x = x;
        gd.y = y;
        gd.direction = dir;
        // the NPC walk points a save keeps are those of the area it was made in
        gd.npcAreaPoints.Clear();
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(300);
        PlayerControl pc = PlayerControl.Instance;
        Assert.NotNull(pc);
        Assert.Equal(area, TransferManager.Instance.currGameArea);
        Assert.Equal(x, pc.tX);
        Assert.Equal(y, pc.tY);
        return pc;
    }

    /// <summary>Saved (missions into the game data, written and read back), then Play entered elsewhere.</summary>
    static PlayerControl SaveAndEnter(MapAreaType map, GameAreaType area, int x, int y, RoleDir dir)
    {
        MissionManager.Instance.SaveData();
        Assert.True(DataManager.I.SaveData("story"));
        Assert.True(DataManager.I.LoadData(0));
        return EnterPlay(map, area, x, y, dir);
    }

    static Mission M(int id) { return MissionManager.Instance.GetMission(id); }

    /// <summary>The A button at the NPC ahead: the mission's own pick-up line shows; then the dialogue read to its end.</summary>
    static void Talk(int missionId)
    {
        TestWorld.Click("BtnA", 40);
        Assert.True(MonoSingleton<UIDialogMenu>.Instance.opening, "no talk for " + missionId);
        Assert.Contains("k" + (40000 + missionId) + "_0", StandIn.FindActive("LabDialog").GetComponent<UILabel>().text);
        ReadDialog();
    }

    static void ReadDialog()
    {
        for (int i = 0; i < 20 && MonoSingleton<UIDialogMenu>.Instance.opening; i++)
        {
            if (Active("BtnNext"))
                TestWorld.Click("BtnNext", 20);
            else
                StandIn.Frames(20);
        }
        Assert.False(MonoSingleton<UIDialogMenu>.Instance.opening);
        StandIn.Frames(10);
    }

    static NPCBase Npc(string key) { return RoleManager.Instance.GetNPCByNameKey(key); }

    static void AssertSaved(int id, int state)
    {
        MissionManager.Instance.SaveData();
        Assert.Contains(DataManager.I.currData.missions, m => m.hashId == id && m.state == state);
    }

    [Fact]
    public void LaterStory_Chapters13And14_TheReportInArea27ThenCollineSendsThePlayerToAnnaInArea45()
    {
        // as chapter 3 leaves it: k10005 waits in area 27 with the report (10032) to hand in
        GameData gd = NewGame();
        Taken(gd, M3_2, M3_1);
        TaskNpc(gd, "k10005", (GameAreaType)27, 0, TaskSignType.FinishM);
        PlayerControl pc = EnterPlay(MapAreaType.TM_Wood, (GameAreaType)27, 70, 19, RoleDir.up);
        Assert.Equal(TaskSignType.FinishM, Npc("k10005").loadData.taskSignType);
        TestWorld.Click("BtnA", 40);
        Assert.Contains("k41032_0", StandIn.FindActive("LabDialog").GetComponent<UILabel>().text);
        ReadDialog();
        Assert.Equal(Mission.Awarded, M(M3_2).state);
        Assert.Equal(Mission.PickUped, M(M13_2).state);
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10011");
        Assert.Equal(GameAreaType.WO_T1, ld.areaType);
        Assert.Equal(LoadState.LoadAndActive, ld.loadState);
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, ld.battleState);
        Assert.Equal(M13_2, ld.missionId);
        Assert.Equal(TaskSignType.AcceptM, ld.taskSignType);

        // Colline in the town, talked to from above
        pc = SaveAndEnter(MapAreaType.TM_Wood, GameAreaType.WO_T1, 25, 21, RoleDir.down);
        gd = DataManager.I.currData;
        NPCBase colline = Npc("k10011");
        Assert.True(colline.gameObject.activeInHierarchy);

        // 13_2: the talk plays the mission's dialogue; closing it finishes it and hands out 14_1 through Colline again
        TestWorld.Click("BtnA", 40);
        Assert.True(MonoSingleton<UIDialogMenu>.Instance.opening);
        Assert.True(pc.bAutomation);
        // the page is headed with the speaker's name
        Assert.Equal("k10011:", StandIn.FindActive("LabName").GetComponent<UILabel>().text);
        ReadDialog();
        Assert.Equal(Mission.Awarded, M(M13_2).state);
        Assert.Equal(Mission.PickUped, M(M14_1).state);
        ld = gd.GetTaskNPCLoadData("k10011");
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, ld.battleState);
        Assert.Equal(M14_1, ld.missionId);
        Assert.Equal(TaskSignType.AcceptM, colline.loadData.taskSignType);
        Assert.False(pc.bAutomation);

        // 14_1: Colline stops fighting, Anna (k10012) waits in area 45 with the hand-in sign
        Talk(M14_1);
        Assert.Equal(Mission.Awarded, M(M14_1).state);
        Assert.Equal(Mission.PickUped, M(M14_2).state);
        Assert.Equal(NPCBattleState.DoNotBattle, ld.battleState);
        NPCLoadData anna = gd.GetTaskNPCLoadData("k10012");
        Assert.Equal((GameAreaType)45, anna.areaType);
        Assert.Equal(LoadState.LoadAndActive, anna.loadState);
        Assert.Equal(M14_2, anna.missionId);
        Assert.Equal(TaskSignType.FinishM, anna.taskSignType);
        AssertSaved(M14_1, Mission.Awarded);

        // 14_2 in area 45, through the town's first door: Anna pays the chapter's gold and hands out 15_1
        Steps("BtnUp", 6);
        Steps("BtnRight", 5);
        Through("BtnDown", (GameAreaType)45);
        Assert.Equal(50, pc.tX);
        Assert.Equal(12, pc.tY);
        Steps("BtnUp", 8);
        Assert.Equal(19, pc.tY);
        NPCBase annaNpc = Npc("k10012");
        Assert.True(annaNpc.gameObject.activeInHierarchy);
        Assert.Equal(TaskSignType.FinishM, annaNpc.loadData.taskSignType);
        int gold = DataManager.I.currData.GetGold();
        Talk(M14_2);
        Assert.Equal(Mission.Awarded, M(M14_2).state);
        Assert.Equal(gold + 200, DataManager.I.currData.GetGold());
        Assert.Equal(Mission.PickUped, M(M15_1).state);
        Assert.Equal(M15_1, DataManager.I.currData.GetTaskNPCLoadData("k10012").missionId);
        Assert.Equal(TaskSignType.AcceptM, annaNpc.loadData.taskSignType);
        AssertSaved(M14_2, Mission.Awarded);
    }

    /// <summary>The story battle fought with the first skill that has PP left each turn, then its panels closed.</summary>
    static void WinBattle()
    {
        Assert.True(RunUntil(() => BattleMgr.Instance.battling), "no battle");
        for (int turn = 0; turn < 30; turn++)
        {
            Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk")), "no menu and no result");
            if (Active("BtnResultOk")) break;
            string row = SkillWithPP();
            Assert.NotNull(row);
            TestWorld.Click(row, 2);
            if (Active("Target0")) TestWorld.Click("Target0", 2);
        }
        Assert.Equal("Win", StandIn.FindActive("LabWinTitle").GetComponent<UILabel>().text);
        Assert.True(RunUntil(() =>
        {
            foreach (string b in new[] { "BtnResultOk", "BtnLevelUpOk", "BtnGetSkillOk" })
                if (Active(b)) { TestWorld.Click(b, 1); return false; }
            return !BattleMgr.Instance.battling;
        }), "battle did not end");
        StandIn.Frames(60);
    }

    [Fact]
    public void LaterStory_Chapter15_AnnaOpensTheTaskPickupInWoodTown3AndTakesItBack()
    {
        GameData gd = NewGame();
        Taken(gd, M15_1, M13_2, M14_1, M14_2);
        TaskNpc(gd, "k10012", (GameAreaType)45, M15_1, TaskSignType.AcceptM);
        PlayerControl pc = EnterPlay(MapAreaType.TM_Wood, (GameAreaType)45, 50, 19, RoleDir.up);

        // 15_1: Anna stops handing out missions; the pick-up of 15_2 is switched on in the wood town (WO_T3)
        Assert.Equal(LoadState.DoNotLoad, gd.GetItemLoadData(1, MapAreaType.TM_Wood, GameAreaType.WO_T3).loadState);
        Talk(M15_1);
        Assert.Equal(Mission.Awarded, M(M15_1).state);
        Assert.Equal(Mission.PickUped, M(M15_2).state);
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10012").battleState);
        Assert.Equal(LoadState.LoadAndActive, gd.GetItemLoadData(1, MapAreaType.TM_Wood, GameAreaType.WO_T3).loadState);
        Assert.False(pc.bAutomation);

        // 15_2 in WO_T3, back through the town: the pick-up counts the step, the notice is confirmed, Anna takes the mission back
        Steps("BtnDown", 7);
        Through("BtnDown", GameAreaType.WO_T1);
        Steps("BtnRight", 2);
        Through("BtnDown", GameAreaType.WO_T3);
        Steps("BtnUp", 8);
        Assert.Equal(62, pc.tX);
        Assert.Equal(19, pc.tY);
        Assert.NotNull(MapManager.Instance.GetMutObjCtrlInPoint(62, 20));
        TestWorld.Click("BtnA", 20);
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(62, 20));
        Assert.Equal(LoadState.DoNotLoad, gd.GetItemLoadData(1, MapAreaType.TM_Wood, GameAreaType.WO_T3).loadState);
        Assert.Equal(Mission.Awarded, M(M15_2).state);
        Assert.Equal(1, gd.GetItemAmount(3001));
        Assert.Equal(Localization.Get("k130000"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        Assert.True(pc.bAutomation);
        TestWorld.Click("BtnAccept", 10);
        Assert.False(pc.bAutomation);
        NPCLoadData anna = gd.GetTaskNPCLoadData("k10012");
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, anna.battleState);
        Assert.Equal(M15_3, anna.missionId);
        Assert.Equal(TaskSignType.FinishM, anna.taskSignType);
        Assert.Equal(Mission.PickUped, M(M15_3).state);

        // 15_3 back in area 45: Anna hands out chapter 16
        Steps("BtnDown", 7);
        Through("BtnDown", GameAreaType.WO_T1);
        Steps("BtnLeft", 2);
        Through("BtnDown", (GameAreaType)45);
        Steps("BtnUp", 8);
        Assert.Equal(Mission.PickUped, M(M15_3).state);
        Talk(M15_3);
        Assert.Equal(Mission.Awarded, M(M15_3).state);
        Assert.Equal(Mission.PickUped, M(M16_1).state);
        Assert.Equal(M16_1, gd.GetTaskNPCLoadData("k10012").missionId);
        Assert.Equal(TaskSignType.AcceptM, Npc("k10012").loadData.taskSignType);
        AssertSaved(M15_3, Mission.Awarded);
    }

    [Fact]
    public void LaterStory_Chapters16And17_BackToCollineThenZoesBattleOpensArea200WhereMonikaHandsOnChapter32()
    {
        GameData gd = NewGame();
        Taken(gd, M16_1, M13_2, M14_1, M14_2, M15_1, M15_2, M15_3);
        TaskNpc(gd, "k10012", (GameAreaType)45, M16_1, TaskSignType.AcceptM);
        TaskNpc(gd, "k10011", GameAreaType.WO_T1, 0);
        PlayerControl pc = EnterPlay(MapAreaType.TM_Wood, (GameAreaType)45, 50, 19, RoleDir.up);

        // 16_1: Anna sends the player back to Colline
        Talk(M16_1);
        Assert.Equal(Mission.Awarded, M(M16_1).state);
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10012").battleState);
        NPCLoadData colline = gd.GetTaskNPCLoadData("k10011");
        Assert.Equal(M16_2, colline.missionId);
        Assert.Equal(TaskSignType.FinishM, colline.taskSignType);

        // 16_2 and 17_1 at Colline in WO_T1, through the door back to the town: he steps aside and Zoe waits in area 59
        Steps("BtnDown", 7);
        Through("BtnDown", GameAreaType.WO_T1);
        Steps("BtnLeft", 5);
        Steps("BtnDown", 7);
        Assert.Equal(25, pc.tX);
        Assert.Equal(21, pc.tY);
        Assert.Equal(TaskSignType.FinishM, Npc("k10011").loadData.taskSignType);
        Talk(M16_2);
        Assert.Equal(Mission.Awarded, M(M16_2).state);
        Assert.Equal(M17_1, gd.GetTaskNPCLoadData("k10011").missionId);
        Assert.Equal(TaskSignType.AcceptM, Npc("k10011").loadData.taskSignType);
        Talk(M17_1);
        StandIn.Frames(60);
        Assert.Equal(Mission.Awarded, M(M17_1).state);
        NPCBase collineNpc = Npc("k10011");
        Assert.Equal(24, collineNpc.tX);
        Assert.Equal(RoleDir.down, collineNpc.roleDir);
        colline = gd.GetTaskNPCLoadData("k10011");
        Assert.Equal(NPCBattleState.DoNotBattle, colline.battleState);
        Assert.True(colline.usePositionSettings);
        Assert.Equal(24, colline.x);
        Assert.Equal(20, colline.y);
        NPCLoadData zoe = gd.GetTaskNPCLoadData("k10013");
        Assert.Equal((GameAreaType)59, zoe.areaType);
        Assert.Equal(M17_2, zoe.missionId);
        Assert.Equal(TaskSignType.FinishM, zoe.taskSignType);
        Assert.False(pc.bAutomation);

        // 17_2 in area 59, through the town's third door: Zoe's story battle is won by the buttons; the wood town's people take their places
        Steps("BtnUp", 6);
        Steps("BtnRight", 9);
        Through("BtnDown", (GameAreaType)59);
        Steps("BtnUp", 8);
        Assert.Equal(52, pc.tX);
        Assert.Equal(19, pc.tY);
        int gold = gd.GetGold();
        TestWorld.Click("BtnA", 40);
        ReadDialog();
        // Zoe's wind Lv2 beside the player, water Lv3 and wind Lv2 against them: no catching in a story battle.
        Assert.True(RunUntil(MenuOpen), "no battle menu");
        Assert.Equal(BattleMode.Story, BattleMgr.Instance.mode);
        Assert.False(StandIn.FindActive("BtnCatch").GetComponent<UIButton>().isEnabled);
        BattlePkm self, ally, near, far;
        Assert.True(BattlePkm.Get(true, 0, out self));
        Assert.True(BattlePkm.Get(true, 1, out ally));
        Assert.True(BattlePkm.Get(false, 0, out near));
        Assert.True(BattlePkm.Get(false, 1, out far));
        // The buff 1004 asks for its ally; the skill list gives way to the player's creature and Zoe's, in place order.
        TestWorld.Click("Skill" + self.skillEquiped.FindIndex(sk => sk.hashId == 1004), 2);
        Assert.EndsWith("Lv30", StandIn.FindActive("Target0").GetComponent<UILabel>().text);
        Assert.EndsWith("Lv2", StandIn.FindActive("Target1").GetComponent<UILabel>().text);
        TestWorld.Click("Target1", 2);
        Assert.True(RunUntil(MenuOpen), "no menu after the buff");
        Assert.Equal(1, ally.GetModifyRanks().ATK);
        Assert.Equal(0, self.GetModifyRanks().ATK);
        // A damaging skill asks for its foe, and the chosen one takes the first hit: the player's Lv30 moves before Zoe's Lv2.
        TestWorld.Click("Skill0", 2);
        Assert.EndsWith("Lv3", StandIn.FindActive("Target0").GetComponent<UILabel>().text);
        Assert.EndsWith("Lv2", StandIn.FindActive("Target1").GetComponent<UILabel>().text);
        Assert.False(Active("Target2"));
        int nearHp = near.health, farHp = far.health;
        TestWorld.Click("Target1", 0);
        Assert.True(RunUntil(() => near.health < nearHp || far.health < farHp), "no hit");
        Assert.True(far.health < farHp);
        Assert.Equal(nearHp, near.health);
        Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk")), "no menu after the hit");
        WinBattle();
        Assert.Equal(Mission.Awarded, M(M17_2).state);
        Assert.Equal(gold + 1000, gd.GetGold());
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10013").battleState);
        Assert.Equal(GameAreaType.WO_F3_A1, gd.GetTaskNPCLoadData("k10009").areaType);
        Assert.Equal(GameAreaType.WO_T3, gd.GetTaskNPCLoadData("k10010").areaType);
        Assert.Equal(GameAreaType.WO_T3, gd.GetTaskNPCLoadData("k10011").areaType);
        NPCLoadData kardsan = gd.GetTaskNPCLoadData("k10033");
        Assert.Equal(GameAreaType.WO_F4_A1, kardsan.areaType);
        Assert.Equal(30013, kardsan.missionId);
        Assert.Equal(30013, M(3005).childs[0].hashId);
        Assert.Equal(TaskSignType.AcceptS, kardsan.taskSignType);
        foreach (string key in new[] { "k10014", "k10015", "k10016", "k10036" })
            Assert.Equal((GameAreaType)200, gd.GetTaskNPCLoadData(key).areaType);
        Assert.Equal(LoadState.LoadAndInactive, gd.GetTaskNPCLoadData("k10016").loadState);
        Assert.Contains((GameAreaType)200, MapManager.Instance.areaRestrict.allowAreas);
        Assert.NotNull(GetAwardsManager.callback11);
        Assert.False(pc.bAutomation);
        AssertSaved(M17_2, Mission.Awarded);

        // area 200, through the town's fourth door: Monika, Billy and Eall stand there, Hetty waits hidden
        Steps("BtnDown", 7);
        Through("BtnDown", GameAreaType.WO_T1);
        Steps("BtnRight", 2);
        Through("BtnDown", (GameAreaType)200);
        Steps("BtnUp", 8);
        Assert.True(Npc("k10014").gameObject.activeInHierarchy);
        Assert.Equal(TaskSignType.AcceptM, Npc("k10014").loadData.taskSignType);
        Assert.True(Npc("k10015").gameObject.activeInHierarchy);
        Assert.True(Npc("k10036").gameObject.activeInHierarchy);
        Assert.False(Npc("k10016").gameObject.activeInHierarchy);

        // 32_1 at Monika, the mission 17_2 hands on: the player is sent to Dives in the fire city; Kaisi is placed there hidden
        Assert.Equal(Mission.PickUped, M(M32_1).state);
        Assert.Equal(M32_1, gd.GetTaskNPCLoadData("k10014").missionId);
        Talk(M32_1);
        Assert.Equal(Mission.Awarded, M(M32_1).state);
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10014").battleState);
        NPCLoadData dives = gd.GetTaskNPCLoadData("k10027");
        Assert.Equal(GameAreaType.FI_T1, dives.areaType);
        Assert.Equal(M32_2, dives.missionId);
        Assert.Equal(TaskSignType.FinishM, dives.taskSignType);
        Assert.Equal(LoadState.LoadAndInactive, gd.GetTaskNPCLoadData("k10028").loadState);
        AssertSaved(M32_1, Mission.Awarded);
    }

    [Fact]
    public void LaterStory_Chapter17_ZoesBattleLostSendsThePlayerToTheStartWhereControlComesBackAndZoeWaitsAgain()
    {
        // a weak creature against Zoe's two foes in area 59; the start area was walked through before, as in play
        GameData gd = NewGame();
        gd.daldedors.Clear();
        gd.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(2));
        gd.mapActAreas.Add(new MapActNode() { mapArea = MapAreaType.TM_Wood, actionAreas = new System.Collections.Generic.List<GameAreaType>() { GameAreaType.WO_T1_H4_L2 } });
        Taken(gd, M17_2, M13_2, M14_1, M14_2, M15_1, M15_2, M15_3, M16_1, M16_2, M17_1);
        TaskNpc(gd, "k10013", (GameAreaType)59, M17_2, TaskSignType.FinishM);
        PlayerControl pc = EnterPlay(MapAreaType.TM_Wood, (GameAreaType)59, 52, 19, RoleDir.up);
        TestWorld.Click("BtnA", 40);
        ReadDialog();
        Assert.True(RunUntil(() =>
        {
            if (Active("Target0")) TestWorld.Click("Target0", 2);
            else if (MenuOpen()) TestWorld.Click("Skill0", 2);
            return Active("BtnResultOk");
        }), "no result");
        Assert.True(Active("BattleLose"));

        // the nearest born point of area 59 is the start: the player is taken there, healed, and can walk back to Zoe
        TestWorld.Click("BtnResultOk", 2);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.WO_T1_H4_L2 && pc.CanControl()), "not back at the start");
        Assert.Equal(164, pc.tX);
        Assert.Equal(37, pc.tY);
        Assert.False(MapManager.goingToBornPoint);
        Assert.True(gd.daldedors[0].health > 0);
        Assert.Equal(Mission.PickUped, M(M17_2).state);
        Assert.Equal(TaskSignType.FinishM, gd.GetTaskNPCLoadData("k10013").taskSignType);
    }

    [Fact]
    public void LaterStory_Chapters32And33_FromDivesIntoHouseH3AndTheBattleWithDarkelu()
    {
        // as 32_1 leaves it: Dives waits in the fire city with the hand-in sign, Kaisi hidden beside him
        GameData gd = NewGame();
        Taken(gd, M32_2, M32_1);
        TaskNpc(gd, "k10027", GameAreaType.FI_T1, M32_2, TaskSignType.FinishM);
        TaskNpc(gd, "k10028", GameAreaType.FI_T1, 0).loadState = LoadState.LoadAndInactive;
        PlayerControl pc = EnterPlay(MapAreaType.TM_Fire, GameAreaType.FI_T1, 20, 19, RoleDir.up);

        // 32_2 and 33_1 at Dives: Darkelu waits in house H3
        Assert.True(Npc("k10027").gameObject.activeInHierarchy);
        Assert.False(Npc("k10028").gameObject.activeInHierarchy);
        Talk(M32_2);
        Assert.Equal(Mission.Awarded, M(M32_2).state);
        Assert.Equal(M33_1, gd.GetTaskNPCLoadData("k10027").missionId);
        Assert.Equal(TaskSignType.AcceptM, Npc("k10027").loadData.taskSignType);
        Talk(M33_1);
        Assert.Equal(Mission.Awarded, M(M33_1).state);
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10027").battleState);
        NPCLoadData darkelu = gd.GetTaskNPCLoadData("k10007");
        Assert.Equal(GameAreaType.FI_T1_H3_L1, darkelu.areaType);
        Assert.Equal(M33_2, darkelu.missionId);
        Assert.Equal(TaskSignType.ContinueM, darkelu.taskSignType);

        // 33_2 in H3, through its door: the battle with Darkelu is won by the buttons; he walks off and is gone
        Steps("BtnRight", 16);
        Steps("BtnDown", 7);
        Through("BtnDown", GameAreaType.FI_T1_H3_L1);
        Steps("BtnUp", 6);
        Assert.Equal(40, pc.tX);
        Assert.Equal(19, pc.tY);
        NPCBase darkeluNpc = Npc("k10007");
        Assert.True(darkeluNpc.gameObject.activeInHierarchy);
        int gold = gd.GetGold();
        TestWorld.Click("BtnA", 40);
        ReadDialog();
        WinBattle();
        Assert.True(RunUntil(() => M(M33_2).state == Mission.Awarded, 600));
        Assert.Equal(39, darkeluNpc.tX);
        Assert.Equal(18, darkeluNpc.tY);
        Assert.False(darkeluNpc.gameObject.activeSelf);
        Assert.Equal(LoadState.DoNotLoad, gd.GetTaskNPCLoadData("k10007").loadState);
        Assert.Equal(gold + 800, gd.GetGold());
        NPCLoadData dives = gd.GetTaskNPCLoadData("k10027");
        Assert.Equal(M33_3, dives.missionId);
        Assert.Equal(TaskSignType.FinishM, dives.taskSignType);
        Assert.False(pc.bAutomation);
        AssertSaved(M33_2, Mission.Awarded);
    }

    [Fact]
    public void LaterStory_Chapter34_DivesCallsKaisiOutWhoTakesTheMissionBack()
    {
        GameData gd = NewGame();
        Taken(gd, M33_3, M32_1, M32_2, M33_1, M33_2);
        TaskNpc(gd, "k10027", GameAreaType.FI_T1, M33_3, TaskSignType.FinishM);
        NPCLoadData hidden = TaskNpc(gd, "k10028", GameAreaType.FI_T1, 0);
        hidden.loadState = LoadState.LoadAndInactive;
        PlayerControl pc = EnterPlay(MapAreaType.TM_Fire, GameAreaType.FI_T1, 20, 19, RoleDir.up);
        Assert.False(Npc("k10028").gameObject.activeInHierarchy);

        // 33_3 and 34_1 at Dives: Kaisi shows up with the hand-in sign; 34_2 is handed in at Kaisi
        Talk(M33_3);
        Assert.Equal(Mission.Awarded, M(M33_3).state);
        Assert.Equal(M34_1, gd.GetTaskNPCLoadData("k10027").missionId);
        Talk(M34_1);
        Assert.Equal(Mission.Awarded, M(M34_1).state);
        NPCBase kaisi = Npc("k10028");
        Assert.True(kaisi.gameObject.activeInHierarchy);
        Assert.Equal(LoadState.LoadAndActive, kaisi.loadData.loadState);
        Assert.Equal(M34_2, kaisi.loadData.missionId);
        Assert.Equal(TaskSignType.FinishM, kaisi.loadData.taskSignType);
        Steps("BtnRight", 10);
        Assert.Equal(30, pc.tX);
        TestWorld.Click("BtnUp", 15);
        Assert.Equal(19, pc.tY);
        Talk(M34_2);
        Assert.Equal(Mission.Awarded, M(M34_2).state);
        Assert.Equal(M35_1, kaisi.loadData.missionId);
        Assert.Equal(TaskSignType.AcceptM, kaisi.loadData.taskSignType);
        Assert.Equal(Mission.PickUped, M(M35_1).state);
        AssertSaved(M34_2, Mission.Awarded);
    }

    [Fact]
    public void LaterStory_Chapters35To37_KaisiLeadsIntoHouseH1ThenCaesarAndDuke()
    {
        GameData gd = NewGame();
        Taken(gd, M35_1, M32_1, M32_2, M33_1, M33_2, M33_3, M34_1, M34_2);
        TaskNpc(gd, "k10028", GameAreaType.FI_T1, M35_1, TaskSignType.AcceptM);
        PlayerControl pc = EnterPlay(MapAreaType.TM_Fire, GameAreaType.FI_T1, 30, 19, RoleDir.up);
        NPCBase kaisi = Npc("k10028");
        DoorControl door = DoorManager.Instance.GetDoorCtrlInPoint(30, 22);
        Assert.NotNull(door);
        tk2dSpriteAnimator doorAnim = door.GetComponent<tk2dSpriteAnimator>();

        // 35_1: Kaisi steps up through the door, the player follows into house H1 and meets Caesar there (35_2)
        Assert.Null(doorAnim.CurrentClip);
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        TestWorld.Click("BtnA", 1);
        int kaisiY = kaisi.tY, frame = 0;
        bool kaisiGone = false, talked = false;
        string clips = "";
        Assert.True(RunUntil(() =>
        {
            // Kaisi's dialogue is read on, frame by frame, while the door and the walks are watched
            if (!talked && menu.opening && Active("BtnNext") && ++frame % 10 == 0)
                StandIn.Click(StandIn.FindActive("BtnNext"));
            talked |= frame > 0 && !menu.opening;
            if (kaisi != null)
            {
                kaisiY = Math.Max(kaisiY, kaisi.tY);
                kaisiGone |= !kaisi.gameObject.activeSelf;
            }
            if (doorAnim != null && doorAnim.CurrentClip != null && !clips.EndsWith(doorAnim.CurrentClip.name + ";"))
                clips += doorAnim.CurrentClip.name + ";";
            return talked && menu.opening;
        }, 3000), "no talk in the house");
        Assert.Equal(21, kaisiY);
        Assert.True(kaisiGone);
        // the door opens for Kaisi and closes behind him, then opens again as the player goes through
        Assert.StartsWith("door_open;door_close;door_open;", clips);
        Assert.Equal(Mission.Awarded, M(M35_1).state);
        Assert.Equal(GameAreaType.FI_T1_H1_L1, TransferManager.Instance.currGameArea);
        Assert.Equal(40, pc.tX);
        Assert.Equal(33, pc.tY);
        Assert.Equal(RoleDir.right, pc.roleDir);
        NPCLoadData kaisiLd = gd.GetTaskNPCLoadData("k10028");
        Assert.Equal(GameAreaType.FI_T1_H1_L1, kaisiLd.areaType);
        Assert.Equal(NPCBattleState.DoNotBattle, kaisiLd.battleState);
        Assert.True(Npc("k10028").gameObject.activeInHierarchy);
        Assert.Equal(44, Npc("k10028").tX);
        ReadDialog();
        Assert.Equal(Mission.Awarded, M(M35_2).state);
        NPCBase caesar = Npc("k10029");
        Assert.True(caesar.gameObject.activeInHierarchy);
        Assert.Equal(M36_1, caesar.loadData.missionId);
        Assert.Equal(TaskSignType.AcceptM, caesar.loadData.taskSignType);
        Assert.False(pc.bAutomation);

        // 36_1 at Caesar: Duke waits in house H10
        Talk(M36_1);
        Assert.Equal(Mission.Awarded, M(M36_1).state);
        Assert.Equal(NPCBattleState.DoNotBattle, caesar.loadData.battleState);
        NPCLoadData duke = gd.GetTaskNPCLoadData("k10030");
        Assert.Equal(GameAreaType.FI_T1_H10_L1, duke.areaType);
        Assert.Equal(M36_2, duke.missionId);
        Assert.Equal(TaskSignType.FinishM, duke.taskSignType);

        // 36_2 and 37_1 at Duke, out of H1 and through the door of H10: the last one pays its diamonds and ends the chain
        Steps("BtnDown", 3);
        Through("BtnDown", GameAreaType.FI_T1);
        Steps("BtnRight", 16);
        Steps("BtnDown", 9);
        Through("BtnDown", GameAreaType.FI_T1_H10_L1);
        Steps("BtnUp", 6);
        Assert.Equal(50, pc.tX);
        Assert.Equal(19, pc.tY);
        Talk(M36_2);
        Assert.Equal(Mission.Awarded, M(M36_2).state);
        Assert.Equal(M37_1, gd.GetTaskNPCLoadData("k10030").missionId);
        Assert.Equal(TaskSignType.AcceptM, Npc("k10030").loadData.taskSignType);
        int diamond = gd.GetDiamond();
        Talk(M37_1);
        Assert.Equal(Mission.Awarded, M(M37_1).state);
        Assert.Equal(diamond + 10, gd.GetDiamond());
        Assert.Equal(NPCBattleState.DoNotBattle, gd.GetTaskNPCLoadData("k10030").battleState);
        Assert.False(pc.bAutomation);
        AssertSaved(M37_1, Mission.Awarded);
    }
}
