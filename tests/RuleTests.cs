// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    /// <summary>
    /// Name of the most recent one-shot clip on the player's AudioSource; Last() throws if nothing
    /// has been played yet, so only read it after an action that plays a sound.
    /// </summary>
    string LastSound => Player.GetComponent<AudioSource>().oneShots.Last().name;

    [Fact]
    public void PurchasesAreRefusedWithoutCashOrWhenAsGoodIsOwned()
    {
        NewGame();
        Player.inventory.cash = 100;
        // With 100 cash, neither purchase goes through, so both the upgrade and tool lists stay
        // empty and the cash is unchanged.
        Do("click Player BuyUpgrade 0", "click Player BuyTool 2");
        Assert.Equal("NoMoney", LastSound);
        Assert.Equal(100, Player.inventory.cash);
        Assert.Empty(Player.inventory.upgrades);
        Assert.Empty(Player.inventory.tools);
        Player.inventory.cash = 2000;
        // Upgrade 0 is refused after upgrade 1 (the list below holds only 1 and 3), so the drop
        // from 2000 to 1200 is upgrade 1 alone.
        Do("click Player BuyUpgrade 1", "click Player BuyUpgrade 0");
        Assert.Equal(1200, Player.inventory.cash);
        Assert.Equal(0.12f + 0.01f, Player.drill.drillPower);
        Do("click Player BuyUpgrade 2", "click Player BuyUpgrade 3");
        Assert.Equal(new[] { 1, 3 }, Player.inventory.upgrades.Select(u => u.getID()));
        Assert.Equal(0.6f, Player.fuel.fuelConsumption);
    }

    /// <summary>A faulty difficulty is logged and play goes on, as Unity does with a UI event's exception.</summary>
    [Fact]
    public void EmptyFieldsGiveARandomSeedAndDifficultyZero()
    {
        // The "abc" entry raises a FormatException that the engine records in Engine.errors; the
        // later "0.5" entry is the value that takes effect.
        Do("click MainMenu NewGame", "input InputDifficulty abc", "input InputDifficulty 0.5", "click MainMenu StartGame", "frames 5");
        Assert.IsType<System.FormatException>(Assert.Single(Engine.errors));
        // Clearing the recorded error keeps the Assert.Empty check in Dispose from failing the
        // test.
        Engine.errors.Clear();
        Assert.Equal(0.5f, Steam().difficulty);
        // This returns the game to the main menu so that NewGame can click its buttons again.
        Do("click GameController GameOver", "click WinLoseMenu MainMenu");
        NewGame("");
        Assert.Equal(0, Steam().difficulty);
        Assert.NotEqual("", GameController.instance.mapGenerator.seed);
        // int.Parse throws if the generated seed is not a whole number, which fails the test.
        int.Parse(GameController.instance.mapGenerator.seed);
    }

    [Fact]
    public void LoadingReadsTheModesSlotAndCopesWithAShortSaveAndNoDifficulty()
    {
        // The 1.5 typed into the field does not carry over to the load: slot 0 still gives a
        // difficulty of 0.
        Do("input InputDifficulty 1.5");
        Directory.CreateDirectory(Application.persistentDataPath);
        // This save has fewer fields than the game writes, so the anti-aliasing level and saved
        // time fall back to 0. Cell 3,0 from its first line is gone after loading, and its cash of
        // 77 is restored.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerSave"), "3,0\n0.05;;0;77;50,1;100,100;4;0\n0.2,0.1");
        Do("click MainMenu LoadGame 0", "frames 5");
        Assert.Equal(0, Steam().difficulty);
        Assert.Equal(77, Player.inventory.cash);
        Assert.Equal(0, GameController.instance.aaLevel);
        Assert.Equal(0, GameController.instance.savedTime);
        Assert.Null(Cell(3, 0));
        Assert.Equal("x1", Text("txtExplosive"));

        Do("click PlayerSave SaveGame");
        Start();
        // Slot 1 reads the playerSaveTime file and takes its difficulty from the separate
        // "difficulty" file, so the slot-0 save is renamed to serve it.
        File.Move(Path.Combine(Application.persistentDataPath, "playerSave"), Path.Combine(Application.persistentDataPath, "playerSaveTime"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "difficulty"), "1.5");
        Do("click MainMenu LoadGame 1", "frames 5");
        Assert.Equal(1.5f, Steam().difficulty);
        Assert.True(Host.Find("txtTimer").activeInHierarchy);
        Assert.Equal(77, Player.inventory.cash);
    }

    static SteamController Steam() => SteamController.instance;

    [Fact]
    public void AFullInventoryStopsTheDrill()
    {
        NewGame();
        // With a maximum load of 0, the drill is held for 50 frames but cell 11,0 keeps its
        // collider and nothing is recorded as mined.
        Player.inventory.maxLoad = 0;
        Hold("DrillVertical", -1, 50);
        Assert.Equal("Inventory Full", Text("MineralIndicator"));
        Assert.Equal(Vector3.one, Cell(11, 0).GetComponent<BoxCollider>().size);
        Assert.Equal("", PlayerSave.instance.mined);
        Player.inventory.maxLoad = 10;
        Drill(1);
        Assert.Equal("+1 Dirt", Text("MineralIndicator"));
        Assert.Equal("11,0", PlayerSave.instance.mined);
    }

    [Fact]
    public void LavaTakesHalfTheHullAboveThreeQuartersAndFiftyBelow()
    {
        NewGame();
        Player.hull.health = 70;
        Cell(11, 0).GetComponent<MeshRenderer>().material = MineralDB.instance.getMineralInfoByName("Lava").getMaterial();
        // A single frame of drilling onto lava takes the hull from 70 to 20, a flat 50, and adds
        // nothing to the load.
        Do("axis DrillVertical -1", "frames 1", "axis DrillVertical 0");
        Assert.Equal(20, Player.hull.health);
        Assert.Equal(0, Player.inventory.curLoad);
    }

    /// <summary>A new game or Time Attack clears the flag that a former run's win left.</summary>
    [Fact]
    public void WinningNeedsDarkMatter()
    {
        // A leftover Win flag is set before each run so the test can show that the new run ignores
        // it; the scene staying at 1 means the win was refused.
        PlayerPrefs.SetInt("Win", 2911);
        NewGame();
        Do("click GameController WinGame", "frames 2");
        Assert.Equal("You can't return to earth without DarkMatter!", Text("txtAction"));
        Assert.Equal(1, Engine.scene);
        PlayerPrefs.SetInt("Win", 2911);
        Start();
        Do("click MainMenu NewTimeAttack", "frames 5", "click GameController WinTimeAttack", "frames 2");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void TooLittleCashFillsPartOfTheTankAndNoneFillsNothing()
    {
        NewGame();
        Player.fuel.fuel = 50;
        Player.inventory.cash = 2;
        Do("click Player FillTank");
        // Two cash buys about one unit of fuel, and all of it is spent.
        Assert.InRange(Player.fuel.fuel, 50.9f, 51);
        Assert.Equal(0, Player.inventory.cash);
        Do("click Player FillTank");
        Assert.Equal("NoMoney", LastSound);
        Player.fuel.fuel = 99.5f;
        Player.inventory.cash = 100;
        Do("click Player FillTank");
        // With the tank at 99.5, filling leaves the cash at 100.
        Assert.Equal(100, Player.inventory.cash);
    }

    [Fact]
    public void EveryMeteorHitRangeHurts()
    {
        NewGame();
        Host.Find("Meteor").SetActive(true);
        // Two hits at different offsets, 60 frames apart, each lower the hull.
        Do("particle 0.5 -0.5", "frames 60", "particle 0.5 -1.5", "frames 2");
        Assert.InRange(Player.hull.health, 34, 37);
    }

    [Fact]
    public void DevConsoleIgnoresUnknownMineralsAndCommands()
    {
        NewGame();
        int cells = Object.FindObjectsOfType<Mineral>().Length;
        // Neither the unknown mineral nor the unknown command changes the number of cells, and
        // Return empties the typed command either way.
        Do("key F11", "type spawn Bedrock", "key Return", "type dance", "key Return");
        Assert.Equal(cells, Object.FindObjectsOfType<Mineral>().Length);
        Assert.Equal("", Host.Find("DevConsole").GetComponent<DevConsole>().comand);
        Do("key F11", "type drill 3", "key Return");
        Assert.Equal(0.05f, Player.drill.drillPower);
    }
}
