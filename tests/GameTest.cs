using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, from a cleared engine, on a fresh data folder,
/// and fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "litter-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityEngine.Random.InitState(7);
        Host.Setup(DataDir);
    }

    public void Dispose()
    {
        var errors = Engine.Errors.ToList();
        Engine.Reset();
        Directory.Delete(DataDir, true);
        Assert.Empty(errors);
    }

    protected void Restart() => Host.Setup(DataDir);

    protected static string Run(params string[] commands) => string.Join("\n", commands.Select(Host.Execute));

    protected static GameObject Obj(string path) => Host.Find(path);
    protected static bool Shown(string path) => Obj(path).activeInHierarchy;
    protected static string TextOf(string path) => Obj(path).GetComponent<Text>().text;
    protected static string SpriteOf(string path) => Obj(path).GetComponent<Image>().sprite?.name;
    protected static int Count(string line) => Engine.Lines.Count(l => l == line);

    protected static PlayerManager Players => UnitySingleton<PlayerManager>.Instance;
    protected static PlayerSelf Self => Players.playerSelf;
    protected static GameController Game => UnitySingleton<GameController>.Instance;

    /// <summary>From the start screen through matchmaking into about 0.2 s of a match.</summary>
    protected static void StartMatch()
    {
        Run("click Canvas/Content/BtnStartGame", "wait 2.6");
        Assert.Equal("GameScene", Engine.SceneName);
    }

    /// <summary>Puts every AI far off the map, where nothing meets them for a while.</summary>
    protected static void ParkAIs()
    {
        for (int i = 0; i < Players.list_playerAI.Count; i++)
            Players.list_playerAI[i].transform.position = new Vector3(100 + 10 * i, 100, 0);
    }
}
