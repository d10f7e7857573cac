using System;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// The side quests (Mission_S_*): each is a Side mission under Boot/MissionManager with its parts as children, its
/// giver, dialogs, hidden items and gold award in the shipped data. A new game does not place the givers (the story
/// does), so each test starts from a new game saved with the giver placed as the story leaves it (S_05 and Yasi's
/// errand, placed by Mission_M_17_2, then walk through the town's doors; S_22 walks into the fire city's second area),
/// then accepts the quest by talking (A), plays its steps by the buttons, gets the award and finds the state in the save.
/// </summary>
public class SideQuestTests
{
    static GameData Gd { get { return DataManager.I.currData; } }
    static MissionManager Mm { get { return MonoSingleton<MissionManager>.Instance; } }
    static UIDialogMenu Menu { get { return MonoSingleton<UIDialogMenu>.Instance; } }

    /// <summary>A new game (one creature), prepared as a save would be, entered into Play at (x, y) of the area.</summary>
    static PlayerControl Play(MapAreaType map, GameAreaType area, int x, int y, Action<GameData> prepare)
    {
        TestWorld.NewGame();
        GameData gd = DataManager.I.currData;
        gd.mapType = map;
        gd.areaType = area;
        gd.x = x;
        gd.y = y;
        gd.direction = RoleDir.up;
        prepare(gd);
        typeof(FightSearch).GetProperty("waiting").GetSetMethod(true).Invoke(null, new object[] { false });
        DoorPlateManager.currAreaStr = string.Empty;
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(45);
        PlayerControl pc = PlayerControl.Instance;
        Assert.True(RunUntil(() => pc.CanControl(), 300), "no control in Play");
        Assert.Equal(area, TransferManager.Instance.currGameArea);
        return pc;
    }

    /// <summary>The giver as the story leaves it: standing in its area, a talk hands the quest's first part id over.</summary>
    static void Giver(GameData gd, string key, GameAreaType area, int missionId)
    {
        NPCLoadData ld = gd.GetTaskNPCLoadData(key);
        Assert.NotNull(ld);
        ld.areaType = area;
        ld.loadState = LoadState.LoadAndActive;
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.missionId = missionId;
        ld.taskSignType = TaskSignType.AcceptS;
    }

    /// <summary>Stands on the tile below (x, y) facing up and presses A.</summary>
    static void FaceAndPressA(PlayerControl pc, int x, int y)
    {
        Assert.True(RunUntil(() => pc.CanControl() && !pc.bMove, 600), "no control before A");
        pc.SetRolePoint(x, y - 1);
        pc.SetDirection(RoleDir.up);
        TestWorld.Click("BtnA", 10);
    }

    /// <summary>Reads the open dialog to its end by BtnNext; gives its first line.</summary>
    static string Read()
    {
        Assert.True(RunUntil(() => Menu.opening && Active("LabDialog"), 200), "no dialog");
        StandIn.Frames(40);
        string first = StandIn.FindActive("LabDialog").GetComponent<UILabel>().text;
        for (int i = 0; i < 8 && Menu.opening; i++)
            TestWorld.Click("BtnNext", 20);
        Assert.False(Menu.opening);
        return first;
    }

    static string Key(int dialogId) { return "k" + dialogId + "_0"; }

    /// <summary>Written to a save slot and read back: the missions keep their states.</summary>
    static void SavedAndReadBack(params int[] idAndState)
    {
        Assert.True(DataManager.I.SaveData("side"));
        Assert.True(DataManager.I.LoadData(0));
        for (int i = 0; i < idAndState.Length; i += 2)
        {
            int id = idAndState[i], st = idAndState[i + 1];
            Assert.Contains(Gd.missions, m => m.hashId == id && m.state == st);
        }
        Mm.LoadData();
        for (int i = 0; i < idAndState.Length; i += 2)
            Assert.Equal(idAndState[i + 1], Mm.GetMission(idAndState[i]).state);
    }

    /// <summary>Wins the running battle with the first skill that has PP, then clicks through the result panels.</summary>
    static void WinBattle(Func<bool> after)
    {
        Assert.True(RunUntil(() => BattleMgr.Instance.battling, 300), "no battle");
        for (int turn = 0; turn < 30 && !Active("LabWinTitle") && BattleMgr.Instance.battling; turn++)
        {
            RunUntil(() => Active("Skill0") || Active("LabWinTitle"), 600);
            string skill = SkillWithPP();
            if (skill != null) TestWorld.Click(skill, 120);
        }
        Assert.Equal("Win", StandIn.FindActive("LabWinTitle").GetComponent<UILabel>().text);
        Assert.True(RunUntil(() =>
        {
            foreach (string b in new[] { "BtnResultOk", "BtnLevelUpOk", "BtnGetSkillOk" })
                if (Active(b)) { TestWorld.Click(b, 1); return false; }
            return !BattleMgr.Instance.battling && after();
        }, 3000), "battle did not end");
    }

    /// <summary>
    /// The find-the-item quests (S_8, S_15, S_19, S_22, S_27): the giver's first talk accepts and shows the hidden
    /// item, a second talk reminds, taking the item finishes and pays, the confirmation moves the giver.
    /// </summary>
    static void FindItemQuest(int q, string npc, MapAreaType map, GameAreaType area, int nx, int ny, int ix, int iy,
        string confirmKey, GameAreaType endArea, TaskSignType endSign, int award, Func<Action<GameData>, PlayerControl> enter = null)
    {
        int p = 3000 + q, c1 = p * 10 + 1, c2 = p * 10 + 2;
        Action<GameData> prepare = gd => Giver(gd, npc, area, c1);
        PlayerControl pc = enter != null ? enter(prepare) : Play(map, area, nx, ny - 1, prepare);
        NPCBase giver = RoleManager.Instance.GetNPCByNameKey(npc);
        Assert.True(giver.gameObject.activeInHierarchy);
        Assert.Equal(Mission.UnLocked, Mm.GetMission(p).state);
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(ix, iy));

        FaceAndPressA(pc, nx, ny);
        Assert.EndsWith(Key(35000 + q * 10 + 1), Read());
        StandIn.Frames(5);
        Assert.Equal(Mission.PickUped, Mm.GetMission(c1).state);
        Assert.Equal(Mission.PickUped, Mm.GetMission(c2).state);
        Assert.Equal(Mission.PickUped, Mm.GetMission(p).state);
        Assert.Equal(TaskSignType.None, Gd.GetTaskNPCLoadData(npc).taskSignType);
        Assert.NotNull(MapManager.Instance.GetMutObjCtrlInPoint(ix, iy));

        FaceAndPressA(pc, nx, ny);
        Assert.EndsWith(Key(35000 + q * 10 + 5), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(p).state);

        int gold = Gd.GetGold();
        FaceAndPressA(pc, ix, iy);
        StandIn.Frames(5);
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(ix, iy));
        Assert.Equal(Mission.Finished, Mm.GetMission(c2).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(p).state);
        Assert.Equal(gold + award, Gd.GetGold());
        Assert.Equal(Localization.Get(confirmKey), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        TestWorld.Click("BtnAccept", 5);
        NPCLoadData ld = Gd.GetTaskNPCLoadData(npc);
        Assert.Equal(endArea, ld.areaType);
        Assert.Equal(LoadState.LoadAndActive, ld.loadState);
        Assert.Equal(NPCBattleState.DoNotBattle, ld.battleState);
        Assert.Equal(endSign, ld.taskSignType);
        SavedAndReadBack(p, Mission.Awarded, c1, Mission.PickUped, c2, Mission.Finished);
        Assert.Equal(endArea, Gd.GetTaskNPCLoadData(npc).areaType);
    }

    /// <summary>A giver as Mission_M_17_2 leaves it: standing in its area with the side-quest sign.</summary>
    static NPCLoadData PlacedBy17_2(GameData gd, string key, GameAreaType area, int missionId)
    {
        NPCLoadData ld = gd.GetTaskNPCLoadData(key);
        ld.areaType = area;
        ld.loadState = LoadState.LoadAndActive;
        ld.battleState = missionId > 0 ? NPCBattleState.BattleAndSendMissionParam : NPCBattleState.DoNotBattle;
        ld.missionId = missionId;
        ld.taskSignType = TaskSignType.AcceptS;
        return ld;
    }

    [Fact]
    public void S05_KardsanAsTheStoryLeavesHimLeadsAwayThenAStoryBattleThenHandedIn()
    {
        // on the town's fifth door, Kardsan waiting on the route behind it with the part Mission_M_17_2 hands him
        PlayerControl pc = Play(MapAreaType.TM_Wood, GameAreaType.WO_T1, 38, 27, gd =>
        {
            gd.daldedors.Clear();
            gd.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(15));
            PlacedBy17_2(gd, "k10033", GameAreaType.WO_F4_A1, 30013);
        });
        UnityEngine.Random.seed = 7;
        Through("BtnDown", GameAreaType.WO_F4_A1);
        Assert.Equal(66, pc.tX);
        Assert.Equal(12, pc.tY);
        NPCBase kardsan = RoleManager.Instance.GetNPCByNameKey("k10033");
        Assert.True(kardsan.gameObject.activeInHierarchy);
        NPCLoadData ld = Gd.GetTaskNPCLoadData("k10033");

        // accepted: the character walks right and up, then waits there for a fight
        Steps("BtnUp", 8);
        Assert.Equal(19, pc.tY);
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35051), Read());
        Assert.True(RunUntil(() => Mm.GetMission(30013).state == Mission.Finished, 600), "no lead-away");
        Assert.Equal(72, kardsan.tX);
        Assert.Equal(26, kardsan.tY);
        Assert.Equal(30052, ld.missionId);
        Assert.Equal(GameAreaType.WO_F4_A1, ld.areaType);
        Assert.Equal(NPCBattleState.BattleAndSendMissionParam, ld.battleState);
        Assert.True(ld.usePositionSettings);
        Assert.Equal(72, ld.x);
        Assert.Equal(TaskSignType.ContinueS, ld.taskSignType);
        Assert.Equal(Mission.PickUped, Mm.GetMission(30052).state);

        // followed; the story battle, won by the skill buttons; then the character walks back
        Assert.True(RunUntil(() => pc.CanControl(), 300));
        Steps("BtnRight", 6);
        Steps("BtnUp", 7);
        Assert.Equal(25, pc.tY);
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35052), Read());
        WinBattle(() => Mm.GetMission(30052).state == Mission.Finished);
        Assert.Equal(66, kardsan.tX);
        Assert.Equal(20, kardsan.tY);
        Assert.Equal(30053, ld.missionId);
        Assert.Equal(TaskSignType.FinishS, ld.taskSignType);

        // handed in where he stood: paid once, then the character leaves and is no longer loaded
        Assert.True(RunUntil(() => pc.CanControl(), 300));
        Steps("BtnDown", 6);
        Steps("BtnLeft", 6);
        Steps("BtnUp", 1);
        Assert.Equal(66, pc.tX);
        Assert.Equal(19, pc.tY);
        int gold = Gd.GetGold();
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35053), Read());
        Assert.True(RunUntil(() => !kardsan.gameObject.activeSelf, 600), "did not leave");
        Assert.Equal(Mission.Awarded, Mm.GetMission(30053).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3005).state);
        Assert.Equal(gold + 300, Gd.GetGold());
        Assert.Equal(LoadState.DoNotLoad, ld.loadState);
        Assert.Equal(NPCBattleState.DoNotBattle, ld.battleState);
        SavedAndReadBack(3005, Mission.Awarded, 30013, Mission.Finished, 30052, Mission.Finished, 30053, Mission.Awarded);
    }

    [Fact]
    public void S10_YasisErrandToCollineInTownThreePaysAnItemThenCollineOffersTheCatch()
    {
        // on the town's second door, Yasi and Colline standing behind it as Mission_M_17_2 leaves them
        PlayerControl pc = Play(MapAreaType.TM_Wood, GameAreaType.WO_T1, 32, 27, gd =>
        {
            PlacedBy17_2(gd, "k10010", GameAreaType.WO_T3, 0);
            NPCLoadData colline = PlacedBy17_2(gd, "k10011", GameAreaType.WO_T3, 0);
            // where Mission_M_17_1 left him standing
            colline.usePositionSettings = true;
            colline.x = 24;
            colline.y = 20;
        });
        Through("BtnDown", GameAreaType.WO_T3);
        Steps("BtnUp", 7);
        Steps("BtnLeft", 3);
        Steps("BtnUp", 1);
        Assert.Equal(59, pc.tX);
        Assert.Equal(19, pc.tY);

        // taken at Yasi: the hand-in sign moves over to Colline
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35101), Read());
        StandIn.Frames(5);
        Assert.Equal(Mission.PickUped, Mm.GetMission(3010).state);
        Assert.Equal(TaskSignType.None, Gd.GetTaskNPCLoadData("k10010").taskSignType);
        Assert.Equal(TaskSignType.FinishS, Gd.GetTaskNPCLoadData("k10011").taskSignType);

        // handed in at Colline, picked from his list beside the catch quest: the item lands in the bag
        Steps("BtnLeft", 35);
        Steps("BtnUp", 1);
        Assert.Equal(24, pc.tX);
        int items = Gd.GetItemAmount(3001);
        TestWorld.Click("BtnA", 10);
        Assert.True(RunUntil(() => Active("LabTitle"), 120), "no list");
        UILabel row = StandIn.FindActive("LabTitle").GetComponent<UILabel>();
        Assert.Contains("s3010_title", row.text);
        TestWorld.Click("LabTitle", 10);
        Assert.EndsWith(Key(35102), Read());
        StandIn.Frames(5);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3010).state);
        Assert.Equal(items + 1, Gd.GetItemAmount(3001));
        Assert.Equal(TaskSignType.None, Gd.GetTaskNPCLoadData("k10011").taskSignType);

        // talked to again, Colline has the catch quest alone to offer
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(42100), Read());
        StandIn.Frames(5);
        Assert.Equal(Mission.PickUped, Mm.GetMission(2100).state);
        SavedAndReadBack(3010, Mission.Awarded, 2100, Mission.PickUped);
    }

    [Fact]
    public void S10_CollineTalkedToWhileTheCatchIsTakenReminds()
    {
        // below Colline where Mission_M_17_1 left him, his errand handed in and the catch taken at him
        Play(MapAreaType.TM_Wood, GameAreaType.WO_T3, 24, 19, gd =>
        {
            NPCLoadData colline = PlacedBy17_2(gd, "k10011", GameAreaType.WO_T3, 0);
            colline.usePositionSettings = true;
            colline.x = 24;
            colline.y = 20;
            gd.missions.Add(new MissionData { hashId = 3010, state = Mission.Awarded });
            gd.missions.Add(new MissionData { hashId = 2100, state = Mission.PickUped });
        });
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(42105), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(2100).state);
    }

    [Fact]
    public void S08_WaterCityItemQuest()
    {
        FindItemQuest(8, "k10020", MapAreaType.TM_Water, GameAreaType.WA_T1, 26, 26, 22, 26,
            "k130002", GameAreaType.WA_T1_H4_L1, TaskSignType.FinishS, 210);
    }

    [Fact]
    public void S15_WindCityItemQuest()
    {
        FindItemQuest(15, "k10044", MapAreaType.TM_Wind, GameAreaType.WI_T2, 14, 12, 18, 12,
            "k130004", GameAreaType.WI_T2_H5_L1, TaskSignType.AcceptS, 215);
    }

    [Fact]
    public void S19_FireCityItemQuest()
    {
        FindItemQuest(19, "k10047", MapAreaType.TM_Fire, GameAreaType.FI_T1, 14, 20, 18, 20,
            "k130005", GameAreaType.FI_T1_H9_L1, TaskSignType.AcceptS, 219);
    }

    /// <summary>
    /// From the fire city's arrival (10, 16) two steps right onto its transfer tile (12, 16), then right again into
    /// the second area, below the giver at (10, 9) facing up.
    /// </summary>
    static PlayerControl WalkIntoFireSecondArea(Action<GameData> prepare)
    {
        PlayerControl pc = Play(MapAreaType.TM_Fire, GameAreaType.FI_T1, 10, 16, prepare);
        foreach (string b in new[] { "BtnRight", "BtnRight", "BtnRight" })
            TestWorld.Click(b, 15);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.FI_T2 && pc.CanControl(), 300), "not in FI_T2");
        Assert.Equal(MapAreaType.TM_Fire, TransferManager.Instance.currMapArea);
        Assert.Equal(10, pc.tX);
        Assert.Equal(9, pc.tY);
        Assert.Equal(RoleDir.up, pc.roleDir);
        return pc;
    }

    [Fact]
    public void S22_FireSecondAreaItemQuest()
    {
        FindItemQuest(22, "k12029", MapAreaType.TM_Fire, GameAreaType.FI_T2, 10, 10, 14, 10,
            "k130006", GameAreaType.FI_T2, TaskSignType.AcceptS, 222, WalkIntoFireSecondArea);
    }

    [Fact]
    public void S27_MachineCityItemQuest()
    {
        FindItemQuest(27, "k10056", MapAreaType.TM_Machinery, GameAreaType.MA_T1, 130, 110, 134, 110,
            "k130006", GameAreaType.MA_T1, TaskSignType.AcceptS, 227);
    }

    [Fact]
    public void S24_CaughtInTheGrassHandedInAndANewCreatureGiven()
    {
        // the start area, with the giver standing in the fire city
        PlayerControl pc = Play(MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2, 164, 37, gd =>
        {
            gd.daldedors.Clear();
            gd.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(8));
            Giver(gd, "k10055", GameAreaType.FI_T1, 30241);
        });
        UnityEngine.Random.seed = 7;
        // the chest's two balls, then the grass north of the pond: a fight won, the next creature caught
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnRight" })
            TestWorld.Click(b, 10);
        TestWorld.Click("BtnA", 30);
        TestWorld.Click("BtnAccept", 10);
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnUp", "BtnUp", "BtnUp", "BtnLeft", "BtnLeft" })
            TestWorld.Click(b, 10);
        WinBattle(() => true);
        TestWorld.Click("BtnRight", 15);
        TestWorld.Click("BtnLeft", 60);
        Assert.True(BattleMgr.Instance.battling);
        TestWorld.Click("BtnCatch", 10);
        TestWorld.Click("Catch0", 120);
        TestWorld.Click("BtnCapturedOk", 30);
        Assert.True(RunUntil(() => !BattleMgr.Instance.battling, 300));
        Assert.Equal(10007, Gd.daldedors[1].hashId);

        // to the fire city by its map switch, up to the giver
        pc.SetRolePoint(168, 37);
        pc.SetDirection(RoleDir.down);
        TestWorld.Click("BtnDown", 300);
        Assert.Equal(GameAreaType.FI_T1, TransferManager.Instance.currGameArea);
        NPCBase heidi = RoleManager.Instance.GetNPCByNameKey("k10055");
        Assert.True(heidi.gameObject.activeInHierarchy);
        FaceAndPressA(pc, 14, 24);
        Assert.EndsWith(Key(35241), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(30241).state);
        // the creature already caught is counted at once
        Assert.Equal(Mission.Finished, Mm.GetMission(30242).state);

        // handed in through the party list: the caught one is picked and taken
        FaceAndPressA(pc, 14, 24);
        Assert.True(RunUntil(() => Active("btnSelectConfirm"), 120), "no hand-in list");
        TestWorld.Click("1", 2);
        int gold = Gd.GetGold();
        TestWorld.Click("btnSelectConfirm", 5);
        Assert.Equal(Mission.Awarded, Mm.GetMission(30242).state);
        Assert.DoesNotContain(Gd.GetDaldedors(), d => d.hashId == 10007);
        Assert.EndsWith(Key(35243), Read());
        Assert.Equal(Mission.Awarded, Mm.GetMission(30243).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3024).state);
        Assert.Equal(gold + 324, Gd.GetGold());
        DaldedorData got = Gd.GetDaldedors().Find(d => d.hashId == 10002);
        Assert.NotNull(got);
        Assert.Equal(1, got.level);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UICapturedTip>() != null, 120), "no captured tip");
        NPCLoadData ld = Gd.GetTaskNPCLoadData("k10055");
        Assert.Equal(GameAreaType.FI_T2, ld.areaType);
        Assert.Equal(NPCBattleState.DoNotBattle, ld.battleState);
        Assert.Equal(TaskSignType.None, ld.taskSignType);
        SavedAndReadBack(3024, Mission.Awarded, 30241, Mission.PickUped, 30242, Mission.Awarded, 30243, Mission.Awarded);
    }

    [Fact]
    public void S28_ALevelFiftyCreatureHandedInForANewOne()
    {
        // a save where the party holds the wanted creature at level 50, twice
        PlayerControl pc = Play(MapAreaType.TM_Machinery, GameAreaType.MA_T1, 130, 113, gd =>
        {
            Giver(gd, "k10061", GameAreaType.MA_T1, 30281);
        });
        DaldedorData found = DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(50);
        DaldedorData picked = DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(51);
        Gd.CaptureDaldedor(found);
        Gd.CaptureDaldedor(picked);
        FaceAndPressA(pc, 130, 114);
        Assert.EndsWith(Key(35281), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(30281).state);
        Assert.Equal(Mission.PickUped, Mm.GetMission(3028).state);

        FaceAndPressA(pc, 130, 114);
        Assert.True(RunUntil(() => Active("btnSelectConfirm"), 120), "no hand-in list");
        // the wrong creature is refused and the list stays
        TestWorld.Click("0", 2);
        TestWorld.Click("btnSelectConfirm", 5);
        Assert.True(Active("btnSelectConfirm"));
        Assert.Equal(Mission.Locked, Mm.GetMission(30282).state);
        // the second of the two is picked: that one leaves, not the first the quest found
        TestWorld.Click("0", 2);
        TestWorld.Click("2", 2);
        int gold = Gd.GetGold();
        TestWorld.Click("btnSelectConfirm", 5);
        Assert.Equal(Mission.Finished, Mm.GetMission(30282).state);
        Assert.Contains(found, Gd.GetDaldedors());
        Assert.DoesNotContain(picked, Gd.GetDaldedors());
        Assert.EndsWith(Key(35283), Read());
        Assert.Equal(Mission.Awarded, Mm.GetMission(30283).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3028).state);
        Assert.Equal(gold + 328, Gd.GetGold());
        Assert.Contains(Gd.GetDaldedors(), d => d.hashId == 10003 && d.level == 1);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UICapturedTip>() != null, 120), "no captured tip");
        NPCLoadData ld = Gd.GetTaskNPCLoadData("k10061");
        Assert.Equal(GameAreaType.MA_T1, ld.areaType);
        Assert.Equal(TaskSignType.None, ld.taskSignType);
        SavedAndReadBack(3028, Mission.Awarded, 30281, Mission.PickUped, 30282, Mission.Finished, 30283, Mission.Awarded);
    }

    [Fact]
    public void S29_TowerClimbedToTheFifthFloor()
    {
        // at the tower gate of the machine city, the giver standing left of it
        PlayerControl pc = Play(MapAreaType.TM_Machinery, GameAreaType.MA_T1, 139, 123, gd =>
        {
            Giver(gd, "k10062", GameAreaType.MA_T1, 30100);
        });
        Assert.True(RunUntil(() => pc.CanControl(), 300));
        pc.SetRolePoint(138, 123);
        pc.SetDirection(RoleDir.left);
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35291), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(30100).state);
        Assert.Equal(Mission.PickUped, Mm.GetMission(30101).state);
        TestWorld.Click("BtnA", 10);
        Assert.EndsWith(Key(35295), Read());

        // the stairs above the gate, the level screen's first button, then up the tower
        pc.SetRolePoint(139, 123);
        pc.SetDirection(RoleDir.up);
        TestWorld.Click("BtnUp", 12);
        Assert.True(RunUntil(() => UISingleton<UITimeSpace>.Instance != null, 30));
        StandIn.Frames(2);
        StandIn.Click(UISingleton<UITimeSpace>.Instance.transform.Find("root/lv0").gameObject);
        GameData gd = Gd;
        Assert.True(RunUntil(() => gd.tsLayerData.inLayer == 1 && pc.CanControl(), 600), "no layer 1");
        // as if layers 1 to 4 had been won
        gd.tsLayerData.inLayer = 4;
        gd.tsLayerData.lockState = TimeSpaceMgr.Clean;
        int gold = gd.GetGold();
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnLeft", "BtnLeft", "BtnUp", "BtnUp" })
        {
            Assert.True(RunUntil(() => pc.CanControl(), 300));
            TestWorld.Click(b, 12);
        }
        Assert.True(RunUntil(() => gd.tsLayerData.inLayer == 5, 600), "no layer 5");
        Assert.Equal(Mission.Finished, Mm.GetMission(30101).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3029).state);
        Assert.Equal(gold + 329, gd.GetGold());
        NPCLoadData ld = gd.GetTaskNPCLoadData("k10062");
        Assert.Equal(GameAreaType.MA_T1, ld.areaType);
        Assert.Equal(NPCBattleState.DoNotBattle, ld.battleState);
        Assert.Equal(TaskSignType.ContinueS, ld.taskSignType);
        SavedAndReadBack(3029, Mission.Awarded, 30100, Mission.PickUped, 30101, Mission.Finished);
    }

    [Fact]
    public void S30_EscortedDownTheWaterCityAtWalkingPace()
    {
        PlayerControl pc = Play(MapAreaType.TM_Water, GameAreaType.WA_T1, 34, 35, gd =>
        {
            Giver(gd, "k10063", GameAreaType.WA_T1, 30301);
        });
        NPCBase yali = RoleManager.Instance.GetNPCByNameKey("k10063");
        Assert.True(yali.gameObject.activeInHierarchy);
        TestWorld.Click("BtnB", 2);
        Assert.True(pc.bRun);
        int gold = Gd.GetGold();
        FaceAndPressA(pc, 34, 36);
        Assert.EndsWith(Key(35301), Read());
        Assert.Equal(Mission.PickUped, Mm.GetMission(30301).state);
        // the character walks off, the player follows at walking pace, then the second part talks
        Assert.True(RunUntil(() => Menu.opening, 1500), "no arrival");
        Assert.False(pc.bRun);
        Assert.Null(StandIn.FindActive("RunOn"));
        Assert.Equal(PlayState.idle, pc.playState);
        Assert.Equal(32, yali.tX);
        Assert.Equal(20, yali.tY);
        Assert.Equal(33, pc.tX);
        Assert.Equal(20, pc.tY);
        Assert.Equal(Mission.Finished, Mm.GetMission(30301).state);
        Assert.EndsWith(Key(35302), Read());
        Assert.Equal(Mission.Awarded, Mm.GetMission(30302).state);
        Assert.Equal(Mission.Awarded, Mm.GetMission(3030).state);
        Assert.Equal(gold + 330, Gd.GetGold());
        NPCLoadData ld = Gd.GetTaskNPCLoadData("k10063");
        Assert.Equal(GameAreaType.WA_T1, ld.areaType);
        Assert.True(ld.usePositionSettings);
        Assert.Equal(32, ld.x);
        Assert.Equal(20, ld.y);
        Assert.Equal(TaskSignType.None, ld.taskSignType);
        SavedAndReadBack(3030, Mission.Awarded, 30301, Mission.Finished, 30302, Mission.Awarded);
    }
}
