using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// NPC dialogue (UIDialogMenu) and the mission state machine with its awards and save.
/// </summary>
public class DialogueMissionTests
{
    /// <summary>Title scene up (InstanceHolder, data, audio), then a new game with one creature.</summary>
    static void NewGame(string playerName)
    {
        TestWorld.NewGame(playerName);
    }

    /// <summary>The mission holder under Boot (defaults kept by the loader), with the save read as entering Play does.</summary>
    static MissionManager LoadMissions()
    {
        MissionManager mm = MonoSingleton<MissionManager>.Instance;
        mm.LoadData();
        StandIn.Frames(2);
        return mm;
    }

    static UILabel Label(GameObject root, string path)
    {
        return root.transform.Find(path).GetComponent<UILabel>();
    }

    [Fact]
    public void DialogueMission_DialogTypesTextFillsNamesAndClosesWithCallback()
    {
        NewGame("Ann");
        GameObject view = StandIn.LoadView("UIDialogMenu");
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        Assert.NotNull(menu);

        bool closed = false;
        menu.Open(40001, () => closed = true);
        Assert.True(menu.opening);
        StandIn.Frames(3);
        Assert.True(view.transform.Find("Root").gameObject.activeSelf);
        Assert.True(view.transform.Find("Root/Left").gameObject.activeSelf);
        Assert.Equal("Ann:", Label(view, "Root/Left/LabName").text);

        // The line is typed one visible character at a time.
        string full = string.Format("[3f2a2a]{0}[-]", LocalizationEx.Get("#2#"));
        Assert.Contains("Rival", full);
        string partial = Label(view, "Root/Left/LabDialog").text;
        Assert.True(partial.Length < full.Length, "typing should not be done yet: " + partial);
        StandIn.Frames(30);
        // Typing stops at the last visible character; only the closing colour tags are left out.
        string typed = Label(view, "Root/Left/LabDialog").text;
        Assert.EndsWith("Rival", typed);
        Assert.StartsWith(typed, full);

        // Next line, spoken on the right; a click while typing completes it at once.
        TestWorld.Click("BtnNext", 1);
        Assert.True(view.transform.Find("Root/Right").gameObject.activeSelf);
        Assert.False(view.transform.Find("Root/Left").gameObject.activeSelf);
        Assert.Equal("npc_doctor:", Label(view, "Root/Right/LabName").text);
        TestWorld.Click("BtnNext", 1);
        Assert.Equal(string.Format("[3f2a2a]{0}[-]", LocalizationEx.Get("k40001_1")), Label(view, "Root/Right/LabDialog").text);

        // After the last line the next click closes the window and runs the callback.
        TestWorld.Click("BtnNext", 2);
        Assert.True(closed);
        Assert.False(menu.opening);
        Assert.False(view.transform.Find("Root").gameObject.activeSelf);

        // Open(int) without a callback, as the map and the fishing rod call it.
        menu.Open(40002);
        StandIn.Frames(40);
        Assert.EndsWith("k40002_0", Label(view, "Root/Right/LabDialog").text);
        TestWorld.Click("BtnNext", 2);
        Assert.False(menu.opening);
    }

    [Fact]
    public void DialogueMission_ACatchMissionCountsItsTargetAndPaysAtOnce()
    {
        NewGame("Bob");
        MissionManager mm = LoadMissions();
        // Counts the caught target only up to its last step, then pays at once (5 diamonds).
        Mission catching = mm.GetMission(2100);
        catching.SetState(MissionState.taken);
        int diamonds = DataManager.I.currData.GetDiamond();
        mm.SendParam(new MonsterID { hashId = 2100, monsterId = 10002 });
        mm.SendParam(new MonsterID { hashId = 2100, monsterId = 10001 });
        Assert.Equal(Mission.PickUped, catching.state);
        mm.SendParam(new GetDaldedorNum { hashId = 2100, count = 3 });
        Assert.Equal(Mission.Awarded, catching.state);
        Assert.Equal(diamonds + 5, DataManager.I.currData.GetDiamond());
    }

    [Fact]
    public void DialogueMission_AwardKindsPayGoldExpDiamondsItemsCreaturesAndPoints()
    {
        NewGame("Cid");
        MissionManager mm = LoadMissions();
        GameData gd = DataManager.I.currData;
        int gold = gd.GetGold(), exp = gd.exp, diamond = gd.GetDiamond(), points = gd.achiPoint;
        int creatures = gd.GetDaldedors().Count;
        Assert.True(mm.ApplyAwards(4001, 10));
        Assert.True(mm.ApplyAwards(4002, 20));
        Assert.True(mm.ApplyAwards(4003, 3));
        Assert.True(mm.ApplyAwards(4004, 7));
        Assert.True(mm.ApplyAwards(4051, 2));
        Assert.True(mm.ApplyAwards(4101, 1));
        Assert.False(mm.ApplyAwards(9999, 1));
        Assert.Equal(gold + 10, gd.GetGold());
        Assert.Equal(exp + 20, gd.exp);
        Assert.Equal(diamond + 3, gd.GetDiamond());
        Assert.Equal(points + 7, gd.achiPoint);
        Assert.Equal(2, gd.GetItems(3001).Count == 0 ? 0 : gd.GetItems(3001)[0].amount);
        Assert.Equal(creatures + 1, gd.GetDaldedors().Count);
    }

    /// <summary>An NPC standing in the current area with its fixed data (as RoleManager gives it).</summary>
    static NPCBase MakeNpc(string key, RoleFunType fun, int defDialog, List<int> missions, List<int> functions)
    {
        NPCBase npc = new GameObject(key).AddComponent<NPCBase>();
        npc.nameKey = key;
        npc.fixedData = new NPCCData
        {
            nameKey = key,
            roleFunType = fun,
            extendData = new NPCExtendData { _default = defDialog, _missions = missions, _functions = functions },
        };
        return npc;
    }

    [Fact]
    public void DialogueMission_NpcFunctionMenuRaisesTheChosenFunction()
    {
        NewGame("Fin");
        LoadMissions();
        GameObject view = StandIn.LoadView("UIDialogMenu");
        UIDialogMenu menu = MonoSingleton<UIDialogMenu>.Instance;
        DataManager.I.currData.allNpcLoadData.Add(new NPCLoadData { key = "npc_clerk", areaType = TransferManager.Instance.currGameArea });
        NPCBase npc = MakeNpc("npc_clerk", RoleFunType.Normal, 40004, new List<int>(), new List<int> { (int)FunctionUIs.PokeStore });
        StandIn.Frames(1);

        FunctionUIs chosen = 0;
        UIDialogMenu.openFunctionUI = f => chosen = f;
        bool closed = false;
        menu.Open(npc, ok => closed = ok);
        StandIn.Frames(3);
        Assert.True(view.transform.Find("Root/Left/TabLeft").gameObject.activeSelf);
        Assert.Equal(string.Format("[3f2a2a]{0}[-]", LocalizationEx.Get("k40004_0")), Label(view, "Root/Left/LabDialog").text);
        UIDialogFunc func = view.GetComponentInChildren<UIDialogFunc>();
        Assert.Equal("[u]" + Localization.Get("k_store") + "[/u]", func.labTitle.text);

        TestWorld.Click("LabTitle", 2);
        Assert.Equal(FunctionUIs.PokeStore, chosen);
        Assert.True(closed);
        Assert.False(menu.opening);
        UIDialogMenu.openFunctionUI = null;
    }
}
