/*
 * These tests drive the title scene, the new-game scenes and the save slots by stepping frames
 * with StandIn and clicking named objects with TestWorld. Each test checks the visible UI, the
 * loaded level, DataManager's state and the files under the save folder. Every test begins with
 * TestWorld.Start, which prepares the shared DataManager.I singleton, PlayerPrefs and the save
 * folder for that test. StartTitle is the usual way in, because SaveNewGame needs the missions
 * that the title scene sets up. StandIn.Init followed by StartTitle acts as a second program start
 * over the same files.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: title screen, new game, and the save slots under DataManager.
/// </summary>
public class StartAndSaveTests
{
    /// <summary>
    /// A getter, so it is evaluated on every use and follows persistentDataPath as set by
    /// TestWorld.Start. The trailing slash lets callers append file names directly.
    /// </summary>
    static string SaveDir { get { return Application.persistentDataPath + "/Save/"; } }

    static UILabel Label(string name)
    {
        GameObject go = StandIn.FindActive(name);
        // If the object is missing, the test fails here with the object's name instead of a null
        // reference further on.
        Assert.True(go != null, "no active object named " + name);
        return go.GetComponent<UILabel>();
    }

    /// <summary>
    /// The new-game panel keeps its dialogue position in statics that only a new program start resets
    /// (a second run in one process begins past 30001); the new-game test stands for a fresh start.
    /// </summary>
    static void FreshProgram()
    {
        // The fields are private statics, so the target passed to SetValue is null. If a field is
        // renamed, GetField returns null and the next call throws.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        typeof(Panel_NoviceGuide).GetField("dialogid", flags).SetValue(null, 30001);
        typeof(Panel_NoviceGuide).GetField("dialogindex", flags).SetValue(null, 0);
    }

    /// <summary>Title scene up, file check done, update notice accepted.</summary>
    static void StartTitle()
    {
        Application.LoadLevel("Start");
        // Twenty frames are enough for the file check to finish and the update notice to appear,
        // as the first test asserts.
        StandIn.Frames(20);
        TestWorld.Click("BtnNotice");
    }

    /// <summary>
    /// A new game's data, as CreateRole makes it, saved to a new slot (saving reads the missions, which
    /// live under Boot from the title scene on).
    /// </summary>
    static void SaveNewGame(string playerName, string fileName)
    {
        // SetDefaultData comes first because InitConfig and CaptureDaldedor write into the fresh
        // currData it leaves.
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, playerName, "Rival");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5));
        // SaveData reports failure as false rather than by throwing, so the assert is what stops a
        // helper save that failed.
        Assert.True(DataManager.I.SaveData(fileName));
    }

    [Fact]
    public void StartAndSave_TitleScreenChecksFilesThenShowsMenuAboutAndContinue()
    {
        TestWorld.Start();
        Application.LoadLevel("Start");
        // After one frame the file check is still running: the menu buttons are hidden and only
        // the progress text is shown.
        StandIn.Frames(1);
        Assert.Null(StandIn.FindActive("BtnPanel"));
        // On a first start the progress text begins with the k113000 string and a full-width
        // parenthesis. The second test shows k113001 on a start that finds files to restore.
        Assert.StartsWith(Localization.Get("k113000") + "（", Label("ShowText").text);
        StandIn.Frames(20);
        Assert.Equal("Version 2.2.7", Label("LabVers").text);
        Assert.NotNull(StandIn.FindActive("pnl_update_notice"));

        TestWorld.Click("BtnNotice");
        Assert.NotNull(StandIn.FindActive("BtnPanel"));
        Assert.Null(StandIn.FindActive("pnl_update_notice"));
        // With no saves, the start button shows login_ui_3. Once a save exists it shows
        // login_ui_8, as the saved-game test checks.
        Assert.Equal("login_ui_3", StandIn.FindActive("BtnStart").GetComponent<UISprite>().spriteName);

        TestWorld.Click("BtnAbout");
        Assert.NotNull(StandIn.FindActive("Page0"));
        // The About tabs are objects named by page index. Clicking "2" shows Page2, hides Page0,
        // and swaps the two tab sprites.
        TestWorld.Click("2");
        Assert.NotNull(StandIn.FindActive("Page2"));
        Assert.Null(StandIn.FindActive("Page0"));
        Assert.Equal("about6", StandIn.FindActive("2").GetComponent<UISprite>().spriteName);
        Assert.Equal("about2", StandIn.FindActive("0").GetComponent<UISprite>().spriteName);
        TestWorld.Click("BtnCloseA");
        Assert.Null(StandIn.FindActive("AboutPanel"));

        TestWorld.Click("BtnContinue");
        Assert.NotNull(UISingleton<Panel_SaveOrLoad>.Instance);
        // The label reads saves/3: "0/3" here, "1/3" after one save.
        Assert.Equal("0/3", Label("LabCount").text);

        // Five frames after the click, CreateRole is the loaded level.
        TestWorld.Click("BtnStart", 5);
        Assert.Equal("CreateRole", Application.loadedLevelName);
    }

    [Fact]
    public void StartAndSave_FileCheckFillsPdOnTheFirstStartAndBringsARemovedFileBackOnTheNext()
    {
        string save = TestWorld.Start();
        string streaming = Path.Combine(save, "streaming");
        Directory.CreateDirectory(streaming);
        // Only bgm_start has a file in the streaming folder. The variable is set before
        // StandIn.Init and cleared in the finally block, so later tests do not see it.
        File.WriteAllText(Path.Combine(streaming, "bgm_start.unity3d"), "bundle");
        System.Environment.SetEnvironmentVariable("GAME_STREAMING_PATH", streaming);
        try
        {
            StandIn.Init(TestWorld.Assets, save);
            Application.LoadLevel("Start");
            StandIn.Frames(20);
            // Files under pd are named with a "__1" suffix. A file with "__0" is the older record
            // that the next start replaces.
            string pd = ProjFileManager.Instance.pdPath + "/";
            // Copied from the streaming path where it has the file, blank where it has none.
            Assert.Equal("bundle", File.ReadAllText(pd + "bgm_start__1.unity3d"));
            Assert.Equal(0, new FileInfo(pd + "icon_10001__1.unity3d").Length);
            Assert.NotNull(Load("icon_10001"));

            // A removed file gives no bundle; one of an older record is replaced on the next start.
            File.Delete(pd + "icon_10001__1.unity3d");
            // Renaming to "__0" turns the bust file into an older record without deleting it.
            File.Move(pd + "bust_10001__1.unity3d", pd + "bust_10001__0.unity3d");
            Assert.Null(Load("icon_10001"));
            // Re-running Init and the title scene acts as a new program start over the same pd
            // folder.
            StandIn.Init(TestWorld.Assets, save);
            Application.LoadLevel("Start");
            StandIn.Frames(1);
            Assert.StartsWith(Localization.Get("k113001") + "（", Label("ShowText").text);
            StandIn.Frames(20);
            Assert.True(File.Exists(pd + "icon_10001__1.unity3d"));
            Assert.True(File.Exists(pd + "bust_10001__1.unity3d"));
            Assert.False(File.Exists(pd + "bust_10001__0.unity3d"));
            Assert.NotNull(Load("icon_10001"));
        }
        finally
        {
            // This runs even when an assert throws, so the variable never leaks into other tests.
            System.Environment.SetEnvironmentVariable("GAME_STREAMING_PATH", null);
        }
    }

    /// <summary>A texture through TextureMgr's local bundles, as the panels load icons (not from its cache).</summary>
    static Texture Load(string name)
    {
        Texture got = null;
        bool done = false;
        TextureMgr mgr = ResourceMgr<Texture, TextureMgr>.Instance;
        // Unloading group 1 first makes the request go to the bundle on disk, not to a texture
        // loaded earlier.
        mgr.UnLoad(1);
        mgr.LoadUncompressed(name, 1, tex =>
        {
            got = tex;
            done = true;
        });
        // Waits at most 30 frames. A callback that never runs fails the test, so a null result
        // means the callback ran with null.
        Assert.True(TestWorld.RunUntil(() => done, 30));
        return got;
    }

    [Fact]
    public void StartAndSave_NewGameNamesPlayerAndRivalPicksStarterAndLoadsPlay()
    {
        TestWorld.Start();
        // Runs before the title scene so the new-game panel starts at its first dialogue even when
        // an earlier test in this process has moved it on.
        FreshProgram();
        StartTitle();
        TestWorld.Click("BtnStart", 5);
        Assert.Equal("CreateRole", Application.loadedLevelName);
        StandIn.Frames(30);
        // Four dialogue lines come before the naming panel.
        for (int i = 0; i < 4; i++)
        {
            TestWorld.Click("DialogBox", 30);
        }
        // Player naming: empty and too long names are refused.
        Assert.NotNull(StandIn.FindActive("ChoiceCharacter"));
        // The name field is filled in before the player types anything.
        Assert.False(string.IsNullOrEmpty(StandIn.FindActive("InputName").GetComponent<UIInput>().value));
        TestWorld.Click("Girl");
        StandIn.FindActive("InputName").GetComponent<UIInput>().value = "";
        TestWorld.Click("BtnNameConfirm");
        Assert.Equal(Localization.Get("k_nametips"), StandIn.FindActive("NameTips").GetComponent<UILabel>().text);
        StandIn.FindActive("InputName").GetComponent<UIInput>().value = "ABCDEFG";
        TestWorld.Click("BtnNameConfirm");
        Assert.NotNull(StandIn.FindActive("NameTips"));
        StandIn.FindActive("InputName").GetComponent<UIInput>().value = "Mia";
        TestWorld.Click("BtnNameConfirm", 30);
        Assert.Equal(PlayerType.Girl, DataManager.I.currData.mType);

        // Rival naming after three more lines, by RandomName.
        for (int i = 0; i < 3; i++)
        {
            TestWorld.Click("DialogBox", 30);
        }
        TestWorld.Click("BtnRandName");
        string rival = StandIn.FindActive("InputName").GetComponent<UIInput>().value;
        Assert.InRange(rival.Length, 1, 6);
        TestWorld.Click("BtnNameConfirm", 30);

        // Starter choice: the third group is 10004.
        TestWorld.Click("DialogBox", 30);
        TestWorld.Click("DialogBox", 30);
        Assert.NotNull(StandIn.FindActive("ChoiceDaldedor"));
        // Group names count from zero, so Group2 is the third starter.
        TestWorld.Click("Group2");
        TestWorld.Click("BtnDaldedorConfirm", 30);
        TestWorld.Click("DialogBox", 10);

        Assert.Equal("Play", Application.loadedLevelName);
        GameData gd = DataManager.I.currData;
        Assert.Equal("Mia", gd.playerName);
        Assert.Equal(rival, gd.rivalName);
        Assert.Equal(PlayerType.Girl, gd.mType);
        Assert.Single(gd.daldedors);
        Assert.Equal(10004, gd.daldedors[0].hashId);
        Assert.Equal(5, gd.daldedors[0].level);
        Assert.Equal(MapAreaType.TM_Wood, gd.mapType);
        // 164/37 is the fixed start tile for a new game.
        Assert.Equal(164, gd.x);
        Assert.Equal(37, gd.y);
        // False for a new game. Loading from the list sets it true, as the next test checks.
        Assert.False(HandleLoadScene.bLoadSave);
    }

    [Fact]
    public void StartAndSave_SavedGameIsListedLoadedAndDeleted()
    {
        TestWorld.Start();
        StartTitle();
        SaveNewGame("Ann", "first");
        // The first save takes file number 1.
        Assert.True(File.Exists(SaveDir + "gdata_1.unity3d"));

        // The list is read again on a new start.
        StandIn.Init(TestWorld.Assets, Application.persistentDataPath);
        StartTitle();
        Assert.Equal("login_ui_8", StandIn.FindActive("BtnStart").GetComponent<UISprite>().spriteName);
        TestWorld.Click("BtnContinue");
        Assert.Equal("1/3", Label("LabCount").text);
        Assert.Equal("first", Label("LabName").text);

        TestWorld.Click("BtnLoad");
        // Loading asks for confirmation, and Play is reached within ten frames of accepting.
        TestWorld.Click("BtnAccept", 10);
        Assert.Equal("Play", Application.loadedLevelName);
        Assert.True(HandleLoadScene.bLoadSave);
        // The only save sits at index 0.
        Assert.Equal(0, DataManager.I.currIndex);
        Assert.Equal("Ann", DataManager.I.currData.playerName);
        Assert.Equal(10001, DataManager.I.currData.daldedors[0].hashId);

        // Delete from the title screen's list.
        StandIn.Init(TestWorld.Assets, Application.persistentDataPath);
        StartTitle();
        TestWorld.Click("BtnContinue");
        TestWorld.Click("BtnDelete");
        TestWorld.Click("BtnAccept", 10);
        Assert.Equal(0, DataManager.I.Size());
        // Deleting removes both the list entry and the slot file.
        Assert.False(File.Exists(SaveDir + "gdata_1.unity3d"));
        Assert.Equal("0/3", Label("LabCount").text);
    }

    [Fact]
    public void StartAndSave_SlotFileNumberIsTheSmallestFreeFromOne()
    {
        TestWorld.Start();
        StartTitle();
        SaveNewGame("A", "a");
        SaveNewGame("B", "b");
        SaveNewGame("C", "c");
        // Three saves take files 1, 2 and 3.
        Assert.True(File.Exists(SaveDir + "gdata_3.unity3d"));
        // Newest first: index 1 is "b", file 2.
        Assert.Equal("b", DataManager.I.GetSave_Name(1));
        // Deleting index 1 frees file 2, so the smallest free number is no longer the next after
        // 3.
        Assert.True(DataManager.I.DeleteData(1));
        Assert.False(File.Exists(SaveDir + "gdata_2.unity3d"));
        SaveNewGame("D", "d");
        Assert.True(File.Exists(SaveDir + "gdata_2.unity3d"));
        // Reading the file back shows it holds D's data, not what b left behind.
        Assert.Equal("D", JCUtils.Deserialize<GameData>(File.ReadAllText(SaveDir + "gdata_2.unity3d")).playerName);
    }

    [Fact]
    public void StartAndSave_AFailedWriteLeavesTheLoadedSlotSelected()
    {
        TestWorld.Start();
        StartTitle();
        SaveNewGame("A", "a");
        SaveNewGame("B", "b");
        SaveNewGame("C", "c");
        // While a file stands where the save folder was, every write under it throws.
        string folder = SaveDir.TrimEnd('/');
        // The folder is moved aside and a file takes its path, so any write under the folder
        // throws. Unblock undoes the steps in reverse order: it deletes the file before moving the
        // folder back.
        System.Action block = () => { Directory.Move(folder, folder + "_aside"); File.WriteAllText(folder, string.Empty); };
        System.Action unblock = () => { File.Delete(folder); Directory.Move(folder + "_aside", folder); };
        System.Func<int, string> player = n => JCUtils.Deserialize<GameData>(File.ReadAllText(SaveDir + "gdata_" + n + ".unity3d")).playerName;

        // b (file 2) loaded, c deleted above it: the next save of b goes to b's file, not a's.
        Assert.True(DataManager.I.LoadData(1));
        block();
        // Deleting c means writing the index, which fails while the folder is blocked.
        Assert.False(DataManager.I.DeleteData(0));
        unblock();
        Assert.True(DataManager.I.ReplaceData());
        // File 1 is unchanged, so ReplaceData wrote to b's file.
        Assert.Equal("A", player(1));
        Assert.Equal("B", player(2));

        // a (file 1) loaded, its save to a new slot failed: the next save of a goes to a's file, not b's.
        Assert.True(DataManager.I.LoadData(1));
        block();
        // The save to a new slot fails while the folder is blocked.
        Assert.False(DataManager.I.SaveData("e"));
        unblock();
        Assert.True(DataManager.I.ReplaceData());
        Assert.Equal("B", player(2));
    }

    [Fact]
    public void StartAndSave_LegacyDesSavesAreMigratedOnce()
    {
        TestWorld.Start();
        Directory.CreateDirectory(SaveDir);
        GameData old = new GameData();
        old.playerName = "Old";
        old.fileName = "legacy";
        old.gold = 500;
        // The tool data and a mission caught at its start give the upgrade chain something to
        // change after migration.
        old.toolData = new AchievementTool.AchiToolData();
        old.missions = new System.Collections.Generic.List<MissionData> { new MissionData { hashId = 2002, state = (int)Mission.State.Start } };
        // The save file is written in the old serialized form, and the index in the old plain-text
        // form.
        File.WriteAllText(SaveDir + "gdata_2.unity3d", JCUtils.SerializeOld(old));
        File.WriteAllText(SaveDir + "index.unity3d", "2#5#x#");
        // The PlayerPrefs flag is absent before the first start and set afterwards. The migration
        // runs only while the flag is absent.
        Assert.False(PlayerPrefs.HasKey(DataManager.MAKE_ENCRYPT_UPDATE));

        StartTitle();
        Assert.True(PlayerPrefs.HasKey(DataManager.MAKE_ENCRYPT_UPDATE));
        Assert.Equal(1, DataManager.I.Size());
        Assert.Equal("legacy", DataManager.I.GetSave_Name(0));
        GameData now = JCUtils.Deserialize<GameData>(File.ReadAllText(SaveDir + "gdata_2.unity3d"));
        Assert.Equal("Old", now.playerName);
        // After migration the index file holds JSON and starts with an array bracket.
        Assert.StartsWith("[", File.ReadAllText(SaveDir + "index.unity3d"));

        // Loading it from the list runs the upgrade chain: plain gold moves under the device key, and
        // a save caught in mission 2002 is put back at its fixed place.
        TestWorld.Click("BtnContinue");
        TestWorld.Click("BtnLoad");
        // Three frames after accepting, currData holds the upgraded save.
        TestWorld.Click("BtnAccept", 3);
        GameData gd = DataManager.I.currData;
        Assert.Equal(GameData.VERSION_MAX, gd.version);
        Assert.Equal(500, gd.GetGold());
        Assert.Equal(GameAreaType.WO_T1, gd.areaType);
        Assert.Equal(30, gd.x);
    }

    [Fact]
    public void StartAndSave_CorruptIndexReadsAsNoSaves()
    {
        TestWorld.Start();
        Directory.CreateDirectory(SaveDir);
        // With the flag already set, migration is skipped and the index is read as JSON.
        PlayerPrefs.SetInt(DataManager.MAKE_ENCRYPT_UPDATE, 1);
        File.WriteAllText(SaveDir + "gdata_1.unity3d", "kept");
        File.WriteAllText(SaveDir + "index.unity3d", "{not json");

        StartTitle();
        // An index that cannot be read counts as no saves and leaves the title screen in its
        // no-save state.
        Assert.Equal(0, DataManager.I.Size());
        Assert.Equal("login_ui_3", StandIn.FindActive("BtnStart").GetComponent<UISprite>().spriteName);
        // The slot file is left on disk, not deleted.
        Assert.True(File.Exists(SaveDir + "gdata_1.unity3d"));
    }

    [Fact]
    public void StartAndSave_PlayIsSavedFromTheMainMenuAndItsMissionsComeBackOnLoad()
    {
        TestWorld.Start();
        StartTitle();
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Rival");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5));
        // The area string is cleared before Play is loaded, as the story tests' NewGame does.
        DoorPlateManager.currAreaStr = string.Empty;
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(40);
        Assert.Equal(MissionState.Active, MissionManager.Instance.GetMission(1000).state);
        // Changing the state makes it possible to tell the saved mission state apart from the
        // shipped one after loading.
        MissionManager.Instance.GetMission(1000).state = Mission.PickUped;

        TestWorld.Click("BtnShow");
        TestWorld.Click("BtnSave");
        TestWorld.Click("BtnSaveData");
        TestWorld.Click("BtnAccept");
        // The save name is typed into the input before confirming, and it shows in the list as
        // LabName.
        StandIn.FindActive("InputSaveName").GetComponent<UIInput>().value = "mine";
        TestWorld.Click("BtnInputConfirm", 30);
        Assert.True(File.Exists(SaveDir + "gdata_1.unity3d"));

        // A new start has the shipped mission states; loading the save brings back its own.
        StandIn.Init(TestWorld.Assets, Application.persistentDataPath);
        StartTitle();
        // Before any load, mission 1000 is back in its shipped Active state, not the PickUped
        // state saved above.
        Assert.Equal(MissionState.Active, System.Array.Find(MissionManager.Instance.GetComponentsInChildren<Mission>(), m => m.hashId == 1000).state);
        TestWorld.Click("BtnContinue");
        Assert.Equal("mine", Label("LabName").text);
        TestWorld.Click("BtnLoad");
        TestWorld.Click("BtnAccept", 40);
        Assert.Equal("Play", Application.loadedLevelName);
        // Loading the save restores the saved mission state over the shipped one.
        Assert.Equal(Mission.PickUped, MissionManager.Instance.GetMission(1000).state);
    }
}
