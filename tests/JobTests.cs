// One short test for each job the game offers, played from the main menu as a player would.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : Play
{
    /// <summary>The fixed row shows that the world does not change from one run of the game to the next.</summary>
    [Fact]
    public void NewGameWithSeedAndDifficultyBuildsTheSameWorldForTheSameSeed()
    {
        // The first game goes through the menu with a typed seed and difficulty, and the logged
        // "scene 1" shows that the game scene was loaded.
        Do("click MainMenu NewGame", "input InputSeed 42", "input InputDifficulty 0.5", "click MainMenu StartGame", "frames 5");
        Assert.Contains("scene 1", output.ToString());
        // The 0.5 added in the expected abundance matches the difficulty typed above; the last
        // argument compares to three decimals.
        Assert.Equal(0.95f + 0.5f, MineralDB.instance.getMineralInfoByID(17).getAbundancy(), 3);
        // Cloned because the second game may write into the same array, and the loop below would
        // then compare the array with itself.
        int[,] first = (int[,])GameController.instance.mapGenerator.world.Clone();

        // Restarts the host and starts a second game with the same seed through NewGame instead of
        // the menu.
        Start();
        NewGame("42");
        int[,] again = GameController.instance.mapGenerator.world;
        // Only the first chunk, 20 columns by 5 rows, is compared.
        for (int x = 0; x < 20; x++)
            for (int y = 0; y < 5; y++)
                Assert.Equal(first[x, y], again[x, y]);
        Assert.Equal("21212102211102001010", string.Join("", Enumerable.Range(0, 20).Select(x => again[x, 4])));
    }

    [Fact]
    public void NewTimeAttackShowsTheTimerAndSavesToItsOwnSlot()
    {
        Do("click MainMenu NewTimeAttack", "frames 100");
        Assert.True(Host.Find("txtTimer").activeInHierarchy);
        Assert.Equal("2", Text("txtTimer"));
        Do("click PlayerSave SaveGame");
        // The time-attack save has an empty first line, where the normal save keeps its mined
        // cells. The normal playerSave slot is never written, so reading it throws.
        Assert.StartsWith("\n", Saved("playerSaveTime"));
        Assert.Throws<System.IO.FileNotFoundException>(() => Saved("playerSave"));
    }

    /// <summary>Loaded in a new start (prefs read back from their file) and in the same run, for a typed seed and a random one,
    /// on a system whose decimal separator is a comma.</summary>
    [Fact]
    public void LoadGameBringsBackTheSavedGame()
    {
        // A clone of the invariant culture with the comma and the dot swapped becomes the current
        // culture, so a save or load that formats or parses floats with the current culture breaks
        // the round trip.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        // The empty seed covers a game started without a typed seed.
        foreach (string seed in new[] { "42", "" })
        {
            Start();
            NewGame(seed);
            Drill(5);
            Player.inventory.cash = 1000;
            // Each click changes something the save must carry: an upgrade, a tool, the music
            // volume and the anti-aliasing text. The 100 frames let enough play time pass for the
            // check that savedTime is above 2.
            Do("click Player BuyUpgrade 6", "click Player BuyTool 1", "input VolumeSlider 0.3", "click GameController ChangeAALevel", "frames 100");
            // Set just before saving, so the saved value is exactly 3.
            Player.daysSurvive = 3;
            Do("click PlayerSave SaveGame");
            // Captured after saving, since saving sells the cargo and changes the cash.
            float cash = Player.inventory.cash, fuel = Player.fuel.fuel, consumption = Player.fuel.fuelConsumption;
            string cells = Cells(), aa = Text("btnAA");

            // A second Start is a new start, so the loaded values can only come from the save and
            // the prefs file.
            Start();
            Do("click MainMenu LoadGame 0", "frames 5");
            Assert.Equal(cells, Cells());
            Assert.Equal(aa, Text("btnAA"));
            Assert.Equal(cash, Player.inventory.cash);
            // Fuel may drop by up to 0.5 over the frames run since the save, but it may not rise.
            Assert.InRange(Player.fuel.fuel, fuel - 0.5f, fuel);
            Assert.Equal(consumption, Player.fuel.fuelConsumption);
            // 25 rather than the starting limit of 10 shown in txtLoad, so the bought upgrade
            // survives the load.
            Assert.Equal(25, Player.inventory.maxLoad);
            Assert.Equal("x1", Text("txtBeacon"));
            Assert.Equal(3, Player.daysSurvive);
            Assert.Equal(0.3f, GameController.instance.GetComponent<MusicPlayer>().masterVolume);
            // The fifth line of the save holds savedTime rounded to a whole number.
            Assert.Equal(Mathf.RoundToInt(GameController.instance.savedTime), int.Parse(Saved("playerSave").Split('\n')[4]));
            Assert.True(GameController.instance.savedTime > 2);

            // Loading again in the same run, after losing and going back to the menu, must give
            // the same cells.
            Do("click GameController GameOver", "click WinLoseMenu MainMenu", "click MainMenu LoadGame 0", "frames 5");
            Assert.Equal(cells, Cells());
        }
    }

    /// <summary>The first chunk, mined cells as "-", lava and the rest by their material.</summary>
    static string Cells() => string.Join(" ", Enumerable.Range(0, 5).SelectMany(y => Enumerable.Range(0, 20).Select(x => Cell(x, y)?.getName() ?? "-")));

    [Fact]
    public void WorldIsBuiltInSeededChunksThatFollowThePlayerAndTheCamera()
    {
        NewGame();
        MapGenerator map = GameController.instance.mapGenerator;
        // The top row of the world is all ID 1, while row 4 already holds other IDs.
        for (int x = 0; x < 20; x++) Assert.Equal(1, map.world[x, 0]);
        Assert.Contains(Enumerable.Range(0, 20).Select(x => map.world[x, 4]), id => id != 1);
        Assert.True(MineralDB.instance.getMineralInfoByName("Stone").getPrice() > MineralDB.instance.getMineralInfoByName("Dirt").getPrice());
        // Deeper chunks appear only when needed: Depth1 after two drilled cells, Depth2 after the
        // camera pans down, and Depth5 after End and 60 frames.
        Assert.Null(Host.Find("Depth1"));
        Drill(2);
        Assert.NotNull(Host.Find("Depth1"));
        Hold("CamVertical", -1, 200);
        Assert.NotNull(Host.Find("Depth2"));
        Do("key End", "frames 60");
        Assert.NotNull(Host.Find("Depth5"));
        // About a fifth of the ID 0 cells below the first chunk turn to lava; the rest are holes.
        var lava = UnityEngine.Object.FindObjectsOfType<Mineral>().Where(m => m.getName().StartsWith("Lava"))
            .Select(m => map.getMineralPositionToArray(m.transform.position)).ToHashSet();
        // ID 0 cells in rows 5 to 29, the 25 rows under the first chunk.
        var idZero = (from x in Enumerable.Range(0, 20) from y in Enumerable.Range(5, 25) where map.world[x, y] == 0 select new Vector2(x, y)).ToList();
        // Their lava share is taken as an integer percent: 60 lava cells out of 300 gives 20,
        // which is inside 10 to 35.
        Assert.InRange(idZero.Count(lava.Contains) * 100 / idZero.Count, 10, 35);
    }

    [Fact]
    public void DrillingDownAndSidewaysCarriesTheMineralAndSavesTheCell()
    {
        NewGame();
        // The first cell drilled down is (11,0), and the mined list stores it as "x,y".
        Drill(1);
        Assert.Equal("+1 Dirt", Text("MineralIndicator"));
        Assert.Equal("1/10", Text("txtLoad"));
        Assert.Equal("11,0", PlayerSave.instance.mined);
        // Sideways drilling takes (10,0) on the left and (12,0) on the right, so three minerals
        // now fill the load.
        Drill(1, "DrillHorizontal", -1);
        Assert.Null(Cell(10, 0));
        Drill(1, "DrillHorizontal", 1);
        Assert.Null(Cell(12, 0));
        Assert.Equal("3/10", Text("txtLoad"));
    }

    [Fact]
    public void DrillingLavaCostsHullAndExplodes()
    {
        NewGame();
        // The cell becomes lava only by taking lava's material.
        Mineral lava = Cell(11, 0);
        lava.GetComponent<MeshRenderer>().material = MineralDB.instance.getMineralInfoByName("Lava").getMaterial();
        Drill(1);
        // One lava cell leaves the hull between 50 and 55, uses up the explosion and removes the
        // neighbour at (10,0).
        Assert.InRange(Player.hull.health, 50, 55);
        Assert.False(Player.explosion.canExplode);
        Assert.Null(Cell(10, 0));
        // The lava is not saved as mined (see PlayerExplosion); the cells beside it are.
        Assert.Equal("10,0;12,0", PlayerSave.instance.mined);
    }

    /// <summary>Marks the spot above the ship, flies up, spawns DarkMatter there and drills it.</summary>
    void MineDarkMatter()
    {
        Player.inventory.maxLoad = 40;
        // F11 opens the console, and "mark" stores the ship's spot before it flies up for 25
        // frames.
        Do("key F11", "type mark", "key Return");
        Hold("Vertical", 1, 25);
        // The DarkMatter appears at the marked spot below the ship, and drilling one cell reaches
        // it.
        Do("type spawn DarkMatter", "key Return", "frames 60");
        Drill(1);
    }

    [Fact]
    public void SellingAllPaysThePricesAndDarkMatterSetsTheWinFlag()
    {
        NewGame();
        Drill(2);
        // Two dirt cells sell for twice the dirt price; the cash text is the bare number followed
        // by "$".
        float dirt = MineralDB.instance.getMineralInfoByName("Dirt").getPrice();
        Do("click Player sellAll");
        Assert.Equal(2 * dirt, Player.inventory.cash);
        Assert.Equal(2 * dirt + "$", Text("txtCash"));
        Assert.Equal("0/10", Text("txtLoad"));
        MineDarkMatter();
        // Cleared first, so the value read back can only come from this sale.
        PlayerPrefs.SetInt("Win", 0);
        Do("click Player sellAll");
        Assert.Equal(2911, PlayerPrefs.GetInt("Win"));
    }

    [Fact]
    public void UpgradesAreBoughtWithTheShipsBonus()
    {
        NewGame();
        Player.inventory.cash = 1000;
        // Upgrade 0 costs 200 and raises drill power by 0.01 from 0.08. It also recolours the
        // first material of the drill.
        Do("click Player BuyUpgrade 0");
        Assert.Equal(0.08f + 0.01f, Player.drill.drillPower);
        Assert.Equal("800$", Text("txtCash"));
        Assert.Equal(new Color(0.8f, 0.5f, 0.2f), Host.Find("Drill").GetComponent<MeshRenderer>().materials[0].color);
        // Upgrade 4 raises the hull maximum to 150 and recolours the ship body.
        Do("click Player BuyUpgrade 4");
        Assert.Equal(150, Player.hull.maxHealth);
        Assert.Equal(new Color(0.5f, 0.5f, 0.6f), Host.Find("ShipBody").GetComponent<MeshRenderer>().materials[0].color);
    }

    [Fact]
    public void ToolsAreBoughtAndUsed()
    {
        NewGame();
        Player.inventory.cash = 1000;
        // Tools 0, 1 and 2 are the explosive, the beacon and the insurance. One of each costs 275
        // in all.
        Do("click Player BuyTool 0", "click Player BuyTool 1", "click Player BuyTool 2");
        Assert.Equal(new[] { "x1", "x1", "x1" }, new[] { Text("txtExplosive"), Text("txtBeacon"), Text("txtInsurance") });
        Assert.Equal(725, Player.inventory.cash);
        // Three cells down, so one frame after the explosive the cells on either side at row 2 are
        // gone.
        Drill(3);
        Do("button Explosive");
        Assert.Equal("x0", Text("txtExplosive"));
        Do("frames 1");
        Assert.Null(Cell(10, 2));
        Assert.Null(Cell(12, 2));
        // The beacon moves the ship straight to (1.6, 1, 0).
        Do("button Beacon");
        Assert.Equal(new Vector3(1.6f, 1, 0), Player.transform.position);
        Do("frames 60");
        // While insurance is held, a hit of 500 restores full health and uses up the insurance
        // instead of ending the game, so "scene 2" is never logged.
        Player.hull.getHit(500);
        Assert.Equal(Player.hull.maxHealth, Player.hull.health);
        Assert.Equal("x0", Text("txtInsurance"));
        Assert.DoesNotContain("scene 2", output.ToString());
    }

    [Fact]
    public void FuelBurnsAndIsBoughtBack()
    {
        NewGame();
        Do("frames 100");
        // 100 idle frames burn between 2.3 and 2.6 fuel.
        Assert.InRange(Player.fuel.fuel, 97.4f, 97.7f);
        Player.inventory.cash = 100;
        // Refilling to 100 from there costs 5 cash.
        Do("click Player FillTank");
        Assert.Equal(100, Player.fuel.fuel, 1);
        Assert.Equal(95, Player.inventory.cash);
        // With an empty tank the hull loses health: two frames leave it at 93.
        Player.fuel.fuel = 0;
        Do("frames 2");
        Assert.Equal(93, Player.hull.health);
    }

    [Fact]
    public void HullTakesFallDamageRegeneratesAndDeathEndsTheGame()
    {
        NewGame();
        // 70 frames of thrust and 200 frames to come down, and the fall leaves the hull between 1
        // and 80.
        Hold("Vertical", 1, 70);
        Do("frames 200");
        int hurt = Player.hull.health;
        Assert.InRange(hurt, 1, 80);
        // Over the next 50 frames the hull regenerates exactly 2.
        Do("frames 50");
        Assert.Equal(hurt + 2, Player.hull.health);
        // A hit larger than any health loads scene 2 with the death message within two frames.
        Player.hull.getHit(500);
        Do("frames 2");
        Assert.Contains("scene 2", output.ToString());
        Assert.StartsWith("Oh no! You died", Text("txtCongrats"));
    }

    [Fact]
    public void SavingSellsTheCargoAndWritesTheSaveAndDifficulty()
    {
        Do("click MainMenu NewGame", "input InputSeed 42", "input InputDifficulty 2", "click MainMenu StartGame", "frames 5");
        Drill(1);
        Do("click PlayerSave SaveGame");
        // Saving sells the cargo first, so the cash in the save's second line is the cash after
        // the sale.
        Assert.Equal("All collected minerals were sold and your game was saved!", Text("txtAction"));
        Assert.Equal("0/10", Text("txtLoad"));
        string[] save = Saved("playerSave").Split('\n');
        // The save's lines are the mined cells, a semicolon-separated line that starts with 0.05
        // and holds the cash, then "0.5,0.1", then "0".
        Assert.Equal("11,0", save[0]);
        Assert.StartsWith("0.05;;;" + Player.inventory.cash + ";", save[1]);
        Assert.Equal("0.5,0.1", save[2]);
        Assert.Equal("0", save[3]);
        // The difficulty typed in the menu is kept in its own pref as text.
        Assert.Equal("2", Saved("difficulty"));
    }

    [Fact]
    public void WinningWithDarkMatterShowsTheStatsAndLeadsBackToTheMenu()
    {
        NewGame();
        // Saved before the DarkMatter is mined, so this save holds no win.
        Do("click PlayerSave SaveGame");
        MineDarkMatter();
        Player.daysSurvive = 2;
        Do("click GameController WinGame", "frames 1");
        Assert.Contains("scene 2", output.ToString());
        Assert.StartsWith("Congratulations!", Text("txtCongrats"));
        Assert.Matches(@"^Your stats:\nCash: \d+\$\nDays: 2 days\n\nTotal score: \d+", Text("txtStats"));
        Do("click WinLoseMenu MainMenu");
        // Back at the menu, which is scene 0.
        Assert.Equal(0, Engine.scene);
        // The win is spent: a game saved before it does not win again.
        Do("click MainMenu LoadGame 0", "frames 5", "click GameController WinGame", "frames 2");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void TimeAttackWinShowsTheTimeAndTheRank()
    {
        // In time attack, mining DarkMatter ends the game by itself: scene 3 within five frames,
        // with no WinGame click.
        Do("click MainMenu NewTimeAttack", "frames 20");
        MineDarkMatter();
        Do("frames 5");
        Assert.Equal(3, Engine.scene);
        Assert.Matches(@"^Total Time: 00h:00m:0\ds\nYour rank: #1\nOld Rank: #0$", Text("txtStats"));
        // The time pref holds the elapsed time, between 2 and 6. The Win flag stays 0, which
        // GetInt also returns for a missing key.
        Assert.InRange(float.Parse(Saved("time")), 2, 6);
        Assert.Equal(0, PlayerPrefs.GetInt("Win"));
    }

    [Fact]
    public void DayAndNightTurnTheSunAndCountTheDays()
    {
        NewGame();
        // A two-second day, with the sun starting at full intensity.
        Host.Find("DayNight").GetComponent<DayNightController>().secondsInFullDay = 2;
        Light sun = Host.Find("Sun").GetComponent<Light>();
        Assert.Equal(1, sun.intensity);
        Quaternion noon = sun.transform.localRotation;
        // 50 frames reach night, with no light and a turned sun; 30 more frames complete a day.
        Do("frames 50");
        Assert.Equal(0, sun.intensity);
        Assert.NotEqual(noon, sun.transform.localRotation);
        Do("frames 30");
        Assert.Equal(1, Player.daysSurvive);
    }

    [Fact]
    public void MeteorsBreakCellsHurtThePlayerAndStop()
    {
        NewGame();
        Disasters disasters = GameController.instance.GetComponent<Disasters>();
        // Zeroing nextDisasterTime each frame forces a disaster until a Meteor exists. A duration
        // of 1 lets it end within the 60 frames below.
        disasters.disasterDuration = 1;
        while (!GameObject.Find("Meteor"))
        {
            disasters.nextDisasterTime = 0;
            Do("frames 1");
        }
        // A meteor particle landing at (0.5, -0.5) breaks (10,0) and saves it as mined without
        // adding it to the cargo, and the hull falls to 67 or 68.
        Do("particle 0.5 -0.5");
        Assert.Null(Cell(10, 0));
        Assert.StartsWith("10,0;", PlayerSave.instance.mined);
        Assert.Equal(0, Player.inventory.curLoad);
        Assert.InRange(Player.hull.health, 67, 68);
        // A hit at the ship plays the MeteorHit clip on the ship's audio source.
        Do("particle 1.6 0.35");
        Assert.Equal("MeteorHit", Player.GetComponent<AudioSource>().oneShots.Last().name);
        Do("frames 60");
        Assert.Null(GameObject.Find("Meteor"));
    }

    [Fact]
    public void CameraFollowsPansAndReturns()
    {
        NewGame();
        Transform cam = Host.Find("Main Camera").transform;
        Do("frames 200");
        // Once settled, the camera sits 3 above and 5 behind the ship.
        Assert.InRange(Vector3.Distance(cam.position, Player.transform.position + new Vector3(0, 3, -5)), 0, 0.2f);
        // Panning down stops the camera following; 300 frames later it follows the ship and
        // settles again.
        Hold("CamVertical", -1, 50);
        Assert.InRange(cam.position.y, -1, 1);
        Assert.False(cam.GetComponent<CameraMovement>().follow);
        Do("frames 300");
        Assert.True(cam.GetComponent<CameraMovement>().follow);
        Assert.InRange(Vector3.Distance(cam.position, Player.transform.position + new Vector3(0, 3, -5)), 0, 0.2f);
        // BoundLeft keeps the ship's height, and the minimap camera stays on the ship.
        Assert.Equal(Player.transform.position.y, Host.Find("BoundLeft").transform.position.y);
        Assert.InRange(Vector3.Distance(Host.Find("MiniMapCamera").transform.position, Player.transform.position), 0, 0.1f);
    }

    [Fact]
    public void DevConsoleSetsTheDrillMarksAndSpawns()
    {
        NewGame();
        Do("key F11");
        Assert.True(Host.Find("DevConsole").GetComponent<DevConsole>().showConsole);
        // Console commands run when typed text is followed by Return.
        Do("type drill 2", "key Return");
        Assert.Equal(2, Player.drill.drillPower);
        Do("type mark", "key Return", "type spawn Gold", "key Return", "frames 1");
        // Spawned copies carry the "(Instance)" suffix. Single also proves that exactly one gold
        // was spawned, at the ship's spot, since the ship has not moved.
        Mineral gold = UnityEngine.Object.FindObjectsOfType<Mineral>().Single(m => m.getName() == "Gold (Instance)");
        Assert.Equal(Player.transform.position, gold.transform.position);
    }

    [Fact]
    public void MusicPlaysInTurnAndTheSlidersSetTheVolumes()
    {
        NewGame();
        AudioSource music = GameController.instance.GetComponent<AudioSource>();
        // The track plays at the start, has stopped after 150 frames and plays again 40 frames
        // later.
        Assert.True(music.isPlaying);
        Do("frames 150");
        Assert.False(music.isPlaying);
        Do("frames 40");
        Assert.True(music.isPlaying);
        // The music slider sets the music source's volume, and the effects slider sets the volume
        // of the ship's audio source.
        Do("input VolumeSlider 0.3", "input EffectsSlider 0.7");
        Assert.Equal(0.3f, music.volume);
        Assert.Equal(0.7f, Player.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void AntiAliasingCyclesAndTheGamePausesAndQuits()
    {
        NewGame();
        // Each click steps anti-aliasing through 2, 4, 8 and back to 0, with the button text and
        // QualitySettings following.
        foreach (int level in new[] { 2, 4, 8, 0 })
        {
            Do("click GameController ChangeAALevel");
            Assert.Equal($"Anti Aliasing: {level}x", Text("btnAA"));
            Assert.Equal(level, QualitySettings.antiAliasing);
        }
        Do("click GameController Pause");
        // Pause freezes Time.time across ten frames; after UnPause it moves on.
        float time = Time.time;
        Do("frames 10");
        Assert.Equal(time, Time.time);
        Do("click GameController UnPause", "frames 10");
        Assert.True(Time.time > time);
        Do("click GameController QuitGame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SteamAchievementsUnlockFromTheCounters()
    {
        NewGame();
        Player.inventory.cash = 1000;
        // Achievements are checked within two frames: the bought explosive and drill upgrade
        // unlock theirs, and the beacon, not bought, does not.
        Do("click Player BuyTool 0", "click Player BuyUpgrade 0", "frames 2");
        Assert.True(Achieved("ACH_EXPLOSIVES"));
        Assert.True(Achieved("ACH_DRILL_UPGRADE"));
        Assert.False(Achieved("ACH_BEACON"));
        Drill(1);
        // The first drilled cell unlocks its achievement and adds 1 to the minerals stat.
        Assert.True(Achieved("ACH_DRILL_DEBUT"));
        Steamworks.SteamUserStats.GetStat("stat_minerals_drilled", out int drilled);
        Assert.Equal(1, drilled);
    }

    /// <summary>
    /// Starts a game with the given cash and days, then dies, so the lose screen shows the score.
    /// </summary>
    void Die(float cash, int days)
    {
        NewGame();
        Player.inventory.cash = cash;
        Player.daysSurvive = days;
        Player.hull.getHit(500);
        Do("frames 5");
    }

    [Fact]
    public void MainLeaderboardKeepsTheBestScoreAndShowsTheRank()
    {
        // A cash of 1000 over 10 days scores 100 and sets a new best at rank #1. The later 50
        // keeps rank #1 without a new best.
        Die(1000, 10);
        Assert.EndsWith("Total score: 100\nYou reached a new Highscore! Congratulations\nCurrent Rank #1 ( -1 )", Text("txtStats"));
        Do("click WinLoseMenu MainMenu");
        Die(1000, 5);
        Assert.EndsWith("Total score: 50\nYou did better before.\nCurrent Rank #1", Text("txtStats"));
    }

    [Fact]
    public void SteamUserNameIsReadAtStart()
    {
        // Set before Start, since the name is read when the game starts.
        Steamworks.SteamClient.PersonaName = "Digger";
        Start();
        Do("frames 1");
        Assert.Equal("Digger", Host.Find("SteamController").GetComponent<SteamUsername>().steamUsername);
    }

    [Fact]
    public void VideoTutorialPlaysRestartsAndStopsOnEscape()
    {
        // The tutorial runs on the menu, with its video shown through the raw image.
        Do("frames 1");
        VideoTutorial tutorial = Host.Find("Tutorial").GetComponent<VideoTutorial>();
        Assert.True(tutorial.video.isPlaying);
        Assert.Same(tutorial.video, tutorial.img.texture);
        // Escape stops the video, and switching the object off and on starts it again.
        Do("key Escape");
        Assert.False(tutorial.video.isPlaying);
        Do("click Tutorial SetActive false", "click Tutorial SetActive true");
        Assert.True(tutorial.video.isPlaying);
    }

    [Fact]
    public void FarChunksAreSwitchedOffAndBackOn()
    {
        NewGame();
        // The top-left cell of the first chunk.
        MeshRenderer top = Cell(0, 0).GetComponent<MeshRenderer>();
        // After 100 frames of thrust, that chunk has its renderer and LODGroup switched off; 300
        // more frames turn them back on.
        Hold("Vertical", 1, 100);
        Assert.False(top.enabled);
        Assert.False(top.GetComponent<LODGroup>().enabled);
        Do("frames 300");
        Assert.True(top.enabled);
    }

    [Fact]
    public void TheShipMovesSidewaysAndThrustsUp()
    {
        NewGame();
        Vector3 start = Player.transform.position;
        Hold("Horizontal", 1, 10);
        // Ten frames to the right move the ship exactly 0.6 in x, which is 0.06 a frame, checked
        // to three decimals.
        Assert.Equal(start.x + 0.6f, Player.transform.position.x, 3);
        Hold("Vertical", 1, 20);
        Assert.True(Player.transform.position.y > start.y + 0.1f);
    }
}
