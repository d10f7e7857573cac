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

    /// <summary>Title scene up, data tables extended by the test, a new game's data, then Play.</summary>
    static PlayerControl StartPlay(System.Action<FixedDataMar> addData = null, int frames = 40)
    {
        return StartPlayIn(addData, frames);
    }

    static PlayerControl StartPlayIn(System.Action<FixedDataMar> addData, int frames)
    {
        TestWorld.Start();
        Application.RegisterLogCallback((c, st, t) => { if (t != LogType.Log && !string.IsNullOrEmpty(st)) System.Console.WriteLine(st); });
        Application.LoadLevel("Start");
        // the transition quad lives from the title scene on (MapManager takes it in its Start)
        if (AreaTransition.Instance == null)
            StandIn.LoadView("AreaTransition");
        if (addData != null)
            addData(ProjFileManager.Instance.fixedDataMar);
        StandIn.Frames(20);
        TestWorld.Click("BtnNotice");
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Rival");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5));
        DoorPlateManager.currAreaStr = string.Empty;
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
    public void Overworld_PlayLoadedAgainKeepsOneSetOfNPCsAndObjects()
    {
        PlayerControl pc = StartWorld();
        EnsureMissions();
        Step("BtnDown");
        DataManager.I.currData.BeforeSave();
        Assert.Equal(36, DataManager.I.currData.y);
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        pc = PlayerControl.Instance;
        Assert.True(pc.bReady);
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

    // ---- data the overworld jobs read (added to the shared tables before the managers start)
    const string Trainer = "k19001";
    const string Blocker = "k19002";

    static List<MapPoint> Pts(int x, int y) { return new List<MapPoint>() { new MapPoint(x, y) }; }

    static void AddWorldData(FixedDataMar fdm)
    {
        List<TPTwain> tps; List<PassCheckNode> pcs; List<MSTwain> mss;
        fdm.GetTransferData(out tps, out pcs, out mss);
        if (tps.Exists(t => t.tpd1.gameArea == GameAreaType.WO_T1_H4_L2))
            return;
        tps.Add(new TPTwain()
        {
            tpd1 = new TPData() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2, points = Pts(162, 37), mLeaveDir = RoleDir.left, mEnterDir = RoleDir.left },
            tpd2 = new TPData() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L1, points = Pts(20, 10), mLeaveDir = RoleDir.down, mEnterDir = RoleDir.up },
        });
        mss.Add(new MSTwain()
        {
            msd1 = new MSData() { inArea = MapAreaType.TM_Wood, toArea = MapAreaType.TM_Water, gameArea = GameAreaType.WO_T1_H4_L2, points = Pts(166, 38), mLeaveDir = RoleDir.right, mEnterDir = RoleDir.left },
            msd2 = new MSData() { inArea = MapAreaType.TM_Water, toArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WA_T1, points = Pts(30, 30), mLeaveDir = RoleDir.up, mEnterDir = RoleDir.down },
        });
        List<FastTravelPoint> fts;
        fdm.GetFastTravelData(out fts);
        fts.Add(new FastTravelPoint() { mapArea = MapAreaType.TM_Water, gameArea = GameAreaType.WA_T1, roleDir = RoleDir.down, x = 30, y = 31 });
        fts.Add(new FastTravelPoint() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2, roleDir = RoleDir.down, x = 164, y = 37 });

        List<MutableObjData> mos = null;
        fdm.GetMutObjData(ref mos);
        MutableObjArea moa = new MutableObjArea() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2 };
        moa.mutObjList.Add(new MutableObjBase() { idInArea = 1, defX = 170, defY = 36, mType = MutObjType.Treasure, itemID = 9101, amount = 2 });
        moa.mutObjList.Add(new MutableObjBase() { idInArea = 2, defX = 172, defY = 36, mType = MutObjType.Smash });
        moa.mutObjList.Add(new MutableObjBase() { idInArea = 3, defX = 174, defY = 36, mType = MutObjType.Task, taskID = 9201 });
        moa.mutObjList.Add(new MutableObjBase() { idInArea = 4, defX = 176, defY = 37, mType = MutObjType.Push });
        MutableObjData mod = new MutableObjData() { mapArea = MapAreaType.TM_Wood };
        mod.areaDatas.Add(moa);
        mos.Add(mod);

        List<MoveCtrlNode> moves = null; List<NPCAreaData> npcs = null;
        fdm.GetRoleMarData(ref moves, ref npcs);
        NPCAreaData wood = npcs.Find(a => a.mapArea == MapAreaType.TM_Wood);
        wood.areaDatas.Add(new NPCArea()
        {
            gameArea = GameAreaType.WO_T1_H4_L2,
            npccDatas = new List<NPCCData>()
            {
                new NPCCData() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2, tX = 158, tY = 20, nameKey = Trainer,
                    roleFunType = RoleFunType.Fight, defDirection = RoleDir.up, horizon = 4, elvesIDs = new List<int>() { 1 },
                    awardDatas = new List<AwardData>(), extendData = new NPCExtendData(), defDialogDatas = new List<DefaultDialogBlock>() },
                new NPCCData() { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2, tX = 140, tY = 20, nameKey = Blocker,
                    roleFunType = RoleFunType.Blockade, blockadeDir = RoleDir.up, horizon = 3, elvesIDs = new List<int>(),
                    awardDatas = new List<AwardData>(), extendData = new NPCExtendData(), defDialogDatas = new List<DefaultDialogBlock>() },
            }
        });
    }

    /// <summary>The effect prefabs MapManager instantiates, from their views.</summary>
    static void SetEffects()
    {
        MapManager mm = MapManager.Instance;
        mm.excalmatoryMarkPre = Resources.Load<ExcalmatoryMark>("ExcalmatoryMark");
        mm.treasureChestEFPre = Resources.Load<TreasureChestEF>("TreasureChestEF");
        mm.grassEffectPre = Resources.Load<GrassEFControl>("GrassEF");
        mm.taskSign = Resources.Load<Transform>("TaskSign");
        typeof(FightSearch).GetProperty("waiting").GetSetMethod(true).Invoke(null, new object[] { false });
    }

    /// <summary>
    /// The stand-in's data loader skips every "type" key, also inside plain classes, so the area
    /// entries of PlayAreaData get their area from their Id here.
    /// </summary>
    static void FixAreaTypes()
    {
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        AreaDataMgr adm = (AreaDataMgr)typeof(AreaItemManager).GetField("mgr", flags).GetValue(MonoSingleton<AreaItemManager>.Instance);
        var items = (List<AreaItem>)typeof(AreaDataMgr).GetField("itemList", flags).GetValue(adm);
        GameAreaType[] byId = { GameAreaType.Undefined, GameAreaType.WO_T1_H4_L2, GameAreaType.WO_T1_H4_L1, GameAreaType.WA_T1, GameAreaType.WO_T1 };
        foreach (AreaItem it in items)
            if (it.type == GameAreaType.Undefined)
                it.type = byId[int.Parse(it.Id)];
    }

    static PlayerControl StartWorld()
    {
        PlayerControl pc = StartPlay(AddWorldData);
        SetEffects();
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

    [Fact]
    public void Overworld_DoorMovesPlayerToTheOtherAreaAndShowsItsName()
    {
        PlayerControl pc = StartWorld();
        FixAreaTypes();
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

    [Fact]
    public void Overworld_MapSwitchLoadsTheOtherMap()
    {
        PlayerControl pc = StartWorld();
        Step("BtnRight");
        Step("BtnUp");
        Step("BtnRight");
        Assert.Equal(166, pc.tX);
        Assert.Equal(38, pc.tY);
        Step("BtnRight", 300);
        Assert.Equal(MapAreaType.TM_Water, TransferManager.Instance.currMapArea);
        Assert.Equal(GameAreaType.WA_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(30, pc.tX);
        Assert.Equal(30, pc.tY);
        Assert.Equal(RoleDir.down, pc.roleDir);
        Assert.Equal("TM_Water", MapManager.Instance.currMap.eventMap.transform.parent.name.Replace("(Clone)", ""));
        Assert.False(pc.bTransfer);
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
        Step("1");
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
    public void Overworld_FastTravelWithinTheMapAndRespawnAtNearestBornPoint()
    {
        PlayerControl pc = StartWorld();
        bool done = false;
        MapManager.Instance.FastTravel(TransferManager.Instance.GetFastTravelPoint(MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2), null, () => done = true);
        StandIn.Frames(60);
        Assert.True(done);
        Place(pc, 168, 39, RoleDir.up);
        DataManager.I.currData.daldedors[0].health = 0;
        MapManager.Instance.ForceToBornPoint();
        StandIn.Frames(60);
        Assert.Equal(164, pc.tX);
        Assert.Equal(37, pc.tY);
        Assert.Equal(RoleDir.down, pc.roleDir);
        Assert.False(MapManager.goingToBornPoint);
        Assert.True(DataManager.I.currData.daldedors[0].health > 0);
    }

    static void EnsureMissions()
    {
        if (MissionManager.Instance == null)
        {
            GameObject go = new GameObject("MissionManager");
            MissionManager mm = go.AddComponent<MissionManager>();
            typeof(MissionManager).GetField("dataMgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(mm, Resources.Load<MissionDataMgr>("MissionDataMgr"));
        }
        var f = typeof(MissionDataMgr).GetField("awards", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        var mdm = Resources.Load<MissionDataMgr>("MissionDataMgr");
        var list = (List<MissionAward>)f.GetValue(mdm);
        if (list == null) { list = new List<MissionAward>(); f.SetValue(mdm, list); }
        if (!list.Exists(a => a.hashId == 9101))
            list.Add(new MissionAward() { awardType = AwardType.Gold, hashId = 9101, titleKey = "k80001", data = new List<int>() });
    }

    [Fact]
    public void Overworld_ChestGivesItsAwardOnce()
    {
        PlayerControl pc = StartWorld();
        EnsureMissions();
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold();
        Place(pc, 170, 37, RoleDir.down);
        Step("BtnDown");
        Assert.Equal(37, pc.tY);
        Step("BtnA", 30);
        Assert.NotNull(StandIn.FindActive("LabMsg"));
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
    public void Overworld_TaskPickupIsTakenWhenActive()
    {
        PlayerControl pc = StartWorld();
        EnsureMissions();
        GameData gd = DataManager.I.currData;
        // task objects start unloaded until their mission activates them
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(174, 36));
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2, 9201);
        StandIn.Frames(10);
        Assert.NotNull(MapManager.Instance.GetMutObjCtrlInPoint(174, 36));
        Place(pc, 174, 37, RoleDir.down);
        Step("BtnA", 10);
        Assert.Null(MapManager.Instance.GetMutObjCtrlInPoint(174, 36));
        Assert.Equal(LoadState.DoNotLoad, gd.GetItemLoadData(3, MapAreaType.TM_Wood, GameAreaType.WO_T1_H4_L2).loadState);
    }

    [Fact]
    public void Overworld_HealingStationHealsOnConfirm()
    {
        PlayerControl pc = StartWorld();
        DaldedorData d = DataManager.I.currData.daldedors[0];
        d.health = 1;
        Place(pc, 165, 37, RoleDir.down);
        Step("BtnA", 10);
        Assert.Equal(Localization.Get("k8296"), Text("LabMsg"));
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
    }

    [Fact]
    public void Overworld_FishingFromTheShore()
    {
        PlayerControl pc = StartWorld();
        Place(pc, 164, 40, RoleDir.up);
        Assert.True(MapManager.Instance.AllowFishingAction());
        Place(pc, 164, 39, RoleDir.up);
        Assert.False(MapManager.Instance.AllowFishingAction());
        Place(pc, 164, 40, RoleDir.up);
        pc.ChangePlayState(PlayState.fishing);
        bool finished = false;
        pc.fishingfinish = () => finished = true;
        pc.ChangePlayState(PlayState.fishing_finish);
        StandIn.Frames(30);
        Assert.True(finished);
        Assert.Null(pc.fishingfinish);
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
        for (int i = 0; i < 150; i++)
        {
            StandIn.Frame();
            walkedUp |= blocker.tY == 22;
            locked |= pc.bAutomation;
        }
        Assert.True(walkedUp);
        Assert.True(locked);
        Assert.Equal(24, pc.tY);
        Assert.Equal(20, blocker.tY);
        Assert.Equal(RoleDir.up, blocker.roleDir);
        Assert.False(pc.bAutomation);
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
        Assert.True(BattleMgr.Instance.battling);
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

    [Fact]
    public void Overworld_WindCityLiftSetsTheFloor()
    {
        StartWorld();
        Panel_WindCityPlay lift = null;
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_WindCity, (go) => lift = go.GetComponent<Panel_WindCityPlay>());
        StandIn.Frames(5);
        Assert.NotNull(lift);
        bool closed = false;
        lift.Show(() => closed = true);
        Step("BtnFloor2");
        Assert.True(closed);
        Assert.Equal(2, DataManager.I.currData.currentFloor_windCity);
        Assert.Null(StandIn.FindActive("Panel_WindCity"));
        Assert.Equal(2, MonoSingleton<UsePointManager>.Instance.GetFloor(GameAreaType.WI_T2_H5_L1));
        Assert.Equal(GameAreaType.WI_T2, MonoSingleton<UsePointManager>.Instance.GetPoint(1).area);
    }
}
