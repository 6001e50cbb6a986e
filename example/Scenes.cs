using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as Unity would load them from its scene files: 0 the main menu, 1 and
/// 2 the mission level. Missing art is a blank object.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer; the others are user layers from 8 up.
    /// </summary>
    public const int IgnoreRaycast = 2, PlayerLayer = 8, CoverLayer = 9, CoverWallLayer = 10, EnemyLayer = 11, CorpseLayer = 12, ClimbLayer = 13, GroundLayer = 14;
    /// <summary>
    /// The default layer plus cover, cover wall and climb: 1 + 512 + 1024 + 8192 = 9729. Layer 2 is
    /// left out, so triggers are never in it.
    /// </summary>
    const int Obstacles = 1 << 0 | 1 << CoverLayer | 1 << CoverWallLayer | 1 << ClimbLayer;

    public static void Register()
    {
        EngineHost.RegisterScene(0, Menu);
        EngineHost.RegisterScene(1, Level);
        // Build indexes 1 and 2 load the same level.
        EngineHost.RegisterScene(2, Level);
    }

    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.SetParent(parent?.transform);
        // Set after parenting, so every position in these scenes is in world space, children
        // included; a child's local offset is its position minus its parent's.
        go.transform.position = position;
        return go;
    }

    static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default) =>
        Add<BoxCollider>(go, b => { b.size = size; b.isTrigger = trigger; b.center = center; });

    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        // Triggers go on the Ignore Raycast layer, outside Obstacles and the default raycast mask.
        var go = Make(name, position, layer: IgnoreRaycast);
        Box(go, size, true);
        return go;
    }

    static void Button(string name, GameObject panel, Action onClick) =>
        Add<Button>(Make(name, Vector3.zero, panel)).onClick.AddListener(() => onClick());

    /// <summary>Build index 0: GameMenus with its three panels, MissionOneScript on a button, Options with its volume slider.</summary>
    public static void Menu()
    {
        var canvas = Make("Canvas", Vector3.zero);
        var menus = Make("Menus", Vector3.zero, canvas);
        var main = Make("MainMenuPanel", Vector3.zero, canvas);
        var missions = Make("MissionsMenuPanel", Vector3.zero, canvas);
        var options = Make("OptionsMenuPanel", Vector3.zero, canvas);
        var gameMenus = Add<GameMenus>(menus, m => { m.MainMenuPanel = main; m.MissionsMenuPanel = missions; m.OptionsMenuPanel = options; });
        var slider = Add<Slider>(Make("VolumeSlider", Vector3.zero, options), s => s.value = 1);
        var volume = Add<Options>(menus, o => Inspector.Set(o, "volumeSlider", slider));
        // Added after the slider's value was set to 1, so that first value does not call
        // ChangeVolume.
        slider.onValueChanged.AddListener(_ => volume.ChangeVolume());

        Button("Missions", main, gameMenus.MissionsMenu);
        Button("Options", main, gameMenus.OptionsMenu);
        Button("Quit", main, gameMenus.Quit);
        Button("Mission 0", missions, gameMenus.Mission0);
        var missionOne = Add<MissionOneScript>(Make("Mission 1", Vector3.zero, missions));
        // This button calls MissionOneScript, not GameMenus.
        missionOne.gameObject.AddComponent<Button>().onClick.AddListener(missionOne.Mission1);
        Button("Back", missions, gameMenus.MainMenu);
        Button("Back", options, gameMenus.MainMenu);
        // Hidden after their buttons exist; "click" finds only active objects, so these buttons
        // can be clicked only once a menu shows their panel.
        missions.SetActive(false);
        options.SetActive(false);
    }

    /// <summary>Build indexes 1 and 2: the mission level.</summary>
    public static void Level()
    {
        var floor = Make("Floor", new Vector3(0, -0.5f, 0), layer: GroundLayer);
        EngineHost.BakeNavMesh(Box(floor, new Vector3(80, 1, 80)));
        Box(Make("Wall", new Vector3(0, 1.5f, -5)), new Vector3(8, 3, 0.4f));
        Box(Make("CoverWall", new Vector3(6, 1, 4), layer: CoverWallLayer), new Vector3(4, 2, 0.5f));
        Box(Make("ClimbBox", new Vector3(-6, 0.75f, 4), layer: ClimbLayer), new Vector3(2, 1.5f, 2));
        Box(Make("Crate", new Vector3(3, 1, 21)), new Vector3(1, 2, 1));
        Add<ladderScript>(Trigger("Ladder", new Vector3(-10, 2, 0), new Vector3(1.5f, 4, 1.5f)));
        Add<TextFallowPlayer>(Make("FloatingText", new Vector3(0, 2.5f, 6)));
        foreach (var (name, x, z) in new[] { ("Cover1", 15f, 20f), ("Cover2", -15f, 20f), ("Cover3", 15f, -10f), ("Cover4", -15f, -10f) })
        {
            var cover = Make(name, new Vector3(x, 0.6f, z), tag: "Cover", layer: CoverLayer);
            Box(cover, new Vector3(2, 1.2f, 0.5f));
            Add<Cover>(cover, c => c.collisionLayer = Obstacles);
        }

        // Prefabs: kept under an inactive root, out of play, as assets are.
        var prefabs = Make("Prefabs", Vector3.zero);
        // The root is inactive, so the bullet, corpse and investigation area below it stay out of
        // play and serve as templates.
        prefabs.SetActive(false);
        var bullet = Make("Bullet", Vector3.zero, prefabs, "Bullet");
        Add<Rigidbody>(bullet);
        var corpse = Make("Corpse", Vector3.zero, prefabs, "Corpse", CorpseLayer);
        Box(corpse, new Vector3(0.6f, 0.5f, 1.8f), center: new Vector3(0, 0.25f, 0));
        Add<Rigidbody>(corpse);
        var area = Make("InvestigationArea", Vector3.zero, prefabs, layer: IgnoreRaycast);
        Box(area, Vector3.one, true);
        var shot = new AudioClip { name = "Shot" };

        // The mission: key, gates, keypad, pin rooms, generator, camera, lasers, hostage, extraction.
        var mission = Add<missionONE>(Make("Mission", Vector3.zero));
        mission.block = Trigger("Blocker1", new Vector3(14, 1.5f, 4), new Vector3(0.5f, 3, 6));
        mission.block1 = Trigger("Blocker2", new Vector3(-14, 1.5f, 4), new Vector3(0.5f, 3, 6));
        Add<Key>(Trigger("Key", new Vector3(0, 0.5f, 8), new Vector3(0.5f, 0.5f, 0.5f)), k => k.mission1 = mission);
        foreach (var (name, x, key) in new[] { ("KeyGate", -4f, true), ("CodeGate", 4f, false) })
        {
            var gate = Trigger(name, new Vector3(x, 1.5f, 14), new Vector3(4, 3, 4));
            Box(Make(name + "Door", new Vector3(x, 1.5f, 14), gate), new Vector3(4, 3, 0.3f));
            // Each gate needs exactly one of key or code; its open position is 3 units above the
            // closed one, y 1.5 to 4.5.
            Add<Gate>(gate, g => { g.missionScript = mission; g.needsKey = key; g.needsCode = !key; g.openPosition = new Vector3(x, 4.5f, 14); });
        }
        var pinMaker = Add<PinMaker>(Make("PinMaker", new Vector3(24, 0, 10)), p => p.colors = new[] { Color.red, Color.green, Color.blue, Color.yellow });
        // (x - 16) / 4 names the rooms at x 20, 24 and 28 Room1, Room2 and Room3.
        pinMaker.rooms = Array.ConvertAll(new[] { 20f, 24f, 28f }, x => Make("Room" + (x - 16) / 4, new Vector3(x, 1.5f, 14)));
        foreach (var room in pinMaker.rooms) Add<Renderer>(room);
        var generator = Trigger("Generator", new Vector3(-12, 1, 14), new Vector3(2, 2, 2));
        var generatorButton = Make("GeneratorButton", new Vector3(-12, 1.5f, 14), generator);
        Add<Renderer>(generatorButton);
        var securityCamera = Make("SecurityCamera", new Vector3(0, 4, 26), layer: IgnoreRaycast);
        // The trigger's centre is offset (0, -3, -5) from (0, 4, 26), i.e. at (0, 1, 21), the z of
        // the lasers and the crate.
        Box(securityCamera, new Vector3(8, 2, 6), true, new Vector3(0, -3, -5));
        var pivot = Make("CameraPivot", new Vector3(0, 4, 26), securityCamera);
        var viewPoint = Make("CameraViewPoint", new Vector3(0, 4, 25.5f), pivot);
        Add<SecurityCamera>(securityCamera, c =>
        {
            Inspector.Set(c, "horizontalPivot", pivot.transform);
            Inspector.Set(c, "cameraViewPoint", viewPoint.transform);
            // SetValue applies no implicit conversion, so the mask is cast to LayerMask here; 9729
            // | 256 = 9985.
            Inspector.Set(c, "detectionLayer", (LayerMask)(Obstacles | 1 << PlayerLayer));
        });
        var laser1 = Trigger("Laser1", new Vector3(-6, 1, 21), new Vector3(0.2f, 2, 4));
        var laser2 = Trigger("Laser2", new Vector3(-8, 1, 21), new Vector3(0.2f, 2, 4));
        Add<Lasers>(laser1);
        Add<Lasers>(laser2);
        Add<Generator>(generator, g => { g.button = generatorButton; g.securityObjects = new[] { securityCamera, laser1, laser2 }; });
        var hostage = Make("Hostage", new Vector3(10, 0, 4), tag: "Hostage");
        Box(hostage, new Vector3(0.6f, 1.8f, 0.6f), center: new Vector3(0, 0.9f, 0));
        Add<Rigidbody>(hostage);
        Add<Hostage>(hostage);

        // The UI.
        var canvas = Make("Canvas", Vector3.zero);
        var crossHair = Make("CrossHair", Vector3.zero, canvas);
        var dot = Make("CrossHairDot", Vector3.zero, crossHair);
        Add<Image>(dot);
        crossHair.SetActive(false);
        var counter = Add<TextMeshProUGUI>(Make("BulletCounter", Vector3.zero, canvas));
        var meter = new GameObject("DetectionMeter", typeof(RectTransform), typeof(Image));
        meter.transform.SetParent(canvas.transform);
        var detected = Make("Detected", Vector3.zero, canvas);
        detected.SetActive(false);
        var deathPanel = Make("DeathPanel", Vector3.zero, canvas);
        var graph = Make("DebugGraph", Vector3.zero, canvas);
        var ui = Add<UserInterface>(Make("UI", Vector3.zero, canvas), u =>
        {
            u.crossHairDot = dot; u.detectionMeter = meter; u.Detected = detected;
            // hit is opaque red, noHit opaque white.
            u.hit = new Color32(255, 0, 0, 255); u.noHit = new Color32(255, 255, 255, 255);
        });
        var menus = Make("Menus", Vector3.zero, canvas);
        var panels = new[] { "MainMenuPanel", "MissionsMenuPanel", "OptionsMenuPanel" };
        var extraction = Trigger("ExtractionZone", new Vector3(10, 1, 10), new Vector3(4, 2, 4));
        // The level has its own GameMenus, held by the extraction zone, with empty panels that
        // start hidden.
        Add<ExtractionZone>(extraction, e => e.Menus = Add<GameMenus>(menus, m =>
        {
            m.MainMenuPanel = Panel(panels[0]); m.MissionsMenuPanel = Panel(panels[1]); m.OptionsMenuPanel = Panel(panels[2]);
        }));
        GameObject Panel(string name)
        {
            var panel = Make(name, Vector3.zero, canvas);
            panel.SetActive(false);
            return panel;
        }

        var keypadStand = Trigger("KeypadStand", new Vector3(12, 1, 14), new Vector3(2, 2, 2));
        var correctLight = Make("KeypadLight", new Vector3(12, 2.5f, 14));
        Add<Light>(correctLight);
        correctLight.SetActive(false);
        var keypadPanel = Make("KeypadPanel", Vector3.zero, canvas);
        var keypad = Add<Keypad>(keypadPanel, k =>
        {
            k.Numbers = Add<TextMeshProUGUI>(Make("KeypadNumbers", Vector3.zero, keypadPanel));
            k.pinMaker = pinMaker.gameObject; k.correctLight = correctLight; k.mission = mission;
        });
        for (int digit = 1; digit <= 9; digit++)
        {
            // A copy per pass: the lambdas would otherwise share the loop variable and all send
            // 10, its value after the loop.
            int d = digit;
            Button("Key" + d, keypadPanel, () => keypad.Number(d));
        }
        Button("Clear", keypadPanel, keypad.Clear);
        Button("Enter", keypadPanel, keypad.Enter);
        keypadPanel.SetActive(false);
        Add<EnterKeypad>(keypadStand, e => e.Keypad = keypadPanel);

        // The player rig.
        var player = Make("Player", Vector3.zero, tag: "Player", layer: PlayerLayer);
        // Centre at 1 with height 1.9 spans y 0.05 to 1.95 above the player's origin.
        Add<CharacterController>(player, c => { c.center = new Vector3(0, 1, 0); c.height = 1.9f; });
        Add<AudioSource>(player);
        var body = Make("PlayerBody", Vector3.zero, player, "PlayerBody");
        Add<Animator>(body);
        var bodyRenderer = Add<Renderer>(body);
        Make("Interact", new Vector3(0, 0.3f, 0), player, "interect");
        Make("EnemyAimTarget", new Vector3(0, 0.8f, 0), player, "EnemyAimTarget");
        var carry = Make("CarryBody", new Vector3(0, 1.2f, 0.9f), player);
        GameObject CameraTarget(string name, float x, float y, float z) => Make(name, new Vector3(x, y, z), player);
        var bubble = Make("SoundBubble", Vector3.zero, player, layer: IgnoreRaycast);
        Add<CapsuleCollider>(bubble, c => { c.isTrigger = true; c.center = new Vector3(0, 0.9f, 0); });
        Add<PlayerSoundMaker>(bubble, s => { s.normalSoundBobbleSize = 3; s.gunSoundBobbleSize = 12; s.moveSound = 8; s.crouchSound = 4; s.crawlSound = 2; s.sprintSound = 16; });
        // Masks: climb 1 << 13 = 8192, cover wall 1 << 10 = 1024.
        Add<CharacterMovementScript>(player, m => { m.climbDistance = 1.5f; m.climbLayer = 1 << ClimbLayer; m.coverLayer = 1 << CoverWallLayer; m.carryBody = carry.transform; });
        Add<Health>(player, h => h.deathPanel = deathPanel);
        Add<Cheats>(player, c => c.graphy = graph);
        Add<PlayerFieldOfView>(player);

        // The guns hang under the camera and the camera under the player at the origin, so the
        // world positions below are also offsets from the player.
        var camera = Make("Main Camera", new Vector3(0, 1.6f, -3), player, "MainCamera");
        Add<Camera>(camera);
        GameObject Gun(string name, Action<GunInfo> setup)
        {
            var gun = Make(name, new Vector3(0.3f, 1.4f, -2), camera);
            var firePoint = Make(name + "FirePoint", new Vector3(0.3f, 1.4f, -1.6f), gun);
            // setup runs last, so each gun's own values override the shared ones.
            Add<GunInfo>(gun, g => { g.firePoint = firePoint.transform; g.bulletPrefab = bullet; g.shotSound1 = shot; g.BulletForce = 100; g.BulletSpeed = 50; setup(g); });
            return gun;
        }
        var handgun = Gun("Handgun", g => { g.magazineSize = 12; g.ammoInMagazine = 12; g.totalAmmoCount = 36; g.BulletDamage = 40; });
        var rifle = Gun("Rifle", g => { g.shootingMod = true; g.hasScope = true; g.scopeFOV = 30; g.shootingRate = 0.1f; g.magazineSize = 30; g.ammoInMagazine = 30; g.totalAmmoCount = 90; g.BulletDamage = 25; });
        Add<PlayerCamera>(camera, c =>
        {
            c.aimFov = 40; c.tpsFov = 60; c.runningDistance = 4; c.distanceChangeSpeed = 2;
            c.aimCamTarget = CameraTarget("AimCamTarget", 0.6f, 1.6f, -1.2f).transform;
            c.crouchAimCamTarget = CameraTarget("CrouchAimCamTarget", 0.6f, 1, -1.2f).transform;
            c.crawlingAimCamTarget = CameraTarget("CrawlAimCamTarget", 0.6f, 0.5f, -1.2f).transform;
            c.lookCamTarget = CameraTarget("LookCamTarget", 0, 1.6f, 0).transform;
            c.crouchLookCamTarget = CameraTarget("CrouchLookCamTarget", 0, 1, 0).transform;
            c.crawlLookCamTarget = CameraTarget("CrawlLookCamTarget", 0, 0.5f, 0).transform;
            // Obstacles plus the enemy layer: 9729 | 2048 = 11777.
            c.collisionLayer = Obstacles | 1 << EnemyLayer;
            c.mat = bodyRenderer; c.weapons = new[] { handgun, rifle }; c.crossHair = crossHair; c.bulletCounter = counter; c.UI = ui;
        });

        // The enemies: one on a path of waypoints, one patrolling the area.
        var enemies = Make("Enemies", Vector3.zero);
        Add<EnemyManager>(enemies, m => { m.enemyMinLimit = 1; m.enemyMissionIsOffensive = true; });
        var waypoints = new[] { ("WaypointA", 20f, 38f), ("WaypointB", 30f, 38f), ("WaypointC", 30f, 30f) };
        // Waypoints are trigger boxes on Ignore Raycast, outside the Obstacles mask.
        var path = Array.ConvertAll(waypoints, w => Make(w.Item1, new Vector3(w.Item2, 0, w.Item3), layer: IgnoreRaycast));
        foreach (var w in path)
        {
            Box(w, new Vector3(1, 2, 1), true, new Vector3(0, 1, 0));
            Add<Target>(w);
        }
        Enemy("Enemy1", new Vector3(20, 0, 30), p => { p.isPathPatrolling = true; p.target = path; });
        Enemy("Enemy2", new Vector3(-20, 0, 30), p => p.isAreaPatrolling = true);

        void Enemy(string name, Vector3 at, Action<EnemyPatroler> patrol)
        {
            var e = Make(name, at, enemies, "Enemy", EnemyLayer);
            Add<CapsuleCollider>(e, c => { c.center = new Vector3(0, 0.85f, 0); c.radius = 0.4f; c.height = 1.7f; });
            // Head box 1.85 above the enemy's feet, on the enemy layer and tagged EnemyPart.
            Box(Make(name + "Head", at + new Vector3(0, 1.85f, 0), e, "EnemyPart", EnemyLayer), new Vector3(0.3f, 0.3f, 0.3f));
            // Eye points at heights 1.8, 1.7 and 1.6, 0.3 ahead; all three share one name.
            var eyes = Array.ConvertAll(new[] { 1.8f, 1.7f, 1.6f }, h => Make(name + "Eye", at + new Vector3(0, h, 0.3f), e));
            var firePoint = Make(name + "FirePoint", at + new Vector3(0.2f, 1.4f, 0.6f), e);
            var light = Make(name + "AlertLight", at + new Vector3(0, 2.2f, 0), e);
            Add<Light>(light, l => l.intensity = 0);
            Add<UnityEngine.AI.NavMeshAgent>(e);
            // Player and corpse layers: 256 | 4096 = 4352.
            Add<FieldOfView>(e, f => { f.targetMask = 1 << PlayerLayer | 1 << CorpseLayer; f.obstructionMask = Obstacles; f.pos1 = eyes[0]; f.pos2 = eyes[1]; f.pos3 = eyes[2]; });
            Add<EnemyHealth>(e, h => h.corpse = corpse);
            // T is inferred as EnemyPatroler from the Action<EnemyPatroler> argument.
            Add(e, patrol);
            Add<EnemyDetector>(e);
            Add<EnemyInvestigator>(e, i => i.InvestigationArea = area);
            // These start disabled, so Unity sends them no Update until some script enables them.
            Add<EnemyShooting>(e, s => { s.firePoint = firePoint.transform; s.bulletPrefab = bullet; s.layers = Obstacles | 1 << PlayerLayer; s.enemyShotSound1 = shot; s.enabled = false; });
            Add<EnemyCoverManager>(e, c => { c.targetMask = 1 << CoverLayer; c.enabled = false; });
            Add<EnemyLookAtPlayer>(e, l => l.enabled = false);
            Add<EnemyEngegament>(e, g => g.enabled = false);
            Add<EnemyHearNoise>(e);
            Add<EnemyAlert>(e, a => { a.detectionLight = light; a.enabled = false; });
            Add<EnemyLogicManager>(e);
        }
    }
}
