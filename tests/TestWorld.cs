// Builds the game's world through the start's own code, with the game server stand-in on a
// loopback port of the tests' own, and a fresh save file for each world.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestWorld
{
    static WebApplication server;
    public static string ServerUrl;

    /// <summary>A new world with a new save; no server at all when withServer is false.</summary>
    public static void Boot(bool withServer = true)
    {
        if (server == null)
        {
            server = GameServer.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            ServerUrl = server.Urls.First();
        }
        Environment.SetEnvironmentVariable("GAME_API_URL", withServer ? ServerUrl : "http://127.0.0.1:9");
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs.json"));
        Restart();
    }

    /// <summary>Ends the process's world and starts it again on the same save.</summary>
    public static void Restart()
    {
        Host.Reset();
        World.Boot();
        Host.Run(0.3f);
    }

    public static DataPlayer Player => TheDataManager.Instance.THE_DATA_PLAYER;

    public static void Click(string path)
    {
        Assert.True(World.Click(path), "no active object at " + path);
        Host.Run(0.05f);
    }

    public static string Text(string path) => World.Find(path).GetComponent<Text>().text;
}
