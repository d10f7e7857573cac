using UnityEngine;
using Xunit;

/// <summary>
/// The map-tile jobs of the shipped map (assets/views/TM_Wood.json): from a new game's start (164, 37) the
/// player walks with the D-pad to the "game corner" on row 35 west of the start (layer 8 event tiles on
/// walls, asked with A from row 36 facing down).
/// Corner, x = 160..149: slot machine 50, five-colour bead 51, dig the chest 52, shop counter 64,
/// LAN system 63, celestial challenge 68 (Wood, no gate), chaos streak battle 80, and the other celestial
/// challenges 66 (Fire), 67 (Water), 69 (Wind), 70 (Machine), 71 (Thunder).
/// </summary>
public class MapTileTests
{
    static PlayerControl NewGame()
    {
        TestWorld.NewGame();
        PlayerControl pc = TestWorld.EnterPlay();
        Assert.Equal(164, pc.tX);
        Assert.Equal(37, pc.tY);
        return pc;
    }

    static void Press(string btn, int frames = 15)
    {
        TestWorld.Click(btn, frames);
    }

    /// <summary>From the start: one step down, then west along row 36 to x, then face down at the tile of row 35.</summary>
    static PlayerControl WalkToCorner(int x)
    {
        PlayerControl pc = NewGame();
        Press("BtnDown");
        for (int i = 164; i > x; i--)
            Press("BtnLeft");
        Press("BtnDown");
        Assert.Equal(x, pc.tX);
        Assert.Equal(36, pc.tY);
        Assert.Equal(RoleDir.down, pc.roleDir);
        return pc;
    }

    /// <summary>A, then the panel the tile's job opens (it was not up before).</summary>
    static GameObject AskFor(string name)
    {
        Assert.Null(StandIn.FindActive(name));
        Press("BtnA");
        return Panel(name);
    }

    static GameObject Panel(string name)
    {
        GameObject go = StandIn.FindActive(name);
        Assert.True(go != null, "no active panel " + name);
        return go;
    }

    [Fact]
    public void MapTile_GameCenterTilesOpenTheirGames()
    {
        PlayerControl pc = WalkToCorner(160);
        Assert.False(UISingleton<Panel_Money>.Instance.root.activeSelf);
        Assert.NotNull(AskFor("Panel_SlotMachine"));
        Assert.True(UISingleton<Panel_Money>.Instance.root.activeSelf);
        Press("returnbtn");
        Assert.False(UISingleton<Panel_Money>.Instance.root.activeSelf);
        Assert.Null(StandIn.FindActive("Panel_SlotMachine"));
        Press("BtnLeft");
        Press("BtnDown");
        Assert.Equal(159, pc.tX);
        Assert.NotNull(AskFor("Panel_FiveColorBead"));
        // The money bar's diamond button takes the player to the shop and releases the bead panel.
        Press("BtnToBuyDiamond");
        Assert.Null(Object.FindObjectOfType<FiveColorBead>());
        Assert.NotNull(Panel_Mall.Instance);
        Press("btn_back");
        Assert.Null(Panel_Mall.Instance);
        Press("BtnLeft");
        Press("BtnDown");
        // Dig the chest: each dig costs 20 gold and shows the distance to the chest or, on it, pays tickets.
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(2000 - gd.GetGold());
        UnityEngine.Random.seed = 11;
        GameObject go = AskFor("Panel_DigTheChest");
        Assert.Equal("0/3", go.transform.Find("root/digChestCountlab").GetComponent<UILabel>().text);
        int tickets = gd.GetGameCenterTicket();
        int digs = 0;
        bool found = false;
        for (int i = 0; i < 66 && !found; i++)
        {
            GameObject cell = go.transform.Find("root/b" + i).gameObject;
            StandIn.Click(cell);
            StandIn.Frames(40);
            digs++;
            Assert.Equal(2000 - 20 * digs, gd.GetGold());
            found = cell.GetComponent<UISprite>().spriteName == "4x4A";
            if (!found)
                Assert.InRange(int.Parse(cell.GetComponentInChildren<UILabel>().text), 1, 10);
        }
        Assert.True(found);
        Press("BtnAccept");
        Assert.Equal(":1/3", go.transform.Find("root/digChestCountlab").GetComponent<UILabel>().text);
        Assert.Contains(gd.GetGameCenterTicket() - tickets, new[] { 5, 10, 15, 20 });
        // A dug cell is not dug again.
        StandIn.Click(go.transform.Find("root/b0").gameObject);
        StandIn.Frames(40);
        Assert.Equal(2000 - 20 * digs, gd.GetGold());
    }

    [Fact]
    public void MapTile_ShopCounterOpensTheMall()
    {
        WalkToCorner(157);
        Assert.NotNull(AskFor("panel_Mall"));
    }

    [Fact]
    public void MapTile_LanSystemSavesAndLoadsTheLanScene()
    {
        WalkToCorner(156);
        Press("BtnA");
        UIConfirmationBox box = UISingleton<UIConfirmationBox>.Instance;
        Assert.True(box.root.activeSelf);
        Assert.Equal(Localization.Get("k5015"), Panel("LabMsg").GetComponent<UILabel>().text);
        StandIn.Click(box.BtnAccept);
        for (int i = 0; i < 200 && Application.loadedLevelName != "LanSys"; i++)
            StandIn.Frame();
        StandIn.Frames(10);
        Assert.Equal("LanSys", Application.loadedLevelName);
        Assert.NotNull(Object.FindObjectOfType<UILanSystem>());
    }

    /// <summary>
    /// The Wood challenge: inspiring costs diamonds (the mall is offered when they are short), storage opens from it
    /// with the money bar and comes back, and its won battle sets the challenge flags and gives the creature.
    /// </summary>
    [Fact]
    public void MapTile_CelestialChallengeOpensTheWoodChallenge()
    {
        WalkToCorner(155);
        GameData gd = DataManager.I.currData;
        DaldedorData pkm = gd.daldedors[0];
        pkm.level = 100;
        pkm.struggling.attack = 252;
        pkm.individual.attack = 31;
        pkm.ResetHpAndPP();
        gd.ChangeDiamond(50 - gd.GetDiamond());
        GameObject p = AskFor("Panel_CelestialMonstersChallange");
        Assert.NotNull(p.GetComponent<Panel_CelestialMonstersChallange>());
        bool wood = false;
        foreach (UISprite s in p.GetComponentsInChildren<UISprite>(true))
            wood |= s.spriteName == "WoodTitleLab";
        Assert.True(wood, "not the Wood challenge");

        Assert.Equal("[b]0%[/b]", Panel("currentUpAttributeLab").GetComponent<UILabel>().text);
        Press("inspireBtn");
        Assert.Equal(30, gd.GetDiamond());
        Assert.Equal(1, gd.woodInspire);
        Assert.Equal("[b]5%[/b]", Panel("currentUpAttributeLab").GetComponent<UILabel>().text);
        Press("inspireBtn");
        Assert.Equal(2, gd.woodInspire);
        Assert.Equal("[b]10%[/b]", Panel("currentUpAttributeLab").GetComponent<UILabel>().text);
        Press("inspireBtn");
        Assert.Equal(10, gd.GetDiamond());
        Assert.Equal(Localization.Get("k8009"), Panel("LabMsg").GetComponent<UILabel>().text);
        Press("BtnCancel", 5);

        gd.allowOpenStoreInBag = true;
        gd.store.Add(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(3));
        Press("pokeStoreBtn");
        Assert.False(p.activeSelf);
        Assert.True(UISingleton<Panel_Money>.Instance.root.activeSelf);
        StandIn.Click(UISingleton<UIStoreMenu>.Instance.transform.Find("root/btnBack").gameObject);
        StandIn.Frames(5);
        Assert.True(p.activeSelf);
        Assert.False(UISingleton<Panel_Money>.Instance.root.activeSelf);

        UnityEngine.Random.seed = 11;
        Press("beginChallange", 10);
        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        Assert.True(TestWorld.FightToTheEnd(), "battle did not end");
        Assert.True(gd.isChallangeWoodCelestialMonster);
        Assert.Equal(1, gd.challangeCelestialMonsterCount);
        // The won creature is the one whose flag the code checks for wood (BattleMgr.GetCelestial).
        Assert.Contains(gd.daldedors, d => d.hashId == 10073);
        Assert.True(pkm.IsFullHpAndPP());
    }

    /// <summary>
    /// West of the chaos battle, x = 153..149: each gated challenge refuses until the one before it is won
    /// (MapManager.CelestialMonsterChallange), the Machine one opens, and Thunder asks for all five creatures.
    /// </summary>
    [Fact]
    public void MapTile_OtherCelestialChallengesRefuseUntilTheirGateOrOpen()
    {
        PlayerControl pc = WalkToCorner(153);
        foreach (string refusal in new[] { "k6076", "k6077", "k6078" })
        {
            Press("BtnA");
            Assert.Equal(Localization.Get(refusal), Panel("LabMsg").GetComponent<UILabel>().text);
            Press("BtnAccept");
            Press("BtnLeft");
            Press("BtnDown");
        }
        Assert.Equal(150, pc.tX);
        GameObject p = AskFor("Panel_CelestialMonstersChallange");
        Assert.Equal(Localization.Get("k60089"), p.transform.Find("celestialMonsterNameLab").GetComponent<UILabel>().text);
        GameUIControl.Instance.DeletePanel(p);
        StandIn.Frames(5);
        Press("BtnLeft");
        Press("BtnDown");
        Press("BtnA");
        Assert.True(TestWorld.RunUntil(() => TestWorld.Active("LabDialog") && Panel("LabDialog").GetComponent<UILabel>().text.Contains("k40345_0"), 200));
    }

    /// <summary>
    /// The chaos streak's start panel refuses a party short of three level-60 creatures, draws both teams, rerolls
    /// them for gold or (with a special creature first) diamonds, offers the mall when the gold is short, and starts the battle.
    /// </summary>
    [Fact]
    public void MapTile_ChaosStreakBattleOpensItsStartPanel()
    {
        WalkToCorner(154);
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(600 - gd.GetGold());
        gd.ChangeDiamond(10 - gd.GetDiamond());
        UnityEngine.Random.seed = 11;
        GameObject p = AskFor("Panel_DaldedorChoasBattleStart");
        Assert.True(p.transform.Find("UI1").gameObject.activeSelf);
        Assert.False(p.transform.Find("UI2").gameObject.activeSelf);
        // the first win of a streak has its reward row
        Assert.Contains(4001, MonoSingleton<DaldedorChoasBattleMgr>.Instance.GetReward(1).id);

        Press("gotoChoasbattleBtn");
        Assert.Equal(Localization.Get("k5207"), Panel("LabMsg").GetComponent<UILabel>().text);
        Press("BtnAccept");
        gd.daldedors[0].level = 60;
        for (int i = 0; i < 2; i++)
            gd.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(60));
        Press("gotoChoasbattleBtn");
        Panel("UI2");
        StandIn.Frames(70);
        Panel("UI3");
        Assert.NotEqual(string.Empty, Panel("selfPokeAttribute0").GetComponent<UISprite>().spriteName);
        Assert.NotEqual(string.Empty, Panel("enemyPokeAttribute2").GetComponent<UISprite>().spriteName);
        Press("goldRefreshBtn");
        Assert.Equal(100, gd.GetGold());
        Press("diamondRefreshBtn");
        Assert.Equal(0, gd.GetDiamond());
        Press("goldRefreshBtn");
        Assert.Equal(100, gd.GetGold());
        Assert.Equal(Localization.Get("k5209"), Panel("LabMsg").GetComponent<UILabel>().text);
        Press("BtnCancel", 5);

        Press("battleStartBtn", 10);
        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        Assert.Null(Object.FindObjectOfType<Panel_DaldedorChoasBattleStart>());
        Assert.Equal(3, BattlePkm.GetAll(true).Count);
        Assert.InRange(BattlePkm.GetAll(true)[0].hashId, 4029, 4032);
    }

    /// <summary>
    /// The water city's gate (layer 9 code 30 at (30, 28) of TM_Water, two steps south of the arrival from
    /// TM_Wood): MapManager.OpenLevel puts GetAwardsManager.CheckPoint on the tile and loads Panel_RemovStar,
    /// whose exit sends the player back off the gate until the puzzle is solved.
    /// </summary>
    [Fact]
    public void MapTile_WaterCityGateOpensTheBlockPuzzle()
    {
        PlayerControl pc = NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeDiamond(20 - gd.GetDiamond());
        Press("BtnRight");
        Press("BtnUp");
        Press("BtnRight");
        Press("BtnRight", 300);
        Assert.Equal(MapAreaType.TM_Water, TransferManager.Instance.currMapArea);
        Assert.Equal(30, pc.tX);
        Assert.Equal(30, pc.tY);
        Assert.False(gd.GetPassState(MapAreaType.TM_Water));
        Press("BtnDown");
        Assert.Null(StandIn.FindActive("Panel_RemovStar"));
        Press("BtnDown");
        Assert.Equal(28, pc.tY);
        Panel("Panel_RemovStar");
        Assert.NotNull(MonoSingleton<UIRemoveGame>.Instance);
        // A quick pass for ten diamonds shows the hints; leaving unsolved steps the player back off the gate.
        Assert.Equal("4", Panel("stepLabel").GetComponent<UILabel>().text);
        Press("quickPassBtn");
        Press("BtnAccept");
        Assert.Equal(10, gd.GetDiamond());
        Assert.True(StandIn.FindActive("TipLeft") != null || StandIn.FindActive("TipRight") != null);
        Press("exitBtn", 30);
        Assert.Null(Object.FindObjectOfType<UIRemoveGame>());
        Assert.Equal(29, pc.tY);
        // Back on the gate, the four hinted drags clear the board and pass the city.
        Press("BtnDown");
        Panel("Panel_RemovStar");
        DragRight(2, 1);
        Assert.Equal("3", Panel("stepLabel").GetComponent<UILabel>().text);
        DragRight(1, 3);
        DragRight(0, 1);
        Assert.False(gd.GetPassState(MapAreaType.TM_Water));
        DragRight(3, 1);
        Assert.True(TestWorld.RunUntil(() => gd.GetPassState(MapAreaType.TM_Water), 300));
        Assert.Empty(Object.FindObjectsOfType<RemoveBlock>());
        Press("BtnAccept");
        Assert.Null(Object.FindObjectOfType<UIRemoveGame>());
    }

    /// <summary>The block at (row, column) of the block puzzle, dragged one cell to the right as NGUI raises a drag.</summary>
    static void DragRight(int row, int column)
    {
        RemoveBlock block = System.Array.Find(Object.FindObjectsOfType<RemoveBlock>(), b => b.row == row && b.column == column);
        Assert.NotNull(block);
        NGUIStandIn.Drag(block.gameObject, new Vector2(60, 0));
        StandIn.Frames(30);
    }

    /// <summary>
    /// From the start east along row 37 to the map switch at x (167 machine city, 168 fire city, 169 wind city),
    /// then down through it onto the other map.
    /// </summary>
    static PlayerControl WalkToCity(int x, MapAreaType map)
    {
        PlayerControl pc = NewGame();
        for (int i = 164; i < x; i++)
            Press("BtnRight");
        Assert.Equal(x, pc.tX);
        Press("BtnDown", 300);
        Assert.Equal(map, TransferManager.Instance.currMapArea);
        Assert.False(pc.bTransfer);
        return pc;
    }

    /// <summary>The fire city's gate (layer 9 code 30 at (10, 13) of TM_Fire), three steps south of the arrival, opens the brain game.</summary>
    [Fact]
    public void MapTile_FireCityGateOpensTheBrainGame()
    {
        PlayerControl pc = WalkToCity(168, MapAreaType.TM_Fire);
        Assert.Equal(10, pc.tX);
        Assert.Equal(16, pc.tY);
        Press("BtnDown");
        Press("BtnDown");
        Assert.Null(StandIn.FindActive("Panel_BrainGame"));
        Press("BtnDown");
        Assert.Equal(13, pc.tY);
        Assert.NotNull(Panel("Panel_BrainGame").GetComponent<BrainGame>());
        // A quick pass for ten diamonds shows the tips; the hinted presses solve the gate.
        GameData gd = DataManager.I.currData;
        gd.ChangeDiamond(15 - gd.GetDiamond());
        Assert.Equal(7, gd.brainGameData.Count);
        Press("QuickPass_btn");
        Press("BtnAccept");
        Assert.Equal(5, gd.GetDiamond());
        Panel("Tips");
        foreach (int step in new[] { 4, 2, 1, 3, 5, 6, 4, 2, 0, 1, 3, 5, 4, 2, 3 })
        {
            Assert.False(gd.isPassFireCity);
            Press("block" + step, 2);
        }
        Assert.True(gd.isPassFireCity);
        StandIn.Frames(2);
        Assert.Null(Object.FindObjectOfType<BrainGame>());
    }

    /// <summary>West of the gate's row, the fire city's villager k12131 at (10, 10) speaks its default line.</summary>
    [Fact]
    public void MapTile_FireCityVillagerSpeaks()
    {
        PlayerControl pc = WalkToCity(168, MapAreaType.TM_Fire);
        Press("BtnRight");
        for (int i = 0; i < 5; i++)
            Press("BtnDown");
        Press("BtnLeft");
        Press("BtnDown");
        Assert.Equal(10, pc.tX);
        Assert.Equal(11, pc.tY);
        Assert.Null(StandIn.FindActive("Panel_BrainGame"));
        Press("BtnA");
        Assert.True(TestWorld.RunUntil(() => TestWorld.Active("LabDialog") && Panel("LabDialog").GetComponent<UILabel>().text.Contains("k40009_0"), 200));
    }

    /// <summary>The wind city's lift (layer 9 code 30 at (10, 6) of TM_Wind), three steps south of the arrival.</summary>
    [Fact]
    public void MapTile_WindCityLiftOpensTheFloorPanel()
    {
        PlayerControl pc = WalkToCity(169, MapAreaType.TM_Wind);
        Assert.Equal(GameAreaType.WI_T2, TransferManager.Instance.currGameArea);
        Press("BtnDown");
        Press("BtnDown");
        Assert.Null(StandIn.FindActive("Panel_WindCity"));
        Press("BtnDown");
        Assert.Equal(6, pc.tY);
        Panel("Panel_WindCity");
        Press("BtnFloor2");
        Assert.Null(StandIn.FindActive("Panel_WindCity"));
        Assert.Equal(2, DataManager.I.currData.currentFloor_windCity);
        // The second floor's use point: (10, 5) of its own area.
        Assert.True(TestWorld.RunUntil(() => !pc.bTransfer, 600), "still moving floors");
        Assert.Equal(GameAreaType.WI_T2_H5_L1, TransferManager.Instance.currGameArea);
        Assert.Equal(10, pc.tX);
        Assert.Equal(5, pc.tY);

        // Up on the lift again to the third floor (a use point of its own), and back down from its lift.
        Press("BtnUp");
        Press("BtnFloor3", 60);
        Assert.Equal(3, DataManager.I.currData.currentFloor_windCity);
        Assert.Equal(20, pc.tX);
        Assert.Equal(5, pc.tY);
        Assert.Equal(GameAreaType.WI_T2_H5_L1, TransferManager.Instance.currGameArea);
        Press("BtnUp");
        Press("BtnFloor1", 60);
        Assert.Equal(10, pc.tX);
        Assert.Equal(GameAreaType.WI_T2, TransferManager.Instance.currGameArea);
    }

    /// <summary>The machine city's switch lands in the tower yard (139, 118); up to the stairs (139, 124) opens the tower menu and its exchange.</summary>
    [Fact]
    public void MapTile_MachineCityStairsOpenTheTower()
    {
        PlayerControl pc = WalkToCity(167, MapAreaType.TM_Machinery);
        Assert.Equal(GameAreaType.MA_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(139, pc.tX);
        Assert.Equal(118, pc.tY);
        for (int y = 119; y <= 123; y++)
            Press("BtnUp");
        Assert.Null(UISingleton<UITimeSpace>.Instance);
        GameData gd = DataManager.I.currData;
        gd.tsLayerData.maxLayer = 6;
        gd.UpdateItemAmount(3101, 12);
        Press("BtnUp", 30);
        Assert.Equal(124, pc.tY);
        Assert.NotNull(UISingleton<UITimeSpace>.Instance);
        // The level screen lists the first layer and the highest reached; its exchange trades the tower's fragments.
        GameObject ts = UISingleton<UITimeSpace>.Instance.gameObject;
        Assert.Equal("1", ts.transform.Find("root/lv0/labNum").GetComponent<UILabel>().text);
        Assert.Equal("6", ts.transform.Find("root/lv1/labNum").GetComponent<UILabel>().text);
        Assert.Equal(string.Empty, ts.transform.Find("root/lv2/labNum").GetComponent<UILabel>().text);
        Press("btnExchange", 10);
        GameObject ex = Panel_ST_Exchange.Instance.gameObject;
        Assert.Equal("[b]12", ex.transform.Find("root/lab_Amount").GetComponent<UILabel>().text);
        int balls = gd.GetItemAmount(3001);
        StandIn.Click(ex.GetComponentInChildren<ST_Exchange_Element>().transform.Find("btn_Exchange").gameObject);
        Assert.Equal(balls + 1, gd.GetItemAmount(3001));
        Assert.Equal(10, gd.GetItemAmount(3101));
        // The creature at the top costs 10 fragments.
        int owned = gd.daldedors.Count + gd.store.Count;
        StandIn.Click(ex.transform.Find("root/btn_Exchange").gameObject);
        StandIn.Frames(10);
        Assert.Equal(owned + 1, gd.daldedors.Count + gd.store.Count);
        Assert.Equal(0, gd.GetItemAmount(3101));
        Assert.Equal("[b]0", ex.transform.Find("root/lab_Amount").GetComponent<UILabel>().text);
    }
}
