using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// Mini-games: the animal lock, the digit lock, the quiz and the time-space tower (enter a layer, a battle
/// layer, a chest layer, the revive offer and the way out) and the game corner's celestial challenges.
/// </summary>
public class MiniGameTests
{
    /// <summary>The title scene, a new game with one creature, then the Play scene (at a given place, as a
    /// loaded save puts the player there).</summary>
    static DaldedorData NewGame(System.Func<FastTravelPoint> place = null)
    {
        DaldedorData pkm = TestWorld.NewGame();
        if (place != null)
        {
            FastTravelPoint at = place();
            GameData gd = DataManager.I.currData;
            gd.mapType = at.mapArea;
            gd.areaType = at.gameArea;
            gd.x = at.x;
            gd.y = at.y;
            gd.direction = at.roleDir;
        }
        TestWorld.EnterPlay(45);
        return pkm;
    }

    /// <summary>Loads a panel from its bundle and hands it to GameUIControl, as GameUIControl.LoadUI does for a named panel.</summary>
    static GameObject OpenPanel(string name, int frames = 1)
    {
        GameObject loaded = null;
        LoadResourceManager.Instance.LoadObject(name + ".unity3d", name, go =>
        {
            go.name = name;
            GameUIControl.Instance.AddPanel(go, false);
            loaded = go;
        });
        Assert.True(RunUntil(() => loaded != null, 30), "view not loaded: " + name);
        StandIn.Frames(frames);
        return loaded;
    }

    static void Click(GameObject go, int frames = 5)
    {
        Assert.True(go != null && go.activeInHierarchy, "not clickable: " + (go == null ? "null" : go.name));
        StandIn.Click(go);
        StandIn.Frames(frames);
    }

    static GameObject Find(GameObject root, string path)
    {
        Transform t = root.transform.Find(path);
        Assert.True(t != null, "no " + path);
        return t.gameObject;
    }

    static string Text(GameObject root, string path)
    {
        return Find(root, path).GetComponent<UILabel>().text;
    }

    static void AcceptBox(int frames = 5)
    {
        UIConfirmationBox box = UISingleton<UIConfirmationBox>.Instance;
        Assert.True(box.root.activeSelf, "no confirmation box");
        Click(box.BtnAccept, frames);
    }

    static void CancelBox(int frames = 5)
    {
        Assert.True(UISingleton<UIConfirmationBox>.Instance.root.activeSelf, "no confirmation box");
        TestWorld.Click("BtnCancel", frames);
    }

    static int ShownSymbol(GameObject panel, int block)
    {
        int shown = -1;
        for (int s = 0; s < 4; s++)
        {
            if (Find(panel, "Block" + block + "/Sprite" + s).activeSelf)
            {
                Assert.Equal(-1, shown);
                shown = s;
            }
        }
        return shown;
    }

    [Fact]
    public void MiniGame_AnimalLockOpensTheChestOnlyForLionRabbitDuckDog()
    {
        NewGame();
        UnityEngine.Random.seed = 5;
        // A wrong code closes the panel at once.
        GameObject go = OpenPanel("Panel_AnimalLock");
        bool? result = null;
        go.GetComponent<Panel_AnimalLock>().End = ok => result = ok;
        StandIn.Frames(2);
        int start = ShownSymbol(go, 0);
        for (int b = 1; b < 4; b++) Assert.Equal(start, ShownSymbol(go, b));
        Click(Find(go, "ConfirmBtn"), 2);
        Assert.False(result.Value);
        Assert.Null(Object.FindObjectOfType<Panel_AnimalLock>());

        go = OpenPanel("Panel_AnimalLock");
        result = null;
        go.GetComponent<Panel_AnimalLock>().End = ok => result = ok;
        StandIn.Frames(2);
        // Each click turns the block one symbol on: Lion, Rabbit, Duck, Dog, Lion...
        for (int b = 0; b < 4; b++)
        {
            while (ShownSymbol(go, b) != b)
            {
                int before = ShownSymbol(go, b);
                Click(Find(go, "Block" + b), 15);
                Assert.Equal((before + 1) % 4, ShownSymbol(go, b));
            }
        }
        Click(Find(go, "ConfirmBtn"), 2);
        Assert.True(Find(go, "BoxClose").activeSelf);
        Assert.Null(result);
        StandIn.Frames(20);
        Assert.True(Find(go, "BoxOpen").activeSelf);
        Assert.False(Find(go, "BoxClose").activeSelf);
        StandIn.Frames(35);
        Assert.True(result.Value);
        Assert.Null(Object.FindObjectOfType<Panel_AnimalLock>());
    }

    [Fact]
    public void MiniGame_DigitLockComparesTheEnteredDigitsWithTheCode()
    {
        NewGame();
        GameObject go = OpenPanel("Panel_Numerical_decryption");
        Assert.False(Find(go, "root").activeSelf);
        bool? result = null;
        Panel_Numerical_decryption.Instance.ShowUI("3510", ok => result = ok);
        StandIn.Frames(1);
        Assert.True(Find(go, "root").activeSelf);
        Assert.False(Find(go, "root/root2/nums/num0/lab").activeSelf);
        Click(Find(go, "root/root2/btns/btn3"));
        Click(Find(go, "root/root2/btns/btn5"));
        Click(Find(go, "root/root2/btns/btn10"));
        Assert.Equal("3", Text(go, "root/root2/nums/num0/lab"));
        Assert.Equal("10", Text(go, "root/root2/nums/num2/lab"));
        Assert.False(Find(go, "root/root2/nums/num3/lab").activeSelf);
        Click(Find(go, "root/root2/btn_confrim"), 2);
        Assert.True(result.Value);
        Assert.False(Find(go, "root/root2").activeSelf);
        Assert.True(Find(go, "root/ps").GetComponent<ParticleSystem>().isPlaying);
        StandIn.Frames(30);
        Assert.Null(Panel_Numerical_decryption.Instance);
        Assert.Null(Object.FindObjectOfType<Panel_Numerical_decryption>());

        // A wrong code answers false and the panel goes at once.
        go = OpenPanel("Panel_Numerical_decryption");
        result = null;
        Panel_Numerical_decryption.Instance.ShowUI("3510", ok => result = ok);
        StandIn.Frames(1);
        Click(Find(go, "root/root2/btns/btn3"));
        Click(Find(go, "root/root2/btns/btn1"));
        Click(Find(go, "root/root2/btn_confrim"), 2);
        Assert.False(result.Value);
        Assert.Null(Object.FindObjectOfType<Panel_Numerical_decryption>());
    }

    [Fact]
    public void MiniGame_QuizPaysGoldAndExpForFiveOrMoreAndListsTheAwards()
    {
        NewGame();
        UnityEngine.Random.seed = 3;
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold();
        int exp = gd.exp;
        GameUIControl.Instance.NotAllowControl();
        GameObject go = OpenPanel("UIAnswerQuestion", 2);
        Click(Find(go, "one/start"));
        Assert.True(Find(go, "two").activeSelf);
        var asked = new HashSet<string>();
        for (int n = 1; n <= 6; n++)
        {
            Assert.Equal(n.ToString(), Text(go, "two/number"));
            string q = Text(go, "two/question");
            Assert.StartsWith("aq", q);
            asked.Add(q);
            string right = null;
            string wrong = null;
            foreach (string x in new[] { "A", "B", "C", "D" })
            {
                if (Text(go, "two/" + x + "/lab") == q + "_a") right = x; else wrong = x;
            }
            Assert.NotNull(right);
            // Five right answers, then a wrong one ends the run with six questions asked.
            Click(Find(go, "two/" + (n < 6 ? right : wrong)));
        }
        Assert.Equal(6, asked.Count);
        Assert.False(Find(go, "two").activeSelf);
        Assert.True(Find(go, "endObj/yesObj").activeSelf);
        Assert.False(Find(go, "endObj/noObj").activeSelf);
        // Entries 1 to 5 of the award table: 10+20+30+40+50 exp and 20+40+60+80+100 gold.
        Assert.Equal(gold + 300, gd.GetGold());
        Assert.Equal(exp + 150, gd.exp);

        Click(Find(go, "endObj/sureObj"));
        Click(Find(go, "one/seeAward"));
        Assert.Equal(20, Find(go, "three/grid").transform.childCount);
        Assert.Equal("0", Text(go, "three/grid/aqItem/countNumber"));
        Click(Find(go, "three/closeThreeBtn"));
        Assert.Equal(1, Find(go, "three/grid").transform.childCount);

        // A run quit after a right answer leaves the next run to count from its first question.
        Click(Find(go, "one/start"));
        string first = Text(go, "two/question");
        foreach (string x in new[] { "A", "B", "C", "D" })
            if (Text(go, "two/" + x + "/lab") == first + "_a") { Click(Find(go, "two/" + x)); break; }
        Assert.Equal("2", Text(go, "two/number"));
        Click(Find(go, "two/closeAQBtn"));
        Click(Find(go, "cancleObj/cancleObjYes"));
        Click(Find(go, "one/start"));
        Assert.Equal("1", Text(go, "two/number"));
        Click(Find(go, "two/closeAQBtn"));
        Click(Find(go, "cancleObj/cancleObjYes"));

        // A run that ends on the first question pays nothing.
        Click(Find(go, "one/start"));
        string q1 = Text(go, "two/question");
        string miss = Text(go, "two/A/lab") == q1 + "_a" ? "B" : "A";
        Click(Find(go, "two/" + miss));
        Assert.True(Find(go, "endObj/noObj").activeSelf);
        Assert.Equal(gold + 300, gd.GetGold());
        Click(Find(go, "endObj/sureObj"));
        Click(Find(go, "one/closeBtn"));
        Assert.Null(Object.FindObjectOfType<UIAnswerQuestion>());
    }

    /// <summary>The game corner's slot machine (A at (160, 36) facing down) takes the bet; a triple shows the tickets won in the box.</summary>
    [Fact]
    public void MiniGame_SlotMachineTripleShowsTheTicketsWonInTheBox()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(50);
        int tickets = gd.GetGameCenterTicket();
        foreach (string b in new[] { "BtnDown", "BtnLeft", "BtnLeft", "BtnLeft", "BtnLeft", "BtnDown", "BtnA" }) Press(b);
        GameObject go = StandIn.FindActive("Panel_SlotMachine");
        UnityEngine.Random.seed = 14;
        Click(Find(go, "root/playgame/bet50"), 30 * 8);
        int won = gd.GetGameCenterTicket() - tickets;
        Assert.True(won > 0, "no triple");
        string text = StandIn.FindActive("LabMsg").GetComponent<UILabel>().text;
        Assert.Equal(string.Format(Localization.Get("k6032"), won), text);
        Assert.NotEqual(Localization.Get("k6032"), text);
        // The bet was taken; a bet above the purse is refused.
        Assert.Equal(0, gd.GetGold());
        AcceptBox();
        Click(Find(go, "root/playgame/bet200"), 1);
        Assert.Equal(0, gd.GetGold());
    }

    /// <summary>A D-pad or A press on the map, then the frames of one step.</summary>
    static void Press(string button)
    {
        Assert.True(RunUntil(() => PlayerControl.Instance.CanControl(), 300), "no control before " + button);
        TestWorld.Click(button, 12);
    }

    /// <summary>
    /// A new game placed (as by a save) at the tower gate of the machine city, area MA_T1; the gate's level
    /// screen is opened from the map: by the console right of the gate (face it, A) or the stairs above it.
    /// </summary>
    static GameObject AtTheTowerGate(bool byConsole = false)
    {
        NewGame(() => Resources.Load<TimeSpaceDataMgr>("TimeSpaceDataMgr").GetEntrance());
        PlayerControl pc = PlayerControl.Instance;
        Assert.True(RunUntil(() => pc.CanControl(), 300), "no control at the gate");
        Assert.Equal(GameAreaType.MA_T1, TransferManager.Instance.currGameArea);
        Assert.Equal(139, pc.tX);
        Assert.Equal(123, pc.tY);
        if (byConsole)
        {
            Press("BtnRight");
            Assert.Equal(139, pc.tX);
            Press("BtnA");
        }
        else
        {
            Press("BtnUp");
            Assert.Equal(124, pc.tY);
        }
        Assert.True(RunUntil(() => UISingleton<UITimeSpace>.Instance != null, 30));
        StandIn.Frames(2);
        return UISingleton<UITimeSpace>.Instance.gameObject;
    }

    static void Strong(DaldedorData pkm)
    {
        pkm.level = 100;
        pkm.struggling.attack = 252;
        pkm.individual.attack = 31;
        pkm.ResetHpAndPP();
    }

    /// <summary>Each guard shows its creature's bust once the texture has loaded.</summary>
    static bool BustsShown()
    {
        return FloorObjects().TrueForAll(o => o.transform.Find("pendulum").renderer.sharedMaterial.mainTexture != null);
    }

    static List<TSSceneObj> FloorObjects()
    {
        // The loaded template itself stays under the manager as the one to clone; the clones are named after their tile.
        return new List<TSSceneObj>(MonoSingleton<TimeSpaceMgr>.Instance.GetComponentsInChildren<TSSceneObj>())
            .FindAll(o => o.name != TimeSpaceMgr.PrefabName);
    }

    [Fact]
    public void MiniGame_TowerEnterALayerAndWinItsBattle()
    {
        GameObject menu = AtTheTowerGate(true);
        GameData gd = DataManager.I.currData;
        Strong(gd.daldedors[0]);
        PlayerControl pc = PlayerControl.Instance;
        EnterLayerOne(menu);
        Assert.Equal(GameAreaType.MA_T1_H8_L1, TransferManager.Instance.currGameArea);
        Assert.Equal(103, pc.tX);
        Assert.Equal(207, pc.tY);
        Assert.Equal(string.Format(Localization.Get("k5042"), 1), UISingleton<UITimeSpaceLayer>.Instance.GetComponentInChildren<UILabel>().text);
        Assert.True(UISingleton<UITimeSpaceLayer>.Instance.root.activeSelf);
        foreach (TSSceneObj o in FloorObjects())
        {
            Assert.True(o.transform.Find("pendulum").gameObject.activeSelf);
            Assert.False(o.transform.Find("box").gameObject.activeSelf);
        }
        Assert.Null(UISingleton<UITimeSpace>.Instance);
        // The floor's tip gets its card marker, and A on its tile (100, 208) opens the tip.
        Assert.True(RunUntil(() => MonoSingleton<TileMapTipsMgr>.Instance.transform.Find("root").childCount == 2, 30), "no tip marker");
        foreach (string b in new[] { "BtnLeft", "BtnLeft", "BtnLeft", "BtnUp" }) Press(b);
        Assert.Equal(100, pc.tX);
        Assert.Equal(207, pc.tY);
        Press("BtnA");
        Assert.Equal(Localization.Get("k5192"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox();

        // Below the middle guard, facing up, A on the switch tile (event 72) offers the battle.
        foreach (string b in new[] { "BtnRight", "BtnRight", "BtnRight", "BtnUp", "BtnUp", "BtnA" }) Press(b);
        Assert.Equal(103, pc.tX);
        Assert.Equal(209, pc.tY);
        Assert.Equal(Localization.Get("k5190"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox(10);
        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        Assert.Empty(FloorObjects());
        Assert.False(UISingleton<UITimeSpaceLayer>.Instance.root.activeSelf);
        Assert.True(FightToTheEnd(), "battle did not end");
        Assert.True(gd.tsLayerData.IsCleaned());
        Assert.True(UISingleton<UITimeSpaceLayer>.Instance.root.activeSelf);
        Assert.Equal(TimeSpaceMgr.MaxReviveTimes, gd.tsLayerData.reviveTimes);

        // Walking up the stairs (event 71, beside the guards) leads to layer 2 with three new guards.
        foreach (string b in new[] { "BtnLeft", "BtnLeft", "BtnUp", "BtnUp" }) Press(b);
        Assert.True(RunUntil(() => gd.tsLayerData.inLayer == 2 && FloorObjects().Count == 3 && pc.CanControl(), 600), "no layer 2");
        Assert.False(gd.tsLayerData.IsCleaned());
        Assert.Equal(2, gd.tsLayerData.maxLayer);
        Assert.Equal(string.Format(Localization.Get("k5042"), 2), UISingleton<UITimeSpaceLayer>.Instance.GetComponentInChildren<UILabel>().text);
    }

    /// <summary>From the gate through the level screen's first button onto layer 1.</summary>
    static void EnterLayerOne(GameObject menu)
    {
        GameData gd = DataManager.I.currData;
        PlayerControl pc = PlayerControl.Instance;
        Click(Find(menu, "root/lv0"), 5);
        Assert.True(RunUntil(() => gd.tsLayerData.inLayer == 1 && FloorObjects().Count == 3 && pc.CanControl() && BustsShown(), 600), "no layer 1");
    }

    [Fact]
    public void MiniGame_TowerChestLayerGivesItsAwardOnce()
    {
        GameObject menu = AtTheTowerGate();
        UnityEngine.Random.seed = 7;
        GameData gd = DataManager.I.currData;
        PlayerControl pc = PlayerControl.Instance;
        EnterLayerOne(menu);
        // As if layers 1 to 4 had been won: every fifth layer holds chests instead of guards.
        gd.tsLayerData.inLayer = 4;
        gd.tsLayerData.lockState = TimeSpaceMgr.Clean;
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnLeft", "BtnLeft", "BtnUp", "BtnUp" }) Press(b);
        Assert.True(RunUntil(() => gd.tsLayerData.inLayer == 5 && FloorObjects().Count == 3 && pc.CanControl()
            && FloorObjects().TrueForAll(o => o.transform.Find("box").gameObject.activeSelf), 600), "no layer 5");
        Assert.Equal(5, gd.tsLayerData.maxLayer);
        foreach (TSSceneObj o in FloorObjects())
        {
            Assert.True(o.transform.Find("box").gameObject.activeSelf);
            Assert.False(o.transform.Find("pendulum").gameObject.activeSelf);
        }
        int gold = gd.GetGold();
        int balls = gd.GetItemAmount(3001);
        // Below the right chest, facing up, A on its switch tile.
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnRight", "BtnUp", "BtnA" }) Press(b);
        Assert.Equal(108, pc.tX);
        Assert.Equal(209, pc.tY);
        Assert.Equal(Localization.Get("k5191"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox(2);
        tk2dSprite box = Find(FloorObjects()[2].gameObject, "box").GetComponent<tk2dSprite>();
        Assert.Equal("Collect_open", typeof(tk2dBaseSprite).GetField("spriteName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
        Assert.True(RunUntil(() => gd.tsLayerData.IsCleaned(), 120), "chest not opened");
        StandIn.Frames(2);
        Assert.Empty(FloorObjects());
        // One grade of the layer's award table: 200 gold, one ball and 10 time-space debris (item 3101,
        // what the tower's exchange takes), 400, two and 12, or 800, three and 15.
        int grade = gd.GetItemAmount(3001) - balls;
        Assert.InRange(grade, 1, 3);
        Assert.Equal(gold + (100 << grade), gd.GetGold());
        Assert.Equal(new[] { 10, 12, 15 }[grade - 1], gd.GetItemAmount(3101));
        // A cleaned layer offers nothing more.
        Assert.False(MonoSingleton<TimeSpaceMgr>.Instance.TryTriggerClickEvent(108, RoleDir.up));
        // The top of a layer that is not cleaned refuses the stairs.
        gd.tsLayerData.lockState = 0;
        foreach (string b in new[] { "BtnLeft", "BtnUp", "BtnUp" }) Press(b);
        Assert.Equal(211, pc.tY);
        Assert.Equal(Localization.Get("k5195"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        Assert.Equal(5, gd.tsLayerData.inLayer);
        AcceptBox();

        // The stairs down ask first, then lead out to the gate; the highest layer is kept.
        foreach (string b in new[] { "BtnDown", "BtnDown", "BtnDown", "BtnDown", "BtnDown" }) Press(b);
        Assert.Equal(206, pc.tY);
        Assert.Equal(Localization.Get("k5192"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox();
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.MA_T1 && pc.CanControl(), 600), "not back at the gate");
        Assert.Equal(0, gd.tsLayerData.inLayer);
        Assert.Equal(5, gd.tsLayerData.maxLayer);
        Assert.Empty(FloorObjects());
    }

    [Fact]
    public void MiniGame_TowerLostBattleOffersARevivalForDiamondsThenExits()
    {
        GameObject menu = AtTheTowerGate();
        UnityEngine.Random.seed = 3;
        GameData gd = DataManager.I.currData;
        PlayerControl pc = PlayerControl.Instance;
        DaldedorData pkm = gd.daldedors[0];
        gd.ChangeDiamond(45 - gd.GetDiamond());
        EnterLayerOne(menu);

        pkm.health = 1;
        // Below the left guard, facing up, A on its switch tile.
        foreach (string b in new[] { "BtnUp", "BtnUp", "BtnLeft", "BtnLeft", "BtnLeft", "BtnLeft", "BtnLeft", "BtnUp", "BtnA" }) Press(b);
        Assert.Equal(98, pc.tX);
        AcceptBox(10);
        Assert.True(FightToTheEnd(), "battle did not end");
        StandIn.Frames(5);
        Assert.False(gd.tsLayerData.IsCleaned());
        // Lost with 45 diamonds and no revival used: the guards are back and a revival is offered.
        Assert.Equal(Localization.Get("k5193"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        Assert.Equal(3, FloorObjects().Count);
        AcceptBox();
        Assert.Equal(25, gd.GetDiamond());
        Assert.Equal(TimeSpaceMgr.MaxReviveTimes - 1, gd.tsLayerData.reviveTimes);
        Assert.True(pkm.IsFullHpAndPP());
        Assert.Equal(1, gd.tsLayerData.inLayer);

        // Lost again: this time the offer is declined and the player leaves the tower.
        Assert.True(RunUntil(BustsShown, 60));
        pkm.health = 1;
        Press("BtnUp");
        Press("BtnA");
        AcceptBox(10);
        Assert.True(FightToTheEnd(), "battle did not end");
        StandIn.Frames(5);
        CancelBox();
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == GameAreaType.MA_T1 && !pc.bTransfer && FloorObjects().Count == 0, 600), "not back at the gate");
        Assert.Equal(139, pc.tX);
        Assert.Equal(123, pc.tY);
        Assert.False(MonoSingleton<TimeSpaceMgr>.Instance.IsInTS());
        Assert.Equal(TimeSpaceMgr.MaxReviveTimes, gd.tsLayerData.reviveTimes);
        Assert.Equal(1, gd.tsLayerData.maxLayer);
        Assert.Null(UISingleton<UITimeSpaceLayer>.Instance);
        Assert.True(pkm.IsFullHpAndPP());
        Assert.Equal(25, gd.GetDiamond());
    }

    /// <summary>A new game at the game corner's row of celestial challenges (start map, row 35), facing the tile at x.</summary>
    static DaldedorData AtTheCelestialTile(int x)
    {
        return NewGame(() => new FastTravelPoint { mapArea = MapAreaType.TM_Wood, gameArea = GameAreaType.WO_T1_H4_L2, x = x, y = 36, roleDir = RoleDir.down });
    }

    /// <summary>A on the tile opens the challenge; its begin button starts the battle, up to the first menu.</summary>
    static void BeginChallenge()
    {
        Press("BtnA");
        GameObject panel = Object.FindObjectOfType<Panel_CelestialMonstersChallange>().gameObject;
        Click(Find(panel, "beginChallange"), 10);
        Assert.True(MonoSingleton<BattleMgr>.Instance.battling);
        Assert.True(RunUntil(MenuOpen), "no menu");
    }

    /// <summary>The battle menu's row of that skill, clicked once the menu is open.</summary>
    static void UseSkill(int skillId)
    {
        Assert.True(RunUntil(MenuOpen), "no menu");
        BattlePkm self = BattlePkm.GetAll(true, false, false)[0];
        TestWorld.Click("Skill" + self.skillEquiped.FindIndex(sk => sk.hashId == skillId), 2);
    }

    [Fact]
    public void MiniGame_CelestialMachineFellsThePlayersSideFromTurn15()
    {
        DaldedorData pkm = AtTheCelestialTile(150);
        pkm.level = 30;
        pkm.ResetHpAndPP();
        BeginChallenge();
        BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
        bool warned = false;
        // Its 3000 HP outlast the player's blows, and the player's creature outlasts its plain ones.
        for (int turn = 0; turn < 20 && !Active("BtnResultOk"); turn++)
        {
            TestWorld.Click(SkillWithPP(), 2);
            Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk")), "no menu and no result");
            warned |= Active("DieingTip");
        }
        Assert.True(warned);
        Assert.Equal(15, mgr.turns);
        Assert.True(Active("BattleLose"));
        Assert.True(FightToTheEnd());
        Assert.False(DataManager.I.currData.isChallangeMachineCelestialMonster);
    }

    [Fact]
    public void MiniGame_CelestialFireTakesOnlyTheSpecificSkill()
    {
        DaldedorData pkm = AtTheCelestialTile(153);
        DataManager.I.currData.isChallangeWindCelestialMonster = true;
        pkm.level = 100;
        pkm.ResetHpAndPP();
        BeginChallenge();
        BattlePkm fire = BattlePkm.GetAll(false, false, false)[0];
        Assert.Equal(10072, fire.hashId);
        UseSkill(1011);   // Physical: no harm
        Assert.True(RunUntil(MenuOpen));
        Assert.Equal(fire.maxHealth, fire.health);
        UseSkill(1012);   // Specific, learned at level 5
        Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk")), "no menu and no result");
        Assert.True(fire.health < fire.maxHealth);
    }
}
