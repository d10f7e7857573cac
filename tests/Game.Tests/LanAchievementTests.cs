using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// LAN play (room, UDP search on 127.0.0.1, player list, look-up, object sync; join, gift and battle
/// with a host process as the other peer), then achievements, audio, settings, tutorials and the log.
/// </summary>
public class LanAchievementTests
{
    /// <summary>
    /// Title scene up (InstanceHolder, data, audio, and the missions saving reads, kept across loads
    /// under Boot), then a new game with one creature, saved.
    /// </summary>
    static void NewGame(string playerName)
    {
        TestWorld.NewGame(playerName);
        Assert.True(DataManager.I.SaveData("lan"));
    }

    static GameObject Active(string name)
    {
        GameObject go = StandIn.FindActive(name);
        Assert.True(go != null, "no active object named " + name);
        return go;
    }

    static string Text(string path)
    {
        return UISingleton<UILanSystem>.Instance.transform.Find(path).GetComponent<UILabel>().text;
    }

    static void EnterLanSys()
    {
        Application.LoadLevel("LanSys");
        StandIn.Frames(5);
        Assert.NotNull(UISingleton<UILanSystem>.Instance);
        Assert.NotNull(Active("MainPage"));
    }

    [Fact]
    public void LanAchievement_CreateRoomListsThisPlayerAndAnswersUdpSearch()
    {
        NewGame("Ann");
        EnterLanSys();

        TestWorld.Click("BtnCreate", 5);
        Assert.True(Network.isServer);
        Assert.Equal(0, RoomMgr.state);
        Assert.NotNull(Active("RoomPage"));
        Assert.Null(StandIn.FindActive("MainPage"));
        Assert.Equal("Ann", Text("Root/RoomPage/LabRoomName"));
        UIPlayerNode[] rows = UnityEngine.Object.FindObjectsOfType<UIPlayerNode>();
        Assert.Single(rows);
        Assert.Equal(Network.player, rows[0].id);
        Assert.Equal("Ann", rows[0].transform.Find("LabName").GetComponent<UILabel>().text);
        Assert.Equal(string.Format(Localization.Get("k8335"), 1), rows[0].transform.Find("LabNum").GetComponent<UILabel>().text);
        Assert.NotNull(Active("BtnLookUpSelf"));
        Assert.Null(StandIn.FindActive("BtnSendGift"));

        // The room answers a search on 127.0.0.1 (on the first free of its three ports; rooms of other runs
        // on this machine may answer too) with its address, real port, name, size and version.
        StandIn.Frames(5);
        using (UdpClient client = new UdpClient(0))
        {
            client.Client.ReceiveTimeout = 3000;
            byte[] ask = Encoding.UTF8.GetBytes("SearchGame");
            for (int port = 8001; port <= 8003; port++)
                client.Send(ask, ask.Length, new IPEndPoint(IPAddress.Loopback, port));
            string[] fields;
            do
            {
                IPEndPoint from = null;
                fields = Encoding.UTF8.GetString(client.Receive(ref from)).Split('#');
            }
            while (fields[2] != Network.player.port.ToString());
            Assert.Equal("SearchReturn", fields[0]);
            Assert.Equal("127.0.0.1", fields[1]);
            Assert.Equal("Ann", fields[3]);
            Assert.Equal("2", fields[6]);
            Assert.Equal("1", fields[7]);
            Assert.Equal((int)PlayerType.Boy + "+2.2.7", fields[8]);
        }

        // Alone in the room, the host cannot start: the box says why.
        TestWorld.Click("BtnReady");
        Assert.NotNull(Active("LabMsg"));
        Assert.Equal(Localization.Get("k5177"), Active("LabMsg").GetComponent<UILabel>().text);
        TestWorld.Click("BtnAccept");

        TestWorld.Click("BtnExitRoom");
        Assert.Equal(-1, RoomMgr.state);
        Assert.False(Network.isServer);
        Assert.NotNull(Active("MainPage"));
        UDPSearch.Instance.CloseSearch();
    }

    [Fact]
    public void LanAchievement_SearchFindsRoomAnsweredOn127AndJoinFailsWithoutServer()
    {
        NewGame("Bob");
        EnterLanSys();

        // The search asks ports 8001-8003: the answer comes from the first one free, as a room's does
        // (a room open on this machine may hold 8001).
        UdpClient server = null;
        for (int port = 8001; server == null; port++)
        {
            try
            {
                server = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            }
            catch (SocketException)
            {
                if (port == 8003) throw;
            }
        }
        using (server)
        {
            server.Client.ReceiveTimeout = 3000;
            TestWorld.Click("BtnSearch", 2);
            IPEndPoint from = null;
            string ask = Encoding.UTF8.GetString(server.Receive(ref from));
            Assert.Equal("SearchGame", ask);
            byte[] answer = Encoding.UTF8.GetBytes("SearchReturn#127.0.0.1#25001#Cara#desc#False#2#1#1+2.2.7");
            server.Send(answer, answer.Length, from);
            SearchWait();
        }

        CacheRoom room = MonoSingleton<RoomMgr>.Instance.GetRooms().Find(r => r.roomName == "Cara");
        Assert.NotNull(room);
        Assert.Equal(25001, room.port);
        Assert.Equal("1+2.2.7", room.extraMsg);
        UISearchNode row = SearchRow("Cara");
        Assert.NotNull(row);

        // No server listens there: the connection fails and the main page stays.
        StandIn.Click(row.transform.Find("BtnJoin").gameObject);
        StandIn.Frames(5);
        Assert.Equal(-1, RoomMgr.state);
        Assert.NotNull(Active("MainPage"));
        Assert.Null(StandIn.FindActive("RoomPage"));
        UDPSearch.Instance.CloseSearch();
    }

    /// <summary>
    /// The built host (host/), fed typed commands, as the other peer on this machine with its own save
    /// folder: the engine stand-in is one world per process.
    /// </summary>
    sealed class HostPeer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        int marks;
        int sent;

        public HostPeer()
        {
            string root = Path.GetDirectoryName(TestWorld.Assets);
            string build = Path.GetRelativePath(Path.Combine(root, "tests", "Game.Tests"), AppContext.BaseDirectory);
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(root, "host", build, "Host.dll") + "\"");
            start.WorkingDirectory = root;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.Environment["GAME_SAVE_PATH"] = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            start.Environment["GAME_UDP_ADDRESS"] = "127.0.0.1";
            start.Environment["GAME_QUIET"] = "1";
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>Types the commands and waits until the host has run them; returns what it printed meanwhile.</summary>
        public string Type(params string[] commands)
        {
            return Wait(Send(commands));
        }

        /// <summary>Types the commands and a mark the host answers once it has run them.</summary>
        public string Send(params string[] commands)
        {
            string mark = "Mark" + (++marks);
            lock (output) sent = output.Length;
            foreach (string c in commands) process.StandardInput.WriteLine(c);
            process.StandardInput.WriteLine("type " + mark + " x");
            process.StandardInput.Flush();
            return mark;
        }

        public string Wait(string mark)
        {
            for (DateTime end = DateTime.Now.AddSeconds(120); DateTime.Now < end; System.Threading.Thread.Sleep(5))
            {
                lock (output)
                {
                    string said = output.ToString(sent, output.Length - sent);
                    int at = said.IndexOf("no active input named " + mark);
                    if (at >= 0) return said.Substring(0, at);
                }
            }
            throw new TimeoutException("the host did not answer: " + output);
        }

        public void Dispose()
        {
            if (process.HasExited)
            {
                return;
            }
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Flush();
            if (!process.WaitForExit(20000)) process.Kill();
        }
    }

    /// <summary>Both peers run frames side by side until done holds (about two minutes at most).</summary>
    static bool Together(HostPeer host, Func<bool> done)
    {
        for (int i = 0; i < 600; i++)
        {
            if (done()) return true;
            string mark = host.Send("frames 5");
            StandIn.Frames(5);
            host.Wait(mark);
        }
        return done();
    }

    /// <summary>Frames over a little more than the search's real second.</summary>
    static void SearchWait()
    {
        for (int f = 0; f < 30; f++)
        {
            System.Threading.Thread.Sleep(40);
            StandIn.Frame();
        }
    }

    static UISearchNode SearchRow(string title)
    {
        foreach (UISearchNode row in UnityEngine.Object.FindObjectsOfType<UISearchNode>())
            if (row.transform.Find("LabTitle").GetComponent<UILabel>().text == title) return row;
        return null;
    }

    static UIPlayerNode PlayerRow(string nick)
    {
        foreach (UIPlayerNode row in UnityEngine.Object.FindObjectsOfType<UIPlayerNode>())
            if (row.transform.Find("LabName").GetComponent<UILabel>().text == nick) return row;
        return null;
    }

    [Fact]
    public void LanAchievement_TwoPeersJoinGiveAndPlayABattleTurn()
    {
        // This peer: two creatures, in the LAN scene. The other: a host started from its title, whose
        // player walks to the LAN tile and creates a room, named so that it stands out among rooms that
        // other runs on this machine may have open.
        string cara = "C" + Environment.ProcessId % 100000;
        NewGame("Dee");
        DataManager.I.currData.CaptureDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5));
        EnterLanSys();
        using (HostPeer host = new HostPeer())
        {
            host.Type("click BtnNotice", "click BtnStart", "frames 30", "click DialogBox", "click DialogBox", "click DialogBox",
                "click DialogBox", "type InputName " + cara, "click BtnNameConfirm", "frames 30", "click DialogBox", "click DialogBox",
                "click DialogBox", "click BtnRandName", "click BtnNameConfirm", "frames 30", "click DialogBox", "click DialogBox",
                "click Group2", "click BtnDaldedorConfirm", "frames 30", "click DialogBox", "frames 60", "click BtnDown");
            for (int i = 164; i > 156; i--) host.Type("click BtnLeft");
            Assert.Contains("button BtnCreate", host.Type("click BtnDown", "click BtnA", "click BtnAccept", "frames 60", "show"));
            Assert.Contains("LabRoomName: " + cara, host.Type("click BtnCreate", "show"));

            // The first search over UDP on 127.0.0.1 lists the room once a real second has passed (other
            // rooms on this machine may answer too).
            TestWorld.Click("BtnSearch", 0);
            StandIn.Frames(40);
            Assert.Null(SearchRow(cara));
            SearchWait();
            UISearchNode room = SearchRow(cara);
            Assert.NotNull(room);
            StandIn.Click(room.transform.Find("BtnJoin").gameObject);
            RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
            Assert.True(Together(host, () => rpcInRoom.GetPlayerNodeSize() == 2 && PlayerRow(cara) != null));
            Assert.True(Network.isClient);
            Assert.Equal(0, RoomMgr.state);
            Assert.Equal(cara, Text("Root/RoomPage/LabRoomName"));
            Assert.Contains("LabName: Dee", host.Type("frames 5", "show"));

            // A gift: the other player's box asks, and once accepted the creature is in its bag.
            StandIn.Click(PlayerRow(cara).transform.Find("BtnSendGift").gameObject);
            TestWorld.Click("BtnGift", 2);
            // A second gift while the first waits for its answer is refused here, so the bag keeps it.
            string second = DaldedorMgr.Instance.GetDaldedorDataInDB(10004).GetName();
            foreach (UIPkmNode node in UnityEngine.Object.FindObjectsOfType<UIPkmNode>())
                if (node.gameObject.activeInHierarchy && node.transform.Find("LabName").GetComponent<UILabel>().text == second)
                    StandIn.Click(node.transform.Find("BtnGift").gameObject);
            Assert.Equal(Localization.Get("k5182"), Active("LabMsg").GetComponent<UILabel>().text);
            TestWorld.Click("BtnAccept", 2);
            Assert.True(Together(host, () => host.Type("show").Contains("LabMsg: Dee: ")));
            host.Type("click BtnAccept");
            Assert.True(Together(host, () => DataManager.I.currData.GetDaldedorSize() == 1));
            Assert.Equal(10004, DataManager.I.currData.GetDaldedors()[0].hashId);
            Assert.True(Together(host, () => rpcInRoom.GetPlayerNode(new NetworkPlayer()).pkmNum == 2));

            // Both ready: this player reports ready, the host starts, and both get the skill rows.
            StandIn.Click(PlayerRow("Dee").transform.Find("BtnReady").gameObject);
            host.Type("frames 5", "click BtnReady");
            Assert.True(Together(host, () => TestWorld.Active("Skill0") && host.Type("show").Contains("button Skill0")));
            Assert.Equal(4, RoomMgr.state);
            LBattlePkm mine = MonoSingleton<LBattleMgr>.Instance.GetActioner(Network.player);
            LBattlePkm theirs = MonoSingleton<LBattleMgr>.Instance.GetActioner(new NetworkPlayer());
            Assert.Equal(mine.maxHealth, mine.health);

            // A turn: both pick a skill, the server plays it out on both sides, and the next turn asks again.
            TestWorld.Click("Skill0", 1);
            host.Type("click Skill0");
            Assert.True(Together(host, () => !TestWorld.Active("Skill0")));
            Assert.True(Together(host, () => TestWorld.Active("Skill0") && host.Type("show").Contains("button Skill0")));
            Assert.True(mine.health < mine.maxHealth);
            Assert.True(theirs.health < theirs.maxHealth);

            // The other host leaves mid-battle: the battle ends with the lost-host box.
            host.Dispose();
            Assert.True(TestWorld.RunUntil(() => TestWorld.Active("LabMsg"), 300));
            Assert.Equal(Localization.Get("k5175"), Active("LabMsg").GetComponent<UILabel>().text);
            Assert.False(Network.isClient);
        }
        UDPSearch.Instance.CloseSearch();
    }

    [Fact]
    public void LanAchievement_LookUpResetAndUseAnItemOnThisPeer()
    {
        NewGame("Dan");
        EnterLanSys();
        TestWorld.Click("BtnCreate", 5);

        DaldedorData pkm = DataManager.I.currData.GetDaldedors()[0];
        pkm.health = 1;
        TestWorld.Click("BtnLookUpSelf");
        Assert.NotNull(Active("PkmPage"));
        UIPkmNode node = UnityEngine.Object.FindObjectOfType<UIPkmNode>();
        Assert.Equal(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).GetName(), node.transform.Find("LabName").GetComponent<UILabel>().text);
        Assert.Equal("1/" + pkm.GetMaxHealth(), node.transform.Find("LabHp").GetComponent<UILabel>().text);
        Assert.NotNull(Active("BtnReset"));
        Assert.Null(StandIn.FindActive("BtnGift"));

        TestWorld.Click("BtnReset", 5);
        Assert.Equal(pkm.GetMaxHealth(), pkm.health);
        Assert.Equal(pkm.GetMaxHealth() + "/" + pkm.GetMaxHealth(), node.transform.Find("LabHp").GetComponent<UILabel>().text);
        TestWorld.Click("BtnClose");

        // A bag medicine listed on this player's page is used through the bag's target picker.
        DataManager.I.currData.UpdateItemAmount(3005, 2);
        pkm.health = 1;
        TestWorld.Click("BtnLookUpSelf");
        UIItemNode itemRow = UnityEngine.Object.FindObjectOfType<UIItemNode>();
        Assert.NotNull(itemRow);
        Assert.Equal(3005, itemRow.id);
        Assert.Equal("2", itemRow.transform.Find("LabNum").GetComponent<UILabel>().text);
        Assert.Equal(MonoSingleton<ItemMgr>.Instance.GetItem(3005).GetName(), itemRow.transform.Find("LabName").GetComponent<UILabel>().text);
        TestWorld.Click("BtnUse", 5);
        Assert.NotNull(Panel_Backpack_SelectPanel.Instance);
        TestWorld.Click("0", 5);
        Assert.True(pkm.health > 1);
        Assert.Equal(1, DataManager.I.currData.GetItems(3005)[0].amount);
        Assert.NotNull(Active("LabMsg"));
        TestWorld.Click("BtnAccept");
        TestWorld.Click("BtnClose");

        MonoSingleton<RoomMgr>.Instance.ExitRoom();
        UDPSearch.Instance.CloseSearch();
    }

    [Fact]
    public void LanAchievement_SyncManagerCreatesAndDestroysObjectsOnTheServer()
    {
        NewGame("Eve");
        EnterLanSys();
        TestWorld.Click("BtnCreate", 5);

        ShowObject created = null;
        EventHandler<InfoEventArgs> onCreated = (s, e) => created = (ShowObject)e.datas[0];
        EventManager.AddEventListener((int)Message.ShowObjectCreated, onCreated);
        SyncManager.Instance.SyncCreate(0, 7, new Vector3(1, 2, 3));
        EventManager.RemoveEventListener((int)Message.ShowObjectCreated, onCreated);

        Assert.NotNull(created);
        SyncObject so = created.syncObject;
        Assert.Equal(7, so.identifer);
        Assert.True(so.isOwn);
        Assert.True(created.isOwn);
        Assert.NotEqual(default(NetworkViewID), so.networkView.viewID);

        SyncManager.Instance.SyncDestroy(0, 7);
        StandIn.Frames(2);
        Assert.True(so == null);
        MonoSingleton<RoomMgr>.Instance.ExitRoom();
        UDPSearch.Instance.CloseSearch();
    }

    /// <summary>A new game (the mission holder and award queue come up with Boot) and the control pad (tips wait for it).</summary>
    static void NewGameWithMissions(string playerName)
    {
        TestWorld.Start("Start", 20);
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, playerName, "Rival");
        MonoSingleton<MissionManager>.Instance.LoadData();
        StandIn.LoadView("Panel_Control");
        StandIn.Frames(2);
    }

    [Fact]
    public void LanAchievement_AchievementsCountedTipShownClaimedAndChestsOpened()
    {
        NewGameWithMissions("Fay");
        AchievementTool tool = MonoSingleton<AchievementTool>.Instance;
        GameData gd = DataManager.I.currData;

        // A box opened and a first creature caught: both reach their first achievement.
        tool.GetBox();
        DaldedorData pkm = DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5);
        gd.CaptureDaldedor(pkm);
        tool.CatchPM(pkm);
        Assert.Equal(1, tool.boxNum);
        Assert.Equal(1, tool.pmTypeNum);
        Assert.Equal(1, gd.toolData.boxNum);
        Assert.True(tool.GetAchiDataByID(1101).isTip);
        Assert.True(tool.GetAchiDataByID(1001).isTip);
        Assert.False(tool.GetAchiDataByID(1002).isTip);

        StandIn.Frames(5);
        GameObject tip = Active("Panel_AchievementTip");
        Assert.Equal(Localization.Get("achi1101_name"), tip.transform.Find("Tips/LabName").GetComponent<UILabel>().text);
        StandIn.Frames(50);
        Assert.Equal(Localization.Get("achi1001_name"), tip.transform.Find("Tips/LabName").GetComponent<UILabel>().text);
        StandIn.Frames(50);
        Assert.Null(StandIn.FindActive("Panel_AchievementTip"));
        Assert.False(tool.isLoadTip);

        // NPCs beaten, badges, missions and levels are counted the same way.
        tool.GetNPC();
        tool.GetBadge();
        tool.CompleteMainMission();
        tool.CompleteBranchMission();
        pkm.level = 12;
        tool.UpLevelPM(pkm);
        Assert.Equal(1, tool.npcNum);
        Assert.Equal(1, tool.badgeNum);
        Assert.Equal(1, tool.mainMissionNum);
        Assert.Equal(1, tool.branchMissionNum);
        Assert.Equal(12, tool.maxLevelOne);
        foreach (int id in new[] { 1201, 1202, 1301, 1302, 1003 })
        {
            Assert.True(tool.GetAchiDataByID(id).isTip, "achievement " + id);
        }
        Assert.Equal(12, gd.toolData.maxLevelOne);
        StandIn.Frames(300);
        Assert.False(tool.isLoadTip);

        // The achievement panel: the box achievement is ready to claim under events.
        GameObject panel = StandIn.LoadView("Panel_Achievement");
        StandIn.Frames(2);
        TestWorld.Click("EventBtn", 2);
        AchievementItem boxItem = System.Array.Find(UnityEngine.Object.FindObjectsOfType<AchievementItem>(), i => i.achievement.hashID == 1101);
        Assert.NotNull(boxItem);
        Assert.True(boxItem.transform.Find("GetBtn").gameObject.activeSelf);
        int points = gd.achiPoint, diamond = gd.GetDiamond();
        StandIn.Click(boxItem.transform.Find("GetBtn").gameObject);
        StandIn.Frames(2);
        Assert.Equal(points + 300, gd.achiPoint);
        Assert.Equal(diamond + 5, gd.GetDiamond());
        Assert.True(tool.GetAchiDataByID(1101).isGet);
        Assert.Equal(gd.achiPoint.ToString(), panel.transform.Find("Root/AchiLabel").GetComponent<UILabel>().text);
        Assert.True(boxItem.transform.Find("Complete").gameObject.activeSelf);

        // Chests: closed below 1500 points, opened once the other early achievements (first creature,
        // an NPC beaten, a main and a side mission) are claimed too.
        int gold = gd.GetGold();
        TestWorld.Click("Sprite1", 2);
        Assert.Equal(gold, gd.GetGold());
        foreach (string tab in new[] { "PmBtn", "FightBtn", "MissionBtn" })
        {
            TestWorld.Click(tab, 2);
            foreach (AchievementItem item in UnityEngine.Object.FindObjectsOfType<AchievementItem>())
            {
                GameObject get = item.transform.Find("GetBtn").gameObject;
                if (get.activeInHierarchy && item.achievement.point == 300)
                {
                    StandIn.Click(get);
                    StandIn.Frames(2);
                }
            }
        }
        Assert.Equal(1500, gd.achiPoint);
        TestWorld.Click("Sprite1", 2);
        Assert.Equal(gold + 2000, gd.GetGold());
        Assert.True(gd.achiBoxStateList[0]);
        Assert.Equal("A2", Active("Sprite1").GetComponent<UISprite>().spriteName);
        TestWorld.Click("Sprite1", 2);
        Assert.Equal(gold + 2000, gd.GetGold());
        TestWorld.Click("Sprite2", 2);
        Assert.False(gd.achiBoxStateList[1]);
    }

    [Fact]
    public void LanAchievement_AudioSettingsKeptInPlayerPrefsAndAppliedAtStart()
    {
        TestWorld.NewGame("Gus");
        TestWorld.EnterPlay();
        AudioManager am = ResourceMgr<AudioClip, AudioManager>.Instance;
        TestWorld.Click("BtnShow");
        TestWorld.Click("BtnSetting");
        GameObject panel = UnityEngine.Object.FindObjectOfType<Panel_SystemSetting>().gameObject;
        UISlider music = panel.transform.Find("Root/Slider_Music").GetComponent<UISlider>();
        UISlider sound = panel.transform.Find("Root/Slider_Sound").GetComponent<UISlider>();
        Assert.Equal(0.5f, music.value);

        music.value = 0.8f;
        sound.value = 0.3f;
        Assert.Equal(0.8f, am.transform.Find("BgmAudioSource").GetComponent<AudioSource>().volume);
        Assert.Equal(0.3f, am.transform.Find("ClickAudioSource").GetComponent<AudioSource>().volume);

        TestWorld.Click("Btn_Music", 2);
        Assert.True(am.transform.Find("BgmAudioSource").GetComponent<AudioSource>().mute);
        Assert.False(panel.transform.Find("Root/Btn_Music/Sp_Confirm").gameObject.activeSelf);
        TestWorld.Click("Btn_Operate", 2);
        TestWorld.Click("Btn_Return", 2);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("BackGround_Music"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("BackGround_Sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("BackGround_Music_Switch"));
        Assert.Equal(1, PlayerPrefs.GetInt("BackGround_Sound_Switch"));
        Assert.Equal(0, PlayerPrefs.GetInt("oldOperation"));
        Assert.False(Panel_SystemSetting.GetIsOldOperate());

        // At the next start the saved values come back.
        PlayerPrefs.SetString(SystemSettingKey.LanguageKey, "k8253");
        AudioSource[] all = UnityEngine.Object.FindObjectsOfType<AudioSource>();
        all[0].loop = all[1].loop = true;
        all[0].Play();
        all[1].Play();
        GameObject start = new GameObject("StartSetting");
        start.AddComponent<System_StartSetting>();
        StandIn.Frames(2);
        Assert.Equal("English", Localization.language);
        Assert.Equal(0.8f, all[0].volume);
        Assert.Equal(0.3f, all[1].volume);
        // the music switch saved off pauses the music; the sound switch on leaves a playing sound on
        Assert.False(all[0].isPlaying);
        Assert.True(all[1].isPlaying);
    }

    /// <summary>The boot object's OutLog writes what is logged to OutLog.txt of the save folder.</summary>
    [Fact]
    public void LanAchievement_BootObjectWritesTheLogFile()
    {
        TestWorld.NewGame();
        Debug.Log("first line");
        Debug.LogWarning("second line");
        StandIn.Frames(2);
        string[] lines = System.IO.File.ReadAllLines(Application.persistentDataPath + "/OutLog.txt");
        int i = System.Array.IndexOf(lines, "first line");
        Assert.True(i >= 0);
        Assert.Equal("second line", lines[i + 1]);
    }

    static string Tips(GameObject panel)
    {
        return panel.transform.Find("Root/Sp_teachers_head/Sp_tipsBG/LabTips").GetComponent<UILabel>().text;
    }

    [Fact]
    public void LanAchievement_LearnerTutorialFollowsTheFirstCaptureFromMainMenuToTheShop()
    {
        TestWorld.NewGame("Joy");
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3004, 1);
        TestWorld.EnterPlay();
        // up past the pond into the grass, where a wild creature is met and caught
        TestWorld.Steps("BtnUp", 2);
        TestWorld.Steps("BtnRight", 8);
        TestWorld.Steps("BtnUp", 5);
        TestWorld.Steps("BtnLeft", 2);
        Assert.True(TestWorld.RunUntil(() => TestWorld.Active("BtnCatch")), "no wild battle");
        TestWorld.Click("BtnCatch");
        TestWorld.Click("Catch0", 120);
        TestWorld.Click("BtnCapturedOk", 30);
        Assert.True(TestWorld.RunUntil(() => TestWorld.Active("ClickPanel")), "no tutorial after the first capture");
        GameObject panel = UnityEngine.Object.FindObjectOfType<Panel_tutorial_Learner>().gameObject;
        Assert.Equal(Localization.Get("k8361"), Tips(panel));
        TestWorld.Click("ClickPanel", 30);
        Assert.Equal(Localization.Get("k8362"), Tips(panel));
        // The next step opens the shop's page on the main menu and points at its goods.
        TestWorld.Click("ClickPanel", 30);
        Assert.Equal(Localization.Get("k8363"), Tips(panel));
        Assert.True(panel.GetComponentInChildren<UIFilter>().gameObject.activeSelf);
        // The Boutique: the last step points at the learning machine (item 3033) and waits for a tap.
        TestWorld.Click("ClickPanel", 30);
        Assert.Equal(Localization.Get("k8364"), Tips(panel));
        Assert.NotNull(Panel_Mall.Instance.GetMallItem(3033, Panel_Mall.SelectType.Boutique));
        Assert.False(gd.IsFirstPlayTutorial_Learner);
        TestWorld.Click("ClickPanel", 5);
        Assert.True(gd.IsFirstPlayTutorial_Learner);
    }

    [Fact]
    public void LanAchievement_AllotExpTutorialStepsThroughItsTipsToTheMainButton()
    {
        TestWorld.Start("Start", 20);
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Kit", "Rival");
        Application.LoadLevel("Play");
        StandIn.Frames(30);

        GameObject view = StandIn.LoadView("UIAllotExpTutorial");
        StandIn.Frames(1);
        UISingleton<UIAllotExpTutorial>.Instance.PlayIt(null);
        Assert.True(view.transform.Find("Root/Tips/Tip0").gameObject.activeSelf);
        TestWorld.Click("Container", 1);
        Assert.False(view.transform.Find("Root/Tips/Tip0").gameObject.activeSelf);
        Assert.True(view.transform.Find("Root/Tips/Tip1").gameObject.activeSelf);
        TestWorld.Click("Container", 1);
        Assert.True(view.transform.Find("Root/Tips/Tip2").gameObject.activeSelf);
        Assert.False(view.transform.Find("Root/Container").gameObject.activeSelf);
        Assert.True(view.transform.Find("Root/Finger").gameObject.activeSelf);
        Assert.True(view.GetComponentInChildren<UIFilter>().gameObject.activeSelf);
    }

    [Fact]
    public void LanAchievement_AreaMusicBattleMusicAndMute()
    {
        NewGameWithMissions("Max");
        AudioManager am = ResourceMgr<AudioClip, AudioManager>.Instance;
        AudioSource bgm = am.transform.Find("BgmAudioSource").GetComponent<AudioSource>();
        AudioSource battle = am.transform.Find("BattleBgmSource").GetComponent<AudioSource>();
        Assert.Equal(0.25f, bgm.volume);
        // The battle track names are statics of AudioManager that outlive an earlier test's battle;
        // stopping battle music is the game's own way of forgetting them.
        am.BattleBGMStop();

        am.BGMAudioPlay(GameAreaType.WO_T2_H3_L1);
        StandIn.Frames(5);
        Assert.True(bgm.isPlaying);
        Assert.Equal("bgm_start", bgm.clip.name);

        am.BattleBGMPlay(BattleSound.CombatMusic);
        StandIn.Frames(5);
        Assert.True(battle.isPlaying);
        Assert.NotNull(battle.clip);
        Assert.False(bgm.isPlaying);

        am.BattleBGMStop();
        Assert.True(bgm.isPlaying);
        Assert.Null(battle.clip);

        am.SetMusicSwitch(false);
        Assert.True(bgm.mute);
        am.BGMAudioPlay(GameAreaType.WO_T1_H4_L2);
        StandIn.Frames(5);
        Assert.Equal("bgm_start", bgm.clip.name);
    }
}
