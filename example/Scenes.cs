// The four scenes and two prefabs that Unity's editor would hold, built in code with their
// inspector values. Missing art and sound are blank placeholders: named materials and silent clips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterPrefab("Procedural/Prefabs/Mineral", MineralPrefab());
        Engine.RegisterPrefab("Procedural/Prefabs/Background", new GameObject("Background", typeof(MeshRenderer)));
        Engine.RegisterScene(0, MainMenu);
        Engine.RegisterScene(1, Game);
        Engine.RegisterScene(2, WinLose);
        Engine.RegisterScene(3, TimeAttackWin);
    }

    /// <summary>Sets a field as Unity's serializer does, private [SerializeField] ones too.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T Ui<T>(string name, Transform parent = null) where T : Component
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent;
        return g.AddComponent<T>();
    }

    static Text Label(string name, string text = "", Transform parent = null)
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    static MeshRenderer Renderer(GameObject g, params string[] materials)
    {
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        r.sharedMaterials = materials.Select(m => new Material(m)).ToArray();
        return r;
    }

    static GameObject MineralPrefab()
    {
        GameObject cell = new GameObject("Mineral", typeof(MeshRenderer), typeof(BoxCollider), typeof(Mineral), typeof(LODGroup));
        GameObject crystals = Obj("Crystals", cell.transform);
        Renderer(Obj("Crystal1", crystals.transform, 0.2f, 0.2f));
        Renderer(Obj("Crystal2", crystals.transform, -0.2f, -0.2f));
        return cell;
    }

    static void MainMenu()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        GameObject steam = new GameObject("SteamController");
        steam.AddComponent<SteamController>();
        steam.AddComponent<SteamAchievements>();
        steam.AddComponent<SteamUsername>();

        MainMenuController menu = new GameObject("MainMenu").AddComponent<MainMenuController>();
        menu.mainMenuPanel = Obj("MainMenuPanel");
        menu.newGamePanel = Obj("NewGamePanel");
        menu.inputSeed = Ui<InputField>("InputSeed", menu.newGamePanel.transform);
        menu.inputDif = Ui<InputField>("InputDifficulty", menu.newGamePanel.transform);
        menu.inputSeed.onValueChanged.AddListener(_ => menu.SetSeed());
        menu.inputDif.onValueChanged.AddListener(_ => menu.SetDifficulty());

        VideoTutorial tutorial = Ui<VideoTutorial>("Tutorial");
        tutorial.img = tutorial.gameObject.AddComponent<RawImage>();
        tutorial.video = new MovieTexture { name = "Tutorial" };
    }

    static readonly (string name, float durability, float abundancy)[] Minerals =
    {
        ("Empty", 1, 0), ("Dirt", 1, 0), ("Stone", 2, 0), ("Coal", 2, 0.02f), ("Copper", 3, 0.05f), ("Iron", 3, 0.08f),
        ("Lava", 5, 99), ("Silver", 4, 0.12f), ("Gold", 5, 0.18f), ("Quartz", 5, 0.25f), ("Ruby", 6, 0.32f),
        ("Sapphire", 6, 0.4f), ("Emerald", 7, 0.5f), ("Platinum", 8, 0.6f), ("Obsidian", 9, 0.7f),
        ("Uranium", 10, 0.8f), ("DarkMatter", 12, 0.9f), ("Diamond", 10, 0.95f)
    };

    static void Game()
    {
        Text txtAction = Label("txtAction");
        Text btnAA = Label("btnAA", "Anti Aliasing: 0x");
        Text txtTimer = Label("txtTimer");
        MineralDrillIndicator indicator = Ui<MineralDrillIndicator>("MineralIndicator");
        indicator.transform.localPosition = new Vector3(0, 50, 0);
        indicator.txtMineral = indicator.gameObject.AddComponent<Text>();
        indicator.gameObject.SetActive(false);
        Slider volume = Ui<Slider>("VolumeSlider"), effects = Ui<Slider>("EffectsSlider");
        volume.value = 0.5f;
        effects.value = 0.1f;
        GameObject[] menus = { Obj("MineralProcessorMenu"), Obj("ShopMenu"), Obj("FuelMenu") };
        foreach (GameObject m in menus) m.SetActive(false);

        // The player and its ship.
        GameObject player = Obj("Player", null, 1.6f, 1);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(0.7f, 0.7f, 0.7f);
        AudioSource playerAudio = player.AddComponent<AudioSource>();
        player.AddComponent<PlayerController>();
        GameObject ship = Obj("Ship0", player.transform);
        Renderer(Obj("ShipBody", ship.transform), "Hull", "Fuel", "Storage");
        GameObject drillHead = Obj("Drill", ship.transform);
        Renderer(drillHead, "Drill");
        Transform[] points = { Obj("DrillBot", drillHead.transform, 0, -0.3f).transform, Obj("DrillLeft", drillHead.transform, -0.3f).transform, Obj("DrillRight", drillHead.transform, 0.3f).transform };
        GameObject flare = Obj("Flare", player.transform);
        flare.SetActive(false);
        GameObject explosion = Obj("Explosion", player.transform);
        explosion.SetActive(false);

        PlayerDrill drill = player.AddComponent<PlayerDrill>();
        drill.drillPower = 0.05f;
        drill.drillPoints = new[] { new Spawnpoints { shipID = 0, spawnpoints = points.ToList() } };
        Set(drill, "flare", flare);
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        inventory.maxLoad = 10;
        inventory.txtExplosive = Label("txtExplosive", "x0");
        inventory.txtBeacon = Label("txtBeacon", "x0");
        inventory.txtInsurance = Label("txtInsurance", "x0");
        player.AddComponent<PlayerMovement>();
        PlayerUI ui = player.AddComponent<PlayerUI>();
        ui.txtCash = Label("txtCash");
        ui.txtLoad = Label("txtLoad");
        ui.needle = new GameObject("Needle", typeof(RectTransform)).transform;
        PlayerFuel fuel = player.AddComponent<PlayerFuel>();
        fuel.fuelPrice = 2;
        Set(fuel, "fuelText", Label("txtFuel"));
        player.AddComponent<PlayerHull>();
        player.AddComponent<PlayerSound>().sounds = new[] { "Drill", "Dirt", "Buy", "NoMoney", "Teleport", "Death" }.Select(n => new AudioClip(n, 0.5f)).ToArray();
        PlayerShops shops = player.AddComponent<PlayerShops>();
        shops.menus = menus;
        shops.txtMinerals = Label("txtMinerals", "", menus[0].transform);
        player.AddComponent<PlayerExplosion>().explosionEffect = explosion;
        Set(player.AddComponent<PlayerShip>(), "ships", new List<ShipInfo> { new ShipInfo { ID = 0, name = "Ship0", obj = ship, colliderHeight = 0.7f, drillSpeedBonus = 0.01f, storageBonus = 5 } });
        player.AddComponent<ParticleCollisionDetection>().hitSound = new AudioClip("MeteorHit", 0.5f);

        // The world, its data and the disasters.
        GameObject map = Obj("MapGenerator");
        MapGenerator generator = map.AddComponent<MapGenerator>();
        map.AddComponent<Optimization>();
        GameObject data = Obj("Database");
        Set(data.AddComponent<MineralDB>(), "mineralDatabase", Minerals.Select((m, i) => new MineralInfo(i, m.name, new Material(m.name), m.durability, m.abundancy)).ToList());
        ShopDB shop = data.AddComponent<ShopDB>();
        Set(shop, "upgrades", new List<ItemInfo>
        {
            new ItemInfo(0, "Drill Mk1", ItemInfo.ItemTypes.DRILL, 0.08f, new Color(0.8f, 0.5f, 0.2f), 200),
            new ItemInfo(1, "Drill Mk2", ItemInfo.ItemTypes.DRILL, 0.12f, new Color(0.7f, 0.7f, 0.8f), 800),
            new ItemInfo(2, "Fuel Tank Mk1", ItemInfo.ItemTypes.FUEL, 0.8f, new Color(0.2f, 0.6f, 0.2f), 200),
            new ItemInfo(3, "Fuel Tank Mk2", ItemInfo.ItemTypes.FUEL, 0.6f, new Color(0.2f, 0.8f, 0.4f), 800),
            new ItemInfo(4, "Hull Mk1", ItemInfo.ItemTypes.HULL, 150, new Color(0.5f, 0.5f, 0.6f), 300),
            new ItemInfo(5, "Hull Mk2", ItemInfo.ItemTypes.HULL, 200, new Color(0.3f, 0.3f, 0.4f), 1000),
            new ItemInfo(6, "Storage Mk1", ItemInfo.ItemTypes.STORAGE, 20, new Color(0.6f, 0.4f, 0.2f), 250),
            new ItemInfo(7, "Storage Mk2", ItemInfo.ItemTypes.STORAGE, 35, new Color(0.4f, 0.2f, 0.1f), 900)
        });
        Set(shop, "tools", new List<ItemInfo>
        {
            new ItemInfo(0, "Explosives", ItemInfo.ItemTypes.DRILL, 0, Color.white, 50),
            new ItemInfo(1, "Beacon", ItemInfo.ItemTypes.DRILL, 0, Color.white, 75),
            new ItemInfo(2, "Insurance", ItemInfo.ItemTypes.DRILL, 0, Color.white, 150)
        });
        Obj("PlayerSave").AddComponent<PlayerSave>().txtAction = txtAction;
        Obj("DevConsole").AddComponent<DevConsole>();

        GameObject meteor = Obj("Meteor"), rain = Obj("MeteorRain");
        meteor.SetActive(false);
        rain.SetActive(false);
        GameObject hitRange = Obj("MeteorHitRange");
        SphereCollider sphere = hitRange.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 1.5f;
        hitRange.AddComponent<MeteorHitRange>();
        hitRange.SetActive(false);

        GameObject controller = Obj("GameController");
        GameController game = controller.AddComponent<GameController>();
        game.mapGenerator = generator;
        game.mineralIndicator = indicator;
        game.btnAA = btnAA;
        game.txtTimer = txtTimer;
        controller.AddComponent<AudioSource>();
        MusicPlayer music = controller.AddComponent<MusicPlayer>();
        music.music = new[] { new AudioClip("Track1", 3), new AudioClip("Track2", 3) };
        music.volumeSlider = volume;
        music.effectsSlider = effects;
        music.effects = new[] { playerAudio };
        volume.onValueChanged.AddListener(_ => music.ChangeVolume());
        effects.onValueChanged.AddListener(_ => music.ChangeFXVolume());
        Disasters disasters = controller.AddComponent<Disasters>();
        disasters.disasterDelay = 60;
        disasters.disasterDuration = 10;
        disasters.disasters = new[] { meteor, rain };
        disasters.meteorHitRange = hitRange;

        // Cameras, bounds and the sun.
        GameObject cam = Obj("Main Camera", null, 1.6f, 4);
        cam.transform.position = new Vector3(1.6f, 4, -5);
        cam.AddComponent<Camera>();
        SmoothFollow follow = cam.AddComponent<SmoothFollow>();
        follow.target = player.transform;
        follow.distance = 5;
        follow.height = 3;
        Set(cam.AddComponent<CameraMovement>(), "player", player.transform);
        GameObject mini = Obj("MiniMapCamera", null, 1.6f, 1);
        mini.AddComponent<Camera>().orthographicSize = 15;
        mini.AddComponent<CameraFollow>().target = player.transform;
        foreach (float x in new[] { -10.5f, 10.5f })
        {
            GameObject bound = Obj(x < 0 ? "BoundLeft" : "BoundRight", null, x);
            bound.AddComponent<BoxCollider>().size = new Vector3(1, 40, 1);
            bound.AddComponent<BoundsFollow>().target = player.transform;
        }
        Light sun = Obj("Sun").AddComponent<Light>();
        DayNightController day = Obj("DayNight").AddComponent<DayNightController>();
        day.sun = sun;
        day.currentTimeOfDay = 0.3f;
    }

    static void WinLose()
    {
        WinLoseMenu menu = Obj("WinLoseMenu").AddComponent<WinLoseMenu>();
        menu.txtStats = Label("txtStats");
        menu.txtCongrats = Label("txtCongrats");
    }

    static void TimeAttackWin()
    {
        WinLoseMenuTimeAttack menu = Obj("WinLoseMenuTimeAttack").AddComponent<WinLoseMenuTimeAttack>();
        menu.txtStats = Label("txtStats");
        menu.txtCongrats = Label("txtCongrats");
    }
}
