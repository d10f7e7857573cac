using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the engine stand-in on the repo's assets/ with a fresh save folder, as the host does.
/// </summary>
public static class TestWorld
{
    public static readonly string Assets = FindAssets();

    static string FindAssets()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !Directory.Exists(Path.Combine(dir, "assets", "views")))
            dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "assets");
    }

    /// <summary>A new, empty save folder and a reset engine; loads the scene when one is named.</summary>
    public static string Start(string scene = null, int frames = 10)
    {
        string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        // the LAN room search sends here, never to the broadcast address
        Environment.SetEnvironmentVariable("GAME_UDP_ADDRESS", "127.0.0.1");
        StandIn.Init(Assets, save);
        // the same rolls on every run, so a test never depends on luck
        UnityEngine.Random.seed = 1;
        if (scene != null)
        {
            Application.LoadLevel(scene);
            StandIn.Frames(frames);
        }
        return save;
    }

    /// <summary>
    /// The title screen up and past its notice, then a new game's data with one starter, as the
    /// new-game panel leaves it before Play loads.
    /// </summary>
    public static DaldedorData NewGame(string playerName = "Ann", int starter = 10001, int level = 5)
    {
        Start("Start", 20);
        Click("BtnNotice");
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, playerName, "Rival");
        DaldedorData pkm = DaldedorMgr.Instance.GetDaldedorDataInDB(starter).RandomDaldedor(level);
        Assert.True(DataManager.I.currData.CaptureDaldedor(pkm));
        DoorPlateManager.currAreaStr = string.Empty;
        return pkm;
    }

    /// <summary>Loads Play as the loader does and waits until the player stands where the save says.</summary>
    public static PlayerControl EnterPlay(int frames = 40)
    {
        LoadSceneManager.Instance.LoadSceneByName("Play");
        StandIn.Frames(frames);
        PlayerControl pc = PlayerControl.Instance;
        Assert.NotNull(pc);
        return pc;
    }

    /// <summary>Runs frames until done holds, at most maxFrames; tells whether it came to hold.</summary>
    public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            StandIn.Frame();
        }
        return done();
    }

    public static bool Active(string name) { return StandIn.FindActive(name) != null; }

    /// <summary>The battle menu is up, waiting for the player's skill.</summary>
    public static bool MenuOpen() { return Active("BtnSkill") && Active("Skill0"); }

    /// <summary>The first skill row of the battle menu that still has PP, or null.</summary>
    public static string SkillWithPP()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject row = StandIn.FindActive("Skill" + i);
            if (row != null && !row.GetComponent<UILabel>().text.Contains(" 0/"))
                return row.name;
        }
        return null;
    }

    /// <summary>Fights with the first skill that has PP left until the battle is over, closing the result panels.</summary>
    public static bool FightToTheEnd()
    {
        return RunUntil(() =>
        {
            if (!BattleMgr.Instance.battling) return true;
            foreach (string b in new[] { "BtnResultOk", "BtnLevelUpOk", "BtnGetSkillOk", "BtnCapturedOk" })
            {
                if (Active(b)) { Click(b, 1); return false; }
            }
            string skill = Active("BtnSkill") ? SkillWithPP() : null;
            if (skill != null) Click(skill, 2);
            return false;
        }, 6000);
    }

    /// <summary>n presses of a direction button, one tile each.</summary>
    public static void Steps(string btn, int n)
    {
        for (int i = 0; i < n; i++)
            Click(btn, 15);
    }

    /// <summary>A press on a door or map switch, then the frames until the player stands in that area with control back.</summary>
    public static void Through(string btn, GameAreaType area)
    {
        Click(btn, 15);
        Assert.True(RunUntil(() => TransferManager.Instance.currGameArea == area && PlayerControl.Instance.CanControl(), 600), "not in " + area);
    }

    /// <summary>Clicks the active object of that name, then runs frames.</summary>
    public static void Click(string name, int frames = 10)
    {
        GameObject go = StandIn.FindActive(name);
        Assert.True(go != null, "no active object named " + name);
        StandIn.Click(go);
        StandIn.Frames(frames);
    }
}
