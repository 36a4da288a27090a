// The host's scenes: builds "Menu", "Game", "Loading" and "TestAds" in code, as Unity would load them from their scene
// files: the game's own components with their fields filled, blank placeholders for art, sound and UI, and plain data
// (names, tags, prices, healths, points) that make each job playable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Every builder here only creates objects and sets their fields; the small helpers at the end do
/// the object, component and UI plumbing they share.
/// </summary>
public static class Scenes
{
    /// <summary>Builds the Game scene with tasks set by hand (Mission.generate off), as another level's scene file would.</summary>
    public static bool HandSetTasks;

    /// <summary>
    /// The first player made by the latest Players call, Bimly0; cleared at the start of each call
    /// and read afterwards by BuildGame to aim the camera.
    /// </summary>
    static GameObject firstPlayer;
    /// <summary>
    /// One name per weapon slot 0 to 5; Players indexes it for the six weapons each player gets, so
    /// it needs at least six entries.
    /// </summary>
    static readonly string[] WeaponNames = { "Sword", "Axe", "Hammer", "Fury", "Crusher", "Destroyer" };

    /// <summary>
    /// Hands each scene name and its builder to Host; Play.Start calls this after Host.Reset, so a
    /// fresh start has all four scenes again.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Menu", BuildMenu);
        Host.AddScene("Game", BuildGame);
        Host.AddScene("Loading", BuildLoading);
        Host.AddScene("TestAds", BuildTestAds);
    }

    static void BuildLoading()
    {
        var loading = Add<FakeLoading>(Go("FakeLoading"));
        // The loading bar starts empty, with a fill amount of 0.
        loading.ProgressBar = Add<Image>(Go("LoadingBar", loading.transform), i => i.fillAmount = 0);
        loading.Progress = Label("LoadingText", loading.transform);
    }

    static void BuildMenu()
    {
        var camera = MainCamera();
        // The menu gets the same ten inactive player objects as the game, but with no game window,
        // money label, attack button or blood.
        Players(null, null, null, null);
        var menu = Add<MenuManager>(Go("MenuManager"));
        var canvas = Go("Canvas").transform;
        menu.PopupMainMenu = Go("PopupMainMenu", canvas);
        menu.PopupLevels = Go("PopupLevels", canvas);
        // Only the options popup starts hidden; the main menu and the level list start shown.
        menu.PopupOptions = Go("PopupOptions", canvas, active: false);
        menu.TextLoading = Label("TextLoading", canvas, "Loading...").gameObject;
        menu.TextLoadingLevel = Label("TextLoadingLevel", canvas, "Loading level...").gameObject;
        // Both loading texts are built shown and then hidden, so they start switched off.
        menu.TextLoading.SetActive(false);
        menu.TextLoadingLevel.SetActive(false);
        menu.SoundEnabled = new Sprite("SoundOn");
        menu.SoundDisabled = new Sprite("SoundOff");
        var main = menu.PopupMainMenu.transform;
        UiButton("btnStart", main, menu.btnStart);
        menu.ImageSoundButton = UiButton("btnSound", main, menu.btnSoundOnOff).GetComponent<Image>();
        // The sound button starts on the sound-on sprite.
        menu.ImageSoundButton.sprite = menu.SoundEnabled;
        UiButton("btnQuit", main, menu.btnQuit);
        menu.PanelLevels = Go("PanelLevels", menu.PopupLevels.transform);
        menu.LevelButton = FirstLevelButton(menu.PanelLevels.transform);
        menu.CameraMain = camera;
        menu.CameraAudioListener = camera.GetComponent<AudioListener>();
        menu.anim = Add<Animator>(menu.gameObject);
        // The menu's shop starts hidden and opens from btnShop on the main menu.
        var shop = Shop(false);
        UiButton("btnShop", main, () => shop.SetActive(true));
    }

    static void BuildGame()
    {
        var canvas = Go("Canvas").transform;
        var window = Go("GameWindow", canvas);
        // The attack button gets no listener yet because its handler belongs to the switcher,
        // which Players can only build once it has the button; the listener is added right after.
        var attack = UiButton("btnAttack", window.transform, null).GetComponent<Button>();
        var blood = Prefab(Go("Blood"));
        Add<Destroyer>(blood, d => d.Life = 3);
        // Players also sets firstPlayer, which the camera setup below depends on.
        var switcher = Players(window, Label("AddedMoney", window.transform), attack, blood);
        attack.onClick.AddListener(switcher.OnAttackActive);

        var camera = MainCamera();
        // The camera sits 10 up and 8 back from the origin.
        camera.transform.position = new Vector3(0, 10, -8);
        Add<CameraMovement>(camera.gameObject, c => c.player = firstPlayer.transform);
        var radarCamera = Go("RadarCamera");
        Add<Camera>(radarCamera);
        Add<FollowIzometr>(radarCamera, f => f.distance = 30);
        Add<radar>(radarCamera, r => r.radarSize = 15);

        var gm = Add<GameManager>(Go("GameManager"));
        gm.levelMax = 6;
        gm.TextMoney = Label("Money", canvas);
        gm.PopupPause = Go("PopupPause", canvas, active: false);
        gm.PopupWin = Go("PopupWin", canvas, active: false);
        gm.PopupLose = Go("PopupLose", canvas, active: false);
        gm.winText = Label("WinText", gm.PopupWin.transform);
        // The win popup starts with all three lit stars hidden and all three unlit stars shown.
        gm.StarsEnabled = Enumerable.Range(1, 3).Select(i => Go("StarOn" + i, gm.PopupWin.transform, active: false)).ToArray();
        gm.StarsDisabled = Enumerable.Range(1, 3).Select(i => Go("StarOff" + i, gm.PopupWin.transform)).ToArray();
        gm.musics = new[] { new AudioClip("Music1", 90), new AudioClip("Music2", 120) };
        Add<AudioSource>(Go("Music", gm.transform));
        gm.soundManager = Add<AudioSource>(Go("Sounds", gm.transform));
        // Ten short clips, Sound0 to Sound9, each half a second long.
        gm.sounds = Enumerable.Range(0, 10).Select(i => new AudioClip("Sound" + i, 0.5f)).ToArray();
        Add<AudioSource>(Go("ClickSound"), a => a.clip = new AudioClip("Click", 0.2f));
        UiButton("btnPause", window.transform, () => gm.ButtonPause(true));
        UiButton("btnResume", gm.PopupPause.transform, () => gm.ButtonPause(false));
        UiButton("btnClickSound", gm.PopupPause.transform, () => gm.SoundPlay("ClickSound"));
        UiButton("btnMoreGames", gm.PopupPause.transform, () => gm.OpenGameURL("https://example.com/more-games"));
        UiButton("btnNextLevel", gm.PopupWin.transform, gm.ButtonNextLevel);
        // Each of the three popups gets its own btnRestart and btnMainMenu under the same names,
        // so Play.Click presses whichever enabled, interactable one it finds first.
        foreach (var popup in new[] { gm.PopupPause, gm.PopupWin, gm.PopupLose })
        {
            UiButton("btnRestart", popup.transform, gm.ButtonRestart);
            UiButton("btnMainMenu", popup.transform, gm.ButtonMainMenu);
        }

        var missionManager = Add<MissionManager>(Go("MissionManager"));
        var mission = Add<Mission>(missionManager.gameObject);
        missionManager.mission = mission;
        missionManager.missionName = Label("MissionName", window.transform);
        missionManager.anountKilledText = Label("MissionProgress", window.transform);
        missionManager.healthPotion = Prefab(Trigger(Go("HealthPotion", tag: "potion"), 0.5f));
        // Task generation is off only when tasks are set by hand; the four tasks are then break
        // two things, knock out one customer, rob one cashier and get back to the exit.
        mission.generate = !HandSetTasks;
        if (HandSetTasks)
        {
            mission.tasks = new[] { HandSet(TaskType.Break, 2, "Break 2 things"), HandSet(TaskType.KnockoutCustomer, 1, "Knockout 1 customers"),
                HandSet(TaskType.Rob, 1, "Rob 1 cashiers"), HandSet(TaskType.Leave, 1, "Get back to exit") };
        }

        var prefabs = Add<GamePrefabs>(Go("GamePrefabs"));
        // Each bot is first built in the scene by Bot and then passed to Prefab; bullys have 20
        // health, 5 damage and reward 10, teachers 30, 5 and 15.
        prefabs.bullys = new[] { Bot("GoblinGreen", 20, 5, 10), Bot("GoblinBlue", 20, 5, 10) }.Select(b => Prefab(b.gameObject)).ToArray();
        prefabs.teachers = new[] { Bot("GoblinBlueHeavy", 30, 5, 15), Bot("GoblinRedHeavy", 30, 5, 15) }.Select(b => Prefab(b.gameObject)).ToArray();
        var troll = Bot("Troll", 60, 10, 50);
        // The chained assignment sets isBoss, isAgressive and the botAttack's isBoss all to true;
        // the Troll has 60 health, 10 damage and reward 50.
        troll.isBoss = troll.isAgressive = troll.GetComponent<botAttack>().isBoss = true;
        prefabs.bosses = new[] { Prefab(troll.gameObject) };
        prefabs.key = Prefab(Trigger(Go("Key", tag: "key"), 0.5f));
        prefabs.goodies = new[] { Prefab(Trigger(Go("Relic", tag: "targetPos"), 0.5f)) };
        prefabs.allies = new[] { Prefab(Ally()) };
        // The prisoner's radius-1 trigger is where playerControl's OnTriggerEnter finds a
        // BotPrisoner, frees it and counts a Liberate task.
        var prisoner = Trigger(Go("Prisoner"), 1f);
        Add<Animator>(prisoner);
        Add<NavMeshAgent>(prisoner);
        // Here and below fields are set through Host.Set by name, so renaming a field in the game
        // script is not caught when this code compiles.
        Host.Set(Add<BotPrisoner>(prisoner), "radarPoint", RadarPoint(prisoner.transform));
        prefabs.prisoner = Prefab(prisoner);

        Location();
        Go("EnemyBox", tag: "enemyBox");
        // Four bot waypoints at x ±20 and z −20 or −5.
        foreach (var p in new[] { new Vector3(20, 0, -20), new Vector3(-20, 0, -20), new Vector3(20, 0, -5), new Vector3(-20, 0, -5) })
            Go("WayPoint", null, p.x, p.z, "botWayPoint");
        // Two runaway points at (−100, 100) and (100, 100); only the second carries a radius-2
        // trigger and a BotDestroyer.
        Go("RunawayPoint", null, -100, 100, "runawayPoint");
        Add<BotDestroyer>(Trigger(Go("RunawayPoint", null, 100, 100, "runawayPoint"), 2f));
        for (int i = 0; i < 3; i++)
            Trigger(Go("Witness", Bot("Customer", 20, 0, 5, peaceful: true).transform, tag: "peaceful"), 1f);
        // Two standing cashiers at (±20, −10), and a bully at (0, −30), the same spot as the store
        // door.
        Bot("Cashier", 20, 0, 20, 20, -10, peaceful: true).isStanding = true;
        Bot("Cashier", 20, 0, 20, -20, -10, peaceful: true).isStanding = true;
        Bot("Bully", 20, 5, 10, 0, -30).isBully = true;
        Add<MyDoors>(Door("StoreDoor", 0, -30));
        Raider();
        World(canvas, window);
        // Unlike the menu's shop, this one is built active.
        var shop = Shop(true);
        UiButton("btnShop", window.transform, () => shop.SetActive(true));
    }

    static void Location()
    {
        // The start point, the mission container and the leave-point group are all built inactive.
        var location = Add<LocationInfo>(Go("LocationInfo"));
        location.startPoints = new[] { Go("StartPoint", active: false) };
        var container = Add<MissionContainer>(Go("Location", active: false));
        var points = new List<GameObject>();
        // A grid of spawn points under the container: seven columns from x −36 to 36 and six rows
        // from z 24 to 84, both in steps of 12, which makes 42 points.
        for (int x = -36; x <= 36; x += 12)
            for (int z = 24; z <= 84; z += 12)
                points.Add(Go("SpawnPoint", container.transform, x, z));
        container.spawnPoints = points.ToArray();
        var thieve = Go("ThievePosition", null, -60, 0);
        // The thief position at x −60 has its door at −56 and two key places at x −40; the boss
        // point mirrors this at 60, 56 and 40.
        Add<ThievePosition>(thieve, t => { t.door = new[] { Add<MyDoors>(Door("RelicDoor", -56, 0)) }; t.keysPlaces = KeyPlaces(-40); });
        container.thievePositions = new[] { thieve };
        var boss = Go("BossPoint", null, 60, 0);
        Add<BossSpawn>(boss, b => { b.doors = new[] { Add<MyDoors>(Door("BossDoor", 56, 0)) }; b.keysPlaces = KeyPlaces(40); });
        container.bossPoints = new[] { boss };
        location.missionInfo = new[] { container.gameObject };
        var leavePoints = Go("LeavePoints", active: false);
        foreach (var x in new[] { -20, 20 })
        {
            // Two leave points at x ±20, z −45, each a radius-1.5 trigger with a radar icon child.
            var leave = Add<LeavePoint>(Trigger(Go("LeavePoint", leavePoints.transform, x, -45), 1.5f));
            Add<MapNavigator>(Go("RadarIcon", leave.transform));
        }
        location.leavePoints = new[] { leavePoints };
        // Four ally points at (±6, ±6).
        location.allyBotPoint = new[] { Go("AllyPoint", null, 6, 6), Go("AllyPoint", null, -6, 6), Go("AllyPoint", null, 6, -6), Go("AllyPoint", null, -6, -6) };
    }

    static GameObject FirstLevelButton(Transform parent)
    {
        // The button gets no listener yet because LoadLevel belongs to the LevelButton that is
        // added next.
        var go = UiButton("btnLevel1", parent, null);
        var level = Add<LevelButton>(go);
        go.GetComponent<Button>().onClick.AddListener(level.LoadLevel);
        level.LevelNumber = 1;
        level.TextLevelNumber = Label("Number", go.transform, "1");
        level.SpriteButtonOpened = new Sprite("LevelOpened");
        level.SpriteButtonLocked = new Sprite("LevelLocked");
        level.StarsOpened = Enumerable.Range(1, 3).Select(i => Go("StarOn" + i, go.transform)).ToArray();
        level.StarsLocked = Enumerable.Range(1, 3).Select(i => Go("StarOff" + i, go.transform)).ToArray();
        return go;
    }

    /// <summary>
    /// Two key places at z −12 and 12 for the given x.
    /// </summary>
    static Transform[] KeyPlaces(float x) => new[] { Go("KeyPlace", null, x, -12).transform, Go("KeyPlace", null, x, 12).transform };

    static void World(Transform canvas, GameObject window)
    {
        foreach (var p in new[] { new Vector3(8, 0, -8), new Vector3(-8, 0, -8), new Vector3(0, 0, -14) })
        {
            var crate = Go("Crate", null, p.x, p.z);
            Add<BoxCollider>(crate);
            // Each crate holds three pieces at local x 0.2, 0.4 and 0.6, each with a box collider,
            // and these are handed to Breakable as innerObjects.
            Add<Breakable>(crate).innerObjects = Enumerable.Range(1, 3).Select(i => Add<BoxCollider>(Go("Piece", crate.transform, i * 0.2f))).ToArray();
        }
        var shed = Go("ShedDoor", null, 30, 0);
        Add<Animator>(shed);
        Add<BoxCollider>(shed);
        Add<Doors>(shed);
        // Two cargo choices: one made of two crate objects, one of sacks.
        Add<VariousCargo>(Go("Cargo")).cargos = new[] { new Cargo { objects = new[] { Go("Crates1"), Go("Crates2") } }, new Cargo { objects = new[] { Go("Sacks") } } };
        var wall = Go("Wall", null, 0, 20);
        Add<MeshRenderer>(wall);
        Add<RandomTexture>(wall).materials = new[] { new Material("Brick"), new Material("Stone"), new Material("Wood") };
        Add<GeneratePrefabs>(Go("Generator", null, 10, 10)).prefabs = new[] { Prefab(Go("Barrel")), Prefab(Go("Box")) };
        Add<WorldInit>(Go("WorldInit"), w =>
        {
            w.prefabs = new[] { Prefab(Go("Props")) };
            w.randomSpawn = new[] { Prefab(Go("Tree")), Prefab(Go("Rock")) };
            w.locationsPrefabs = new[] { Prefab(Go("Town")), Prefab(Go("Harbor")) };
            // locationsScene shares the very same array as locationsPrefabs rather than a copy.
            w.locationsScene = w.locationsPrefabs;
        });
        // The ad banner starts hidden.
        Add<AdsActivator>(Go("Ads")).ads = new[] { Go("AdBanner", canvas, active: false) };
        Add<PerfomanceChecker>(Go("PerfomanceChecker"));
        // The health-pack screen starts hidden and holds its own health bar and its health and
        // energy icons.
        var healthPack = Go("HealthPackScreen", canvas, active: false);
        Add<UIController>(Go("UIController"), u =>
        {
            u.gameScreen = window;
            u.healthPackScreen = healthPack;
            u.healthPackScreenBar = HealthBar(healthPack.transform);
            u.health = Go("HealthIcon", healthPack.transform);
            u.energy = Go("EnergyIcon", healthPack.transform);
        });
        var cells = Go("EnergyCells", window.transform);
        Add<GridLayoutGroup>(cells);
        // Five energy cells laid out by a grid layout group.
        Add<Bar>(cells).childsBgs = Enumerable.Range(1, 5).Select(i => Go("Cell" + i, cells.transform)).ToArray();
        Add<Destroyer>(Label("Tip", window.transform, "Complete the tasks, then get back to the exit").gameObject, d => { d.IsUnscaledTimer = true; d.Life = 5; });
        // The dummy's Hips and Spine hierarchy is repeated in the ragdoll prefab, where each of
        // the two bones gets a rigidbody, a joint and a box collider.
        var dummy = Go("Dummy", null, -10, 20);
        Go("Spine", Go("Hips", dummy.transform).transform);
        var ragdoll = Go("DummyRagdoll");
        var hips = Go("Hips", ragdoll.transform);
        foreach (var bone in new[] { hips, Go("Spine", hips.transform) })
        {
            Add<Rigidbody>(bone);
            Add<CharacterJoint>(bone);
            Add<BoxCollider>(bone);
        }
        Add<RagdollLoader>(dummy).ragdoll = Prefab(ragdoll);
    }

    static Task HandSet(TaskType type, int neededProgress, string name)
    {
        // The Task is created without running any constructor or field initializer, so only type,
        // neededProgress and name are set and every other field keeps its zero or null default.
        var task = (Task)RuntimeHelpers.GetUninitializedObject(typeof(Task));
        task.type = type;
        task.neededProgress = neededProgress;
        task.name = name;
        return task;
    }

    static PlayerSwitcher Players(GameObject window, Text addedMoney, Button attack, GameObject blood)
    {
        var switcher = Add<PlayerSwitcher>(Go("PlayerSwitcher"));
        firstPlayer = null;
        var players = new List<PlayerArmorType>();
        var views = new List<GameObject>();
        var viewRoot = Go("PlayerViews").transform;
        // Two heroes times five armor levels make ten players, Bimly0 to Bimly4 and Korin0 to
        // Korin4, all tagged Player and built inactive; Bimly0 becomes firstPlayer.
        foreach (var hero in new[] { PlayerType.Bimly, PlayerType.Korin })
            for (int armor = 0; armor < 5; armor++)
            {
                var player = Go(hero.ToString() + armor, tag: "Player", active: false);
                firstPlayer = firstPlayer ?? player;
                // Each player has an inactive view of the same name under PlayerViews, so players
                // and views line up by index.
                views.Add(Go(player.name, viewRoot, active: false));
                // Add runs its init at once, so the lambda sees this pass's hero and armor values.
                players.Add(Add<PlayerArmorType>(player, p => { p.playerType = hero; p.armorId = armor; }));
                Add<Rigidbody>(player, r => r.isKinematic = true);
                Add<CapsuleCollider>(player);
                Host.AnimationEvent(Add<Animator>(player), "Attack", 0.3f, "Attack");
                var control = Add<playerControl>(player);
                control.arrow = Add<Arrow>(Go("Arrow", player.transform)).gameObject;
                control.blood = blood;
                control.gameWindow = window;
                control.addedMoney = addedMoney;
                // Six weapon triggers of radius 1, tagged weapon; weapon i adds 10 × i damage
                // (Fury, at 3, adds 30), only Sword at 0 grants immunity, and each starts at 5
                // health.
                control.weapons = Enumerable.Range(0, 6).Select(i => Add<WeaponInfo>(Trigger(Go(WeaponNames[i], player.transform, tag: "weapon"), 1f), w =>
                {
                    w.immunity = i == 0;
                    w.extraDamage = 10 * i;
                    w.healthCurrent = w.healthMax = 5;
                })).ToArray();
                Add<attackCollider>(player, a => { a.btnAttack = attack; a.potion = Go("Potion", player.transform, active: false); });
                // Each player carries an Alarm trigger of radius 4.
                Add<Alarm>(Trigger(Go("Alarm", player.transform), 4f));
            }
        // Both lists are passed by field name and in the same order.
        Host.Set(switcher, "players", players);
        Host.Set(switcher, "playerViews", views);
        return switcher;
    }

    static AiController Bot(string name, float health, float damage, int reward, float x = 0, float z = 0, bool peaceful = false)
    {
        // Bots are tagged enemy, and x and z default to the origin.
        var bot = Go(name, null, x, z, "enemy");
        Add<CapsuleCollider>(bot);
        Add<Rigidbody>(bot, r => r.isKinematic = true);
        Add<NavMeshAgent>(bot);
        var anim = Add<Animator>(bot);
        // Every bot except the Troll gets the Attack animation event.
        if (name != "Troll") Host.AnimationEvent(anim, "Attack", 0.3f, "Attack");
        Add<botAttack>(bot, b => b.Damage = damage);
        var ai = Add<AiController>(bot);
        ai.anim = anim;
        ai.healthMaximum = health;
        ai.reward = reward;
        ai.isPeaceful = peaceful;
        ai.canvasBot = Go("Canvas", bot.transform).transform;
        Add<Billboard>(ai.canvasBot.gameObject);
        ai.healthBar = HealthBar(ai.canvasBot);
        ai.healthBarTransform = ai.healthBar.transform;
        ai.radarPoint = RadarPoint(bot.transform);
        // Two carried weapons, both built hidden.
        ai.weapons = new[] { Go("Club", bot.transform, active: false), Go("Knife", bot.transform, active: false) };
        return ai;
    }

    static GameObject Ally()
    {
        // A radius-3 trigger tagged ally, with two weapons, 50 health and 10 damage.
        var ally = Trigger(Go("Ally", tag: "ally"), 3f);
        Add<Rigidbody>(ally, r => r.isKinematic = true);
        foreach (var weapon in new[] { "Spear", "Mace" }) Add<WeaponInfo>(Go(weapon, ally.transform));
        Fighter<BotAlly>(ally, 50f, 10f);
        return ally;
    }

    /// <summary>
    /// One raider at (−30, −30) with a radius-4 trigger, 30 health and 5 damage.
    /// </summary>
    static void Raider() => Fighter<BotEnemy>(Trigger(Go("Raider", null, -30, -30), 4f), 30f, 5f);

    /// <summary>An ally or an enemy bot: both scripts take the same serialized fields.</summary>
    static void Fighter<T>(GameObject go, float health, float damage) where T : Component
    {
        Add<Animator>(go);
        var bot = Add<T>(go);
        // Each of these field names has to exist on whichever type T is, since the same names are
        // set for BotAlly and BotEnemy.
        Host.Set(bot, "agent", Add<NavMeshAgent>(go));
        Host.Set(bot, "health", health);
        Host.Set(bot, "damage", damage);
        Host.Set(bot, "radarPoint", RadarPoint(go.transform));
        var bar = HealthBar(go.transform);
        Host.Set(bot, "healthBar", bar);
        Host.Set(bot, "healthBarTransform", bar.transform);
    }

    static GameObject RadarPoint(Transform parent)
    {
        var point = Go("RadarPoint", parent);
        Add<MeshRenderer>(point);
        return point;
    }

    static StatBar HealthBar(Transform parent)
    {
        var bar = Go("HealthBar", parent);
        return Add<StatBar>(bar, s =>
        {
            s.bar = Add<Image>(Go("Bar", bar.transform));
            s.bar.rectTransform.sizeDelta = new Vector2(100, 10);
            s.fader = Add<Image>(Go("Fader", bar.transform));
        });
    }

    static GameObject Door(string name, float x, float z)
    {
        // A door is a radius-1.5 trigger tagged door, plus a solid box collider and a
        // NavMeshObstacle.
        var door = Trigger(Go(name, null, x, z, "door"), 1.5f);
        Add<BoxCollider>(door);
        Add<Animator>(door);
        Add<NavMeshObstacle>(door);
        return door;
    }

    static GameObject Shop(bool active)
    {
        var go = Go("Shop", active: active);
        Add<AudioSource>(go);
        var shop = Add<ShopManager>(go);
        // Stat upgrades cost 100, 200, 400 and 800; weapon 0 and armor 0 are free, then prices
        // rise 100 per weapon and 150 per armor; the bought arrays match the six weapon rows and
        // five armor rows built below.
        shop.priceUpgrades = new[] { 100, 200, 400, 800 };
        shop.weaponsPrice = new[] { 0, 100, 200, 300, 400, 500 };
        shop.weaponsBought = new bool[6];
        shop.modelPrice = new[] { 0, 150, 300, 450, 600 };
        shop.modelsBought = new bool[5];
        shop.itemTextures = Enumerable.Range(0, 6).Select(i => new RenderTexture("Item" + i)).ToArray();
        shop.ss = new AudioClip("Select", 0.2f);
        Host.Set(shop, "camera", Go("ShopCamera", go.transform).transform);
        Host.Set(shop, "heroCamera", Go("HeroCamera", go.transform).transform);
        Host.Set(shop, "itemsButton", Go("ItemsButton", go.transform));
        var weaponList = Go("WeaponList", go.transform).transform;
        var armorList = Go("ArmorList", go.transform).transform;
        Host.Set(shop, "weaponList", weaponList);
        Host.Set(shop, "armorList", armorList);
        for (int i = 0; i < 6; i++) ShopRow(weaponList, "Weapon" + i);
        for (int i = 0; i < 5; i++) ShopRow(armorList, "Armor" + i);
        Host.Set(shop, "healthItem", ShopRow(go.transform, "Potion"));
        shop.shopMoneyText = Label("ShopMoney", go.transform);
        // These arrays run in parallel by stat: stat i sets the fields texts[i] + "PriceText",
        // bars[i] + "Bar" and buttons[i], e.g. i = 3 sets SpPriceText, spBar and btnUpgradeSpeed.
        string[] stats = { "Health", "Stamina", "Damage", "Speed" }, texts = { "hp", "st", "dm", "Sp" }, bars = { "hp", "st", "dm", "sp" };
        string[] buttons = { "btnUpgradeHeath", "btnUpgradeStamina", "btnUpgradeDamage", "btnUpgradeSpeed" };
        for (int i = 0; i < 4; i++)
        {
            // The loop variable is copied because the upgrade listener runs later; capturing i
            // itself would make every button call UpgradeStat(4).
            int id = i;
            Host.Set(shop, texts[i] + "PriceText", Label(stats[i] + "Price", go.transform));
            var bar = Add<ProgressBarCell>(Go(stats[i] + "Bar", go.transform));
            // Each stat bar gets four hidden cells.
            Host.Set(bar, "cells", Enumerable.Range(1, 4).Select(n => Go(stats[id] + "Cell" + n, bar.transform, active: false)).ToList());
            Host.Set(shop, bars[i] + "Bar", bar);
            Host.Set(shop, buttons[i], UiButton("btnUpgrade" + stats[i], go.transform, () => shop.UpgradeStat(id)));
        }
        Host.Set(shop, "heroSelectBtn", UiButton("btnSelectHero", go.transform, shop.OnSelectHero));
        Host.Set(shop, "heroTitle", Label("HeroTitle", go.transform));
        UiButton("btnChangeHero", go.transform, shop.OnChangeHero);
        UiButton("btnCloseShop", go.transform, () => go.SetActive(false));
        return go;
    }

    static ShopItem ShopRow(Transform list, string name)
    {
        var row = Go(name, list);
        var item = Add<ShopItem>(row);
        // The buy button and the select button both call OnBuySelect.
        Host.Set(item, "buyButton", UiButton("btnBuy" + name, row.transform, item.OnBuySelect).GetComponent<Button>());
        Host.Set(item, "selectButton", UiButton("btnSelect" + name, row.transform, item.OnBuySelect));
        Host.Set(item, "titleText", Label(name + "Title", row.transform));
        Host.Set(item, "descrText", Label(name + "Description", row.transform));
        Host.Set(item, "priceText", Label(name + "Price", row.transform));
        Host.Set(item, "image", Add<RawImage>(Go(name + "Image", row.transform)));
        return item;
    }

    static void BuildTestAds()
    {
        var ads = Add<TestAds>(Go("TestAds"));
        Host.Set(ads, "loadingPanel", Go("LoadingPanel"));
        Host.Set(ads, "charText", Label("CharText", ads.transform));
        Host.Set(ads, "bookId", "balance");
        UiButton("btnRestart", null, ads.Restart);
        // The reward button goes through ClickBehaviour, which is given the TestAds object and the
        // method name Reward.
        var click = Add<ClickBehaviour>(Go("ClickBehaviour"), c => { c.clickObject = ads.gameObject; c.clickFunction = "Reward"; });
        UiButton("btnReward", null, click.PerformClick);
        UiButton("btnNextScene", null, Add<SceneSwaper>(Go("SceneSwaper")).NextScene);
    }

    static Camera MainCamera()
    {
        var camera = Go("Main Camera", tag: "MainCamera");
        Add<AudioListener>(camera);
        return Add<Camera>(camera);
    }

    static GameObject Go(string name, Transform parent = null, float x = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        // The parent is set before localPosition, so x and z are relative to the parent; y is
        // always 0, and the active state is applied last.
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0, z);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var component = go.AddComponent<T>();
        // The init runs straight after AddComponent, before the caller gets the component back.
        init?.Invoke(component);
        return component;
    }

    static GameObject Trigger(GameObject go, float radius)
    {
        Add<SphereCollider>(go, c => { c.isTrigger = true; c.radius = radius; });
        return go;
    }

    static Text Label(string name, Transform parent, string text = "") => Add<Text>(Go(name, parent), t => t.text = text);

    static GameObject UiButton(string name, Transform parent, Action onClick)
    {
        var go = Go(name, parent);
        Add<Image>(go);
        var button = Add<Button>(go);
        // With a null onClick the button gets no listener, so the caller can add one later.
        if (onClick != null) button.onClick.AddListener(onClick);
        return go;
    }

    static GameObject Prefab(GameObject go) => Host.Prefab(go);
}
