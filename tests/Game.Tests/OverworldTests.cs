using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The overworld: the Play scene from a new game's data, walking on the tile map and its events.
/// </summary>
public class OverworldTests : System.IDisposable
{
    static readonly string LogDir = System.Environment.GetEnvironmentVariable("OVERWORLD_LOG_DIR");
    readonly System.IO.StringWriter testLog = new System.IO.StringWriter();
    readonly System.IO.TextWriter stdout = System.Console.Out;
    static int testNo;

    public OverworldTests()
    {
        if (LogDir != null)
            System.Console.SetOut(testLog);
    }

    public void Dispose()
    {
        if (LogDir == null)
            return;
        System.Console.SetOut(stdout);
        System.IO.Directory.CreateDirectory(LogDir);
        System.IO.File.WriteAllText(System.IO.Path.Combine(LogDir, (++testNo) + ".txt"), testLog.ToString());
    }

    /// <summary>Title scene up (with the shipped map data and the transition quad), a new game's data, then Play.</summary>
    static PlayerControl StartPlay(int frames = 40)
    {
        TestWorld.NewGame();
        return TestWorld.EnterPlay(frames);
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
    public void Overworld_PlayLoadedAgainKeepsOneSetOfNPCsAndObjects()
    {
        PlayerControl pc = StartWorld();
        Step("BtnDown");
        DataManager.I.currData.BeforeSave();
        Assert.Equal(36, DataManager.I.currData.y);
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        pc = PlayerControl.Instance;
        Assert.Equal(36, pc.tY);
        int trainers = 0;
        foreach (NPCBase n in Object.FindObjectsOfType<NPCBase>())
            if (n.nameKey == Trainer) trainers++;
        Assert.Equal(1, trainers);
        Assert.NotNull(MapManager.Instance.GetMutObjCtrlInPoint(170, 36));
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

    // ---- NPCs of the shipped map data (assets/data/FixedDataMar.json, area WO_T1_H4_L2)
    const string Trainer = "k19001";
    const string Blocker = "k19002";

    /// <summary>A trainer's sighting of an earlier test is kept in a static; a new program starts without it.</summary>
    static void ResetSighting()
    {
        typeof(FightSearch).GetProperty("waiting").GetSetMethod(true).Invoke(null, new object[] { false });
    }

    static PlayerControl StartWorld()
    {
        PlayerControl pc = StartPlay();
        ResetSighting();
        return pc;
    }

    static void Place(PlayerControl pc, int x, int y, RoleDir dir)
    {
        pc.SetRolePoint(x, y);
        pc.SetDirection(dir);
    }

    static string Text(string name)
    {
        GameObject go = StandIn.FindActive(name);
        Assert.True(go != null, "no active object named " + name);
        return go.GetComponent<UILabel>().text;
    }

    /// <summary>Whether the dialogue window shows the line of that key typed out.</summary>
    static bool Typed(string key)
    {
        foreach (UILabel l in Object.FindObjectsOfType<UILabel>())
        {
            if (l.name == "LabDialog" && l.gameObject.activeInHierarchy && l.text.Contains(key))
                return true;
        }
        return false;
    }

    /// <summary>Waits until the dialogue window has typed out the line of that key and takes a click.</summary>
    static void Says(string key)
    {
        Assert.True(TestWorld.RunUntil(() => Typed(key), 300), "no line " + key);
        StandIn.Frames(2);
    }

    [Fact]
    public void Overworld_DoorMovesPlayerToTheOtherAreaAndShowsItsName()
    {
        PlayerControl pc = StartWorld();
        Assert.True(MonoSingleton<AreaItemManager>.Instance.IsExistArea(GameAreaType.WO_T1_H4_L1));
        Step("BtnLeft");
        Step("BtnLeft");
        Assert.Equal(162, pc.tX);
        Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
        Step("BtnLeft", 60);
        Assert.Equal(GameAreaType.WO_T1_H4_L1, TransferManager.Instance.currGameArea);
        Assert.Equal(20, pc.tX);
        Assert.Equal(10, pc.tY);
        Assert.Equal(RoleDir.up, pc.roleDir);
        Assert.False(pc.bTransfer);
        string name = Localization.Get("k100003");
        Assert.Equal(name, DoorPlateManager.currAreaStr);
        Assert.Equal(name, Panel_Information.Instance.labAreaName.text);
        Assert.Equal(name, Text("LabAreaName"));
        bool plate = false;
        for (int i = 0; i < 90 && !plate; i++)
        {
            StandIn.Frame();
            GameObject lp = StandIn.FindActive("LabPlate");
            plate = lp != null && lp.GetComponent<UILabel>().text == name;
        }
        Assert.True(plate, "plate: " + (UISingleton<Panel_DoorPlateShow>.Instance == null ? "none" : UISingleton<Panel_DoorPlateShow>.Instance.root.activeInHierarchy + " " + DoorPlateManager.Instance.ShowLab));
        // and back: leave the house facing down
        Step("BtnDown", 60);
        Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
        Assert.Equal(162, pc.tX);
    }

    /// <summary>
    /// East of the start, row 37 holds three more map switches, each left facing down: (167) the machine city's
    /// tower yard, (168) the fire city, (169) the wind city; each arrival is a switch back, left the other way.
    /// </summary>
    [Fact]
    public void Overworld_MapSwitchesEastOfTheStartLeadToTheCitiesAndBack()
    {
        PlayerControl pc = StartWorld();
        Step("BtnRight");
        Step("BtnRight");
        var cities = new[] {
            (MapAreaType.TM_Machinery, GameAreaType.MA_T1, 139, 118, "BtnDown"),
            (MapAreaType.TM_Fire, GameAreaType.FI_T1, 10, 16, "BtnUp"),
            (MapAreaType.TM_Wind, GameAreaType.WI_T2, 10, 9, "BtnUp") };
        for (int i = 0; i < cities.Length; i++)
        {
            Step("BtnRight");
            Assert.Equal(167 + i, pc.tX);
            Step("BtnDown", 300);
            Assert.Equal(cities[i].Item1, TransferManager.Instance.currMapArea);
            Assert.Equal(cities[i].Item2, TransferManager.Instance.currGameArea);
            Assert.Equal(cities[i].Item3, pc.tX);
            Assert.Equal(cities[i].Item4, pc.tY);
            Assert.Equal(cities[i].Item1.ToString(), MapManager.Instance.currMap.eventMap.transform.parent.name.Replace("(Clone)", ""));
            Step(cities[i].Item5, 300);
            Assert.Equal(MapAreaType.TM_Wood, TransferManager.Instance.currMapArea);
            Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
            Assert.Equal(167 + i, pc.tX);
            Assert.Equal(37, pc.tY);
            Assert.Equal(RoleDir.up, pc.roleDir);
            Assert.False(pc.bTransfer);
        }
    }

    /// <summary>
    /// The map opens in each city (machine, fire, wind, then water) on the node that stands at the city's id,
    /// with the city's name and description.
    /// </summary>
    [Fact]
    public void Overworld_MapOpensInEachCityOnItsNode()
    {
        StartWorld();
        Step("BtnRight");
        Step("BtnRight");
        int[] ids = { 9, 10, 11, 25 };
        string[] back = { "BtnDown", "BtnUp", "BtnUp" };
        for (int i = 0; i < ids.Length; i++)
        {
            if (i < back.Length)
            {
                Step("BtnRight");
                Step("BtnDown", 300);
            }
            else
            {
                Steps("BtnLeft", 3);
                Step("BtnUp");
                Step("BtnRight", 300);
            }
            Step("BtnShow");
            Step("BtnMap", 10);
            Panel_Map map = Panel_Map.Instance;
            Assert.Equal(TransferManager.Instance.currGameArea, map.areas[ids[i]].gameArea);
            Assert.Equal(Localization.Get("k" + (100001 + ids[i])), map.areaName.text);
            Assert.Equal(Localization.Get("k" + (102001 + ids[i])), map.areaDes.text);
            Step("BtnClose");
            Step("BtnShow");
            if (i < back.Length)
                Step(back[i], 300);
        }
        Assert.Equal(GameAreaType.WA_T1, TransferManager.Instance.currGameArea);
    }

    [Fact]
    public void Overworld_FlyFromTheWorldMapNeedsItem3049()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        gd.mapActAreas.Add(new MapActNode() { mapArea = MapAreaType.TM_Water, actionAreas = new List<GameAreaType>() { GameAreaType.WA_T1 } });
        Step("BtnShow");
        Step("BtnMap", 10);
        Assert.NotNull(Panel_Map.Instance);
        Step("25");
        Step("BtnEnter");
        Assert.Equal(Localization.Get("k111018"), Text("LabMsg"));
        Step("BtnAccept");
        gd.UpdateItemAmount(3049, 1);
        Assert.True(gd.HasItem(3049));
        Step("BtnEnter");
        Step("BtnAccept", 150);
        Assert.Equal(MapAreaType.TM_Water, TransferManager.Instance.currMapArea);
        Assert.Equal(GameAreaType.WA_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(30, pc.tX);
        Assert.Equal(31, pc.tY);
        Assert.Null(Panel_Map.Instance);
        Assert.False(pc.bAutomation);
    }

    [Fact]
    public void Overworld_ChestGivesItsAwardOnce()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold();
        Place(pc, 170, 37, RoleDir.down);
        Step("BtnDown");
        Assert.Equal(37, pc.tY);
        Step("BtnA", 30);
        Assert.NotNull(StandIn.FindActive("LabMsg"));
        // A notice: its one button gives the controls back.
        Assert.Null(StandIn.FindActive("BtnCancel"));
        Step("BtnAccept", 10);
        Assert.Equal(gold + 2, gd.GetGold());
        Assert.Equal(LoadState.DoNotLoad, gd.GetItemLoadData(1, MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2).loadState);
        Step("BtnDown");
        Assert.Equal(36, pc.tY);
    }

    [Fact]
    public void Overworld_RockSmashNeedsItem3046AndStonesArePushed()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        Place(pc, 172, 37, RoleDir.down);
        Step("BtnA", 10);
        Assert.Equal(Localization.Get("k111010"), Text("LabMsg"));
        Step("BtnAccept");
        gd.UpdateItemAmount(3046, 1);
        Step("BtnA", 10);
        Assert.Equal(Localization.Get("k111001"), Text("LabMsg"));
        Step("BtnAccept", 40);
        Assert.Equal(LoadState.DoNotLoad, gd.GetItemLoadData(2, MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2).loadState);
        Assert.False(pc.bAutomation);
        Step("BtnDown");
        Assert.Equal(36, pc.tY);

        // the stone at (176, 37) is pushed east by one tile per push
        Place(pc, 175, 37, RoleDir.right);
        Step("BtnRight", 20);
        Assert.Equal(175, pc.tX);
        Assert.NotNull(MapManager.Instance.GetMutObjCtrlInPoint(177, 37));
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(176, 37));
        Step("BtnRight");
        Assert.Equal(176, pc.tX);
    }

    [Fact]
    public void Overworld_HealingStationHealsOnConfirm()
    {
        PlayerControl pc = StartWorld();
        DaldedorData d = DataManager.I.currData.daldedors[0];
        d.health = 1;
        // The machine at (165, 36): one step down from the start, then face right.
        Step("BtnDown");
        Step("BtnRight");
        Assert.Equal(164, pc.tX);
        Assert.Equal(RoleDir.right, pc.roleDir);
        Step("BtnA", 10);
        Assert.Equal(Localization.Get("k8296"), Text("LabMsg"));
        // Nothing is healed before the answer, nor on cancel.
        Assert.Equal(1, d.health);
        Step("BtnCancel");
        Assert.Equal(1, d.health);
        Assert.NotNull(StandIn.FindActive("BtnA"));
        Step("BtnA", 10);
        Step("BtnAccept", 60);
        Assert.True(d.health > 1);
        Assert.Equal(Localization.Get("k8012"), Text("LabMsg"));
        Step("BtnAccept");
        Assert.False(pc.bAutomation);
    }

    [Fact]
    public void Overworld_SurfingNeedsItem3048()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        Place(pc, 164, 40, RoleDir.up);
        Step("BtnUp");
        Assert.Equal(40, pc.tY);
        Assert.Equal(Localization.Get("k111013"), Text("LabMsg"));
        Step("BtnAccept");
        gd.UpdateItemAmount(3048, 1);
        Step("BtnA", 10);
        Assert.Equal(Localization.Get("k111003"), Text("LabMsg"));
        Step("BtnAccept", 40);
        Assert.True(pc.bSwim);
        Assert.Equal(41, pc.tY);
        Assert.Equal(PlayState.swim, pc.playState);
        Step("BtnUp");
        Assert.Equal(42, pc.tY);
        Step("BtnDown");
        Step("BtnDown");
        Assert.Equal(40, pc.tY);
        Assert.False(pc.bSwim);

        // Every edge of the water is a shore: out to the west, the north and the east.
        Step("BtnUp", 30);
        Assert.True(pc.bSwim);
        Steps("BtnLeft", 5);
        Assert.Equal(159, pc.tX);
        Assert.False(pc.bSwim);
        Step("BtnRight", 30);
        Steps("BtnUp", 3);
        Assert.Equal(44, pc.tY);
        Assert.False(pc.bSwim);
        Step("BtnDown", 30);
        Steps("BtnRight", 11);
        Assert.Equal(171, pc.tX);
        Assert.False(pc.bSwim);
        Assert.Equal(PlayState.idle, pc.playState);
    }

    [Fact]
    public void Overworld_FishingFromTheShore()
    {
        PlayerControl pc = StartWorld();
        Place(pc, 164, 40, RoleDir.up);
        Assert.True(MapManager.Instance.AllowFishingAction());
        Place(pc, 164, 39, RoleDir.up);
        Assert.False(MapManager.Instance.AllowFishingAction());

        // The rod is in the chest west of the water; used from the bag on the shore, it bites after
        // four seconds, and A within the next second lands the area's fish.
        Place(pc, 159, 39, RoleDir.left);
        Step("BtnA", 30);
        Step("BtnAccept");
        Assert.Equal(1, DataManager.I.currData.GetItemAmount(3051));
        Step("BtnRight");
        Step("BtnUp");
        Assert.Equal(40, pc.tY);
        Step("BtnShow");
        Step("BtnBag");
        Panel_Backpack bag = Panel_Backpack.Instance;
        StandIn.Click(bag.selFordList[2].gameObject);
        StandIn.Click(bag.itemNodeList.Find(n => n.data != null && n.data.hashId == 3051).gameObject);
        StandIn.Frames(5);
        Assert.True(bag.btnUse.activeSelf);
        Step("btnUse");
        Assert.Equal(PlayState.fishing, pc.playState);
        StandIn.Frames(110);
        Step("BtnA");
        Says("k6004_0");
        Step("BtnNext", 30);
        Assert.True(BattleMgr.Instance.battling);
        Assert.Equal(10004, BattlePkm.GetAll(false)[0].hashId);
        Assert.True(TestWorld.FightToTheEnd());
        StandIn.Frames(30);
        Assert.Equal(PlayState.idle, pc.playState);
        Assert.NotNull(StandIn.FindActive("BtnA"));
    }

    /// <summary>A cast ended too early hands the direction pad and the A/B/Y buttons back, and the player walks on.</summary>
    [Fact]
    public void Overworld_FishingEndedTooEarlyGivesTheControlsBack()
    {
        PlayerControl pc = StartWorld();
        DataManager.I.currData.UpdateItemAmount(3051, 1);
        Place(pc, 164, 40, RoleDir.up);
        Step("BtnShow");
        Step("BtnBag");
        Panel_Backpack bag = Panel_Backpack.Instance;
        StandIn.Click(bag.selFordList[2].gameObject);
        StandIn.Click(bag.itemNodeList.Find(n => n.data != null && n.data.hashId == 3051).gameObject);
        Step("btnUse");
        Assert.Equal(PlayState.fishing, pc.playState);
        Step("BtnA");
        Says("k6002_0");
        Step("BtnNext", 30);
        Assert.Equal(PlayState.idle, pc.playState);
        Assert.NotNull(StandIn.FindActive("BtnA"));
        Assert.NotNull(StandIn.FindActive("BtnB"));
        Step("BtnRight");
        Assert.Equal(165, pc.tX);
    }

    /// <summary>The settings swap the pad for the joystick, whose drag steps the player along its longer axis.</summary>
    [Fact]
    public void Overworld_SettingsSwapThePadForTheJoystickThatWalks()
    {
        PlayerControl pc = StartWorld();
        Step("BtnShow");
        Step("BtnSetting");
        Step("Btn_Operate");
        Step("Btn_Return");
        Step("BtnShow");
        Assert.Null(StandIn.FindActive("BtnRight"));
        NGUIStandIn.Drag(StandIn.FindActive("Joystick"), new Vector2(60, 10));
        StandIn.Frames(15);
        Assert.Equal(165, pc.tX);
        Assert.Equal(37, pc.tY);
    }

    /// <summary>DevelopTest's F6 opens the exchange-reward panel without the controls; its close hands them back.</summary>
    [Fact]
    public void Overworld_ExchangeRewardPanelOfF6GivesTheControlsBackOnClose()
    {
        PlayerControl pc = StartWorld();
        StandIn.KeyDown(KeyCode.F6);
        StandIn.Frames(5);
        Assert.Null(StandIn.FindActive("BtnRight"));
        Step("btnClose");
        Assert.False(pc.bAutomation);
        Step("BtnRight");
        Assert.Equal(165, pc.tX);
    }

    [Fact]
    public void Overworld_AreaNPCsAreLoadedFromTheirViews()
    {
        PlayerControl pc = StartWorld();
        NPCBase trainer = RoleManager.Instance.GetNPCByNameKey(Trainer);
        Assert.NotNull(trainer);
        Assert.Equal(158, trainer.tX);
        Assert.Equal(20, trainer.tY);
        Assert.Equal(RoleDir.up, trainer.roleDir);
        Assert.True(trainer.gameObject.activeInHierarchy);
        Assert.Equal(4, trainer.GetComponent<FightSearch>().horizon);
        NPCBase blocker = RoleManager.Instance.GetNPCByNameKey(Blocker);
        Assert.Equal(RoleDir.up, blocker.roleDir);
        // roles block the way
        Place(pc, 158, 21, RoleDir.left);
        Step("BtnDown");
        Assert.Equal(21, pc.tY);
    }

    [Fact]
    public void Overworld_BlockerPushesThePlayerBack()
    {
        PlayerControl pc = StartWorld();
        NPCBase blocker = RoleManager.Instance.GetNPCByNameKey(Blocker);
        Place(pc, 140, 24, RoleDir.down);
        Step("BtnDown", 5);
        Assert.Equal(23, pc.tY);
        bool walkedUp = false, locked = false;
        bool said = false;
        for (int i = 0; i < 400 && !(said && blocker.tY == 20 && !pc.bAutomation); i++)
        {
            StandIn.Frame();
            walkedUp |= blocker.tY == 22;
            locked |= pc.bAutomation;
            // the blocker says why the way is shut before it steps the player back
            if (Typed("k40008_0"))
            {
                said = true;
                Step("BtnNext", 1);
            }
        }
        Assert.True(walkedUp);
        Assert.True(locked);
        Assert.True(said);
        Assert.Equal(24, pc.tY);
        Assert.Equal(20, blocker.tY);
        Assert.Equal(RoleDir.up, blocker.roleDir);
        Assert.False(pc.bAutomation);
    }

    [Fact]
    public void Overworld_PondCreatureBeatenTwiceFinishesMission2000AndLiftsTheBlocker()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        Mission m = MissionManager.Instance.GetMission(2000);
        // handed out when the doctor takes mission 1000 back
        m.SetState(Mission.PickUped);
        int gold = gd.GetGold();
        Place(pc, 171, 44, RoleDir.right);
        for (int won = 0; won < 2; won++)
        {
            // as the healing machine beside the door leaves the party
            gd.ResetAllHpAndPP();
            Step("BtnRight", 60);
            Assert.Equal(172, pc.tX);
            Assert.True(BattleMgr.Instance.battling);
            Assert.Equal(10001, BattlePkm.GetAll(false)[0].hashId);
            // its first move is the poison skill 1005
            Assert.True(TestWorld.RunUntil(() => TestWorld.Active("Skill0")));
            Step("Skill0", 2);
            Assert.True(TestWorld.RunUntil(() => TestWorld.Active("Skill0") || !BattleMgr.Instance.battling));
            Assert.Equal(AbnormalState.Poisoning, BattlePkm.GetAll(true, false, false)[0].abnormal);
            Assert.True(TestWorld.FightToTheEnd());
            if (TestWorld.Active("BtnAccept"))
                Step("BtnAccept");
            Step("BtnLeft");
        }
        Assert.Equal(Mission.Awarded, m.state);
        Assert.Equal(gold + 300, gd.GetGold());

        // the mission names the blocker: it is gone, and stays gone, and the way south is open
        Assert.False(RoleManager.Instance.GetNPCByNameKey(Blocker).gameObject.activeSelf);
        Assert.Equal(LoadState.DoNotLoad, gd.GetNPCLoadData(Blocker, GameAreaType.WO_T1_H4_L2).loadState);
        Place(pc, 140, 24, RoleDir.down);
        Steps("BtnDown", 5);
        Assert.Equal(19, pc.tY);
    }

    [Fact]
    public void Overworld_TrainerSeesThePlayerWalksUpAndStartsABattle()
    {
        PlayerControl pc = StartWorld();
        NPCBase trainer = RoleManager.Instance.GetNPCByNameKey(Trainer);
        Place(pc, 158, 26, RoleDir.down);
        Step("BtnDown", 5);
        Assert.Equal(25, pc.tY);
        StandIn.Frames(10);
        Assert.False(FightSearch.waiting);
        Step("BtnDown", 5);
        Assert.Equal(24, pc.tY);
        StandIn.Frames(10);
        Assert.True(FightSearch.waiting);
        StandIn.Frames(120);
        Assert.Equal(23, trainer.tY);
        Assert.Equal(RoleDir.down, pc.roleDir);
        // the trainer speaks before the battle, pays its award when beaten and speaks again after
        Says("k40005_0");
        Step("BtnNext", 20);
        Assert.True(BattleMgr.Instance.battling);
        int gold = DataManager.I.currData.GetGold();
        Assert.True(TestWorld.FightToTheEnd());
        Assert.Equal(gold + 200, DataManager.I.currData.GetGold());
        Says("k40006_0");
        Step("BtnNext", 20);
        Assert.Equal(NPCBattleState.DoNotBattle, DataManager.I.currData.GetNPCLoadData(Trainer).battleState);
    }

    [Fact]
    public void Overworld_RunAndBicycleButtons()
    {
        PlayerControl pc = StartWorld();
        Step("BtnB", 2);
        Assert.True(pc.bRun);
        Assert.NotNull(StandIn.FindActive("RunOn"));
        Step("BtnDown", 5);
        Assert.False(pc.bMove);
        Assert.Equal(36, pc.tY);
        Step("BtnY", 2);
        Assert.Equal(PlayState.bicycle_idle, pc.playState);
        Assert.False(pc.bRun);
        Assert.NotNull(StandIn.FindActive("BicycleOn"));
        Step("BtnY", 2);
        Assert.Equal(PlayState.idle, pc.playState);
        // no bicycle in the house
        Place(pc, 20, 10, RoleDir.up);
        TransferManager.Instance.SetArea(MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L1);
        Step("BtnY", 2);
        Assert.Equal(PlayState.idle, pc.playState);
    }

    static void Steps(string btn, int n)
    {
        for (int i = 0; i < n; i++)
            Step(btn, 10);
    }

    [Fact]
    public void Overworld_FirstStoryNpcInTheHouseHandsOutTheMissionShownInTheQuestLogAndTakesItBack()
    {
        PlayerControl pc = StartWorld();
        // through the door west of the start, then up to the NPC the new game places in the house
        Steps("BtnLeft", 3);
        StandIn.Frames(60);
        Assert.Equal(GameAreaType.WO_T1_H4_L1, TransferManager.Instance.currGameArea);
        Steps("BtnLeft", 11);
        Assert.Equal(11, pc.tX);
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10001");
        Assert.True(npc.gameObject.activeInHierarchy);
        Step("BtnA", 40);
        Assert.EndsWith("k40002_0", Text("LabDialog"));
        Assert.Equal(MissionState.Active, MissionManager.Instance.GetMission(1000).state);
        Step("BtnNext", 20);
        Assert.Equal(Mission.PickUped, MissionManager.Instance.GetMission(1000).state);
        // the mission's task sign goes over the doctor who gave it
        Assert.NotNull(npc.taskSign);
        Assert.Equal(TaskSignType.ContinueM, npc.loadData.taskSignType);

        Step("BtnShow");
        Step("BtnMission");
        UIMissionItem row = System.Array.Find(Object.FindObjectsOfType<UIMissionItem>(), r => r.missionId == 1000);
        Assert.NotNull(row);
        Assert.Contains(Localization.Get("k8211"), row.transform.Find("LabTitle").GetComponent<UILabel>().text);
        // it is selected, with its target and two awards; the side mission 2000's row, clicked, shows its own and one award
        Transform info = UISingleton<UIMissionMenu>.Instance.transform.Find("Root/Info");
        Assert.True(row.selected);
        Assert.Equal(MissionManager.Instance.GetMission(1000).GetTargetDesc(), info.Find("LabTarget").GetComponent<UILabel>().text);
        Assert.Equal(2, info.Find("TabAwards").childCount);
        UIMissionItem side = System.Array.Find(Object.FindObjectsOfType<UIMissionItem>(), r => r.missionId == 2000);
        StandIn.Click(side.gameObject);
        StandIn.Frames(2);
        Assert.True(side.selected);
        Assert.False(row.selected);
        Assert.Equal(UIMissionItem.PICKUPED, row.GetComponent<UISprite>().spriteName);
        Assert.Equal(MissionManager.Instance.GetMission(2000).GetTargetDesc(), info.Find("LabTarget").GetComponent<UILabel>().text);
        Assert.Equal(1, info.Find("TabAwards").childCount);

        // the same NPC (the mission's finish NPC) takes it back and pays its award
        Step("BtnBack");
        Step("BtnShow");
        int gold = DataManager.I.currData.GetGold();
        Step("BtnA", 40);
        Assert.EndsWith("k40003_0", Text("LabDialog"));
        Step("BtnNext", 20);
        Assert.Equal(Mission.Awarded, MissionManager.Instance.GetMission(1000).state);
        Assert.Equal(gold + 500, DataManager.I.currData.GetGold());
        Assert.Equal(TaskSignType.None, npc.loadData.taskSignType);
        // handing it in starts mission 2000; the doctor offers it no more and says its default line
        Assert.Equal(Mission.PickUped, MissionManager.Instance.GetMission(2000).state);
        Step("BtnA", 40);
        Assert.EndsWith("k40002_0", Text("LabDialog"));
        Step("BtnNext", 20);
        Assert.Equal(gold + 500, DataManager.I.currData.GetGold());
    }

    [Fact]
    public void Overworld_GrassEncounterIsWonByTheButtonsAndTheNextOneCaughtWithTheChestsBall()
    {
        PlayerControl pc = StartWorld();
        GameData gd = DataManager.I.currData;
        // the water starter of the walkthrough, a few levels up, so the fight cannot be lost to bad rolls
        gd.daldedors.Clear();
        gd.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(8));
        DaldedorData pkm = gd.daldedors[0];
        int oldExp = pkm.experience, oldLevel = pkm.level, oldEffort = pkm.struggling.Total();
        UnityEngine.Random.seed = 7;
        Steps("BtnUp", 2);
        Steps("BtnRight", 8);
        Assert.Equal(171, pc.tX);
        Assert.Equal(39, pc.tY);
        // the chest east of the path holds two balls
        Step("BtnA", 30);
        Step("BtnAccept");
        Assert.Equal(2, gd.GetItemAmount(3004));
        // up past the pond to the grass at (168..169, 44..45), where every step meets a creature
        Steps("BtnUp", 5);
        Steps("BtnLeft", 2);
        StandIn.Frames(60);
        Assert.Equal(169, pc.tX);
        Assert.True(BattleMgr.Instance.battling);
        // the main menu's button goes with the map for the battle
        Assert.Null(StandIn.FindActive("BtnShow"));
        // the log colours the player's side and the foe's
        Assert.StartsWith("[6dd5d4]", Text("LabBattleLog"));
        Assert.Contains("[ff9b43]", Text("LabBattleLog"));
        // each turn the first skill with PP left, until the result shows
        for (int turn = 0; turn < 12 && StandIn.FindActive("LabWinTitle") == null; turn++)
        {
            // of the turns' lines the log keeps the last six
            if (turn > 0)
                Assert.Equal(6, Text("LabBattleLog").Split('\n').Length);
            string skill = null;
            for (int i = 0; i < 4 && skill == null; i++)
            {
                GameObject row = StandIn.FindActive("Skill" + i);
                if (row != null && !row.GetComponent<UILabel>().text.Contains(" 0/"))
                    skill = row.name;
            }
            if (skill != null)
                Step(skill, 120);
            else
                StandIn.Frames(30);
        }
        Assert.Equal("Win", Text("LabWinTitle"));
        Step("BtnResultOk", 30);
        Assert.False(BattleMgr.Instance.battling);
        // the win pays experience and the foe's effort points; the battle HUD is gone
        Assert.True(pkm.level > oldLevel || pkm.experience > oldExp);
        Assert.True(pkm.struggling.Total() > oldEffort);
        Assert.False(Panel_Fighting.Instance.transform.Find("Root").gameObject.activeSelf);
        Assert.NotNull(StandIn.FindActive("BtnShow"));

        Step("BtnRight");
        Step("BtnLeft", 60);
        Assert.True(BattleMgr.Instance.battling);
        Step("BtnCatch");
        Step("Catch0", 120);
        Assert.Equal("Lv2", Text("LabCapLevel"));
        Step("BtnCapturedOk", 30);
        Assert.False(BattleMgr.Instance.battling);
        Assert.Equal(2, gd.daldedors.Count);
        Assert.Equal(10007, gd.daldedors[1].hashId);
        Assert.Equal(1, gd.GetItemAmount(3004));
    }
}
