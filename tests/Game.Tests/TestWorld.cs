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
        if (scene != null)
        {
            Application.LoadLevel(scene);
            StandIn.Frames(frames);
        }
        return save;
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
