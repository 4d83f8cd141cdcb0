// Each test starts a fresh engine with the example's scenes and plays through the host's commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected Host host;
    readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

    protected Play()
    {
        SteamClient.Reset();
        Application.persistentDataPath = saves;
        Start();
    }

    /// <summary>Starts the game again, as a player would; saves and Steam's data stay.</summary>
    protected void Start()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        host = new Host(output);
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines) host.Do(line);
    }

    protected void NewGame(string seed = "42") =>
        Do("click MainMenu NewGame", "input InputSeed " + seed, "click MainMenu StartGame", "frames 20");

    protected static PlayerController Player => PlayerController.instance;
    protected static string Text(string name) => Host.Find(name).GetComponent<Text>().text;
    protected string Saved(string name) => File.ReadAllText(Path.Combine(saves, name));

    /// <summary>Holds an axis for some frames, then lets it go.</summary>
    protected void Hold(string axis, float value, int frames) =>
        Do($"axis {axis} {value}", "frames " + frames, $"axis {axis} 0");

    /// <summary>Holds a drill axis (sideways, pushing the ship that way too) until that many more cells have broken.</summary>
    protected void Drill(int cells, string axis = "DrillVertical", float value = -1)
    {
        int goal = Mined() + cells;
        string push = axis == "DrillVertical" ? "Vertical" : "Horizontal";
        Do($"axis {axis} {value}", $"axis {push} {(push == "Vertical" ? 0 : value)}");
        for (int i = 0; i < 600 && Mined() < goal; i++) host.Frames(1);
        Do($"axis {axis} 0", $"axis {push} 0", "frames 30");
    }

    protected static int Mined() => PlayerSave.instance.mined == "" ? 0 : PlayerSave.instance.mined.Split(';').Length;

    protected static Mineral Cell(int x, int y) => UnityEngine.Object.FindObjectsOfType<Mineral>()
        .FirstOrDefault(m => GameController.instance.mapGenerator.getMineralPositionToArray(m.transform.position).Equals(new Vector2(x, y)));

    protected static bool Achieved(string name)
    {
        SteamUserStats.GetAchievement(name, out bool done);
        return done;
    }

    public void Dispose()
    {
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Empty(Engine.errors);
    }
}
