// The host's part of the engine: each scene's objects and prefabs, built in code when the scene
// loads, with the components, fields and wiring a scene file would hold. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using DG.Tweening;
using SleekRender;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Collision masks below are built as 1 &lt;&lt; layer; layer 2 is the Unity built-in Ignore
    /// Raycast layer, here used by the craft's target seeker.
    /// </summary>
    public const int SeekerLayer = 2, CraftLayer = 8, EnemyLayer = 9, CraftBulletLayer = 11, EnemyBulletLayer = 12, ObstacleLayer = 13;

    /// <summary>Every power-up name that GameManager.PowerupSettings knows.</summary>
    public static readonly string[] PowerupNames = {
        "SHIELD", "SUPER SHIELD", "HYPER SHIELD", "SMART BOMB", "180", "360", "STASIS", "LASER 360", "SLOWMO",
        "SUPER SHOT", "HYPER SHOT", "AMOK", "HYPERBOLE", "BIG GUN", "DOPPELGANGER", "SWARM", "PLASMA HOUND",
        "GRID", "MISSILES", "ROW", "BLADE", "CLEANSE", "HEAVY FIRE", "NUKE BOMBER" };

    public static void Install()
    {
        // Each scene load builds that scene's objects by name, so this must run before the first
        // scene loads, as Host.Start does.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    static void Build(string scene)
    {
        // Scene names not listed only log a message, leaving the loaded scene empty.
        switch (scene)
        {
            case "boot": Boot(); break;
            case "blank": Make("BlankLoader").AddComponent<BlankLoader>(); break;
            // The lambdas pick the panel's handler only once RatePanel has made the panel, so each
            // button calls the new panel's method.
            case "agreement": RatePanel("AGREEMENT\nPLEASE ACCEPT THE TERMS TO PLAY", "Accept", p => p.AcceptAgreement, "Quit", p => p.Quit); break;
            case "rate": RatePanel("ENJOYING THE GAME?\nPLEASE RATE IT", "Rate", p => p.RateApp, "NotNow", p => p.NotNow); break;
            case "title": Title(); break;
            case "exit": Exit(); break;
            case "select": Select(); break;
            case "game": Game(); break;
            default: Debug.Log("Host: no scene named " + scene); break;
        }
    }

    // ---------------------------------------------------------------------------------------
    // Helpers

    public static GameObject Make(string name, Transform parent = null, int layer = 0)
    {
        // SetParent with worldPositionStays false keeps the object's local position, rotation and
        // scale at their defaults under the parent.
        GameObject go = new GameObject(name);
        go.layer = layer;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // UI objects need a RectTransform from creation; a plain GameObject gets an ordinary
        // Transform instead.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // A null action leaves the button with no listener, which suits buttons whose handler is
        // wired elsewhere.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Slider Bar(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        Slider s = go.AddComponent<Slider>();
        // The fill child is made and assigned as fillRect so that the slider has a rect to size by
        // its value.
        GameObject fill = Ui(name + "Fill", go.transform);
        fill.AddComponent<Image>();
        s.fillRect = (RectTransform)fill.transform;
        return s;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // Any asset type with a parameterless constructor comes back empty, carrying only its
        // name.
        T a = new T();
        a.name = name;
        return a;
    }

    static Texture2D Blank(string name)
    {
        // A 1x1 texture, named so it can still be told apart from the others.
        Texture2D t = new Texture2D(1, 1);
        t.name = name;
        return t;
    }

    static GameObject Prefabs()
    {
        GameObject prefabs = Make("prefabs");
        // The root is inactive, so every template parented under it is inactive in the hierarchy
        // and runs no Update or collision of its own while it waits to be copied.
        prefabs.SetActive(false);
        return prefabs;
    }

    static Camera MainCamera(Transform parent, Vector3 localPosition, bool followOrtho = true)
    {
        GameObject go = Make("Main Camera", parent);
        // The MainCamera tag is what Camera.main looks for.
        go.tag = "MainCamera";
        go.transform.localPosition = localPosition;
        // A 90° turn about X points the camera straight down, giving a top-down view of the ground
        // plane.
        go.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        Camera cam = go.AddComponent<Camera>();
        // The game scene passes false so that its own orthographic size is not adjusted by
        // SetOrthoSize.
        if (followOrtho) go.AddComponent<SetOrthoSize>();
        return cam;
    }

    static MeshRenderer Mesh(GameObject go)
    {
        // Each mesh object gets an empty mesh and a material with no shader, named after the
        // object.
        go.AddComponent<MeshFilter>().mesh = Asset<Mesh>(go.name + " mesh");
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.material = new Material((Shader)null) { name = go.name + " material" };
        return r;
    }

    static GameObject Effect(Transform prefabs, string name, float lifespan)
    {
        GameObject go = Make(name, prefabs);
        // The ObjectDestroyer is given the effect's lifespan in seconds; for example, Flash gets
        // 0.3 and Explosion 1.5.
        go.AddComponent<ObjectDestroyer>().lifespan = lifespan;
        return go;
    }

    // ---------------------------------------------------------------------------------------
    // boot: the first scene and the managers that keep themselves across scenes

    static void Boot()
    {
        // Boot builds the settings objects and the managers that later scenes call, such as
        // GeneralManager.Instance.
        GameObject boot = Make("Boot");
        boot.AddComponent<ResolutionPreset>();
        boot.AddComponent<FirstBootSettings>();

        GeneralManager gm = Make("GeneralManager").AddComponent<GeneralManager>();
        // The list is sized and ordered like PowerupNames, so entry i carries name i with its icon
        // and voice clip named after it.
        gm.powerupData = new GeneralManager.PowerupList[PowerupNames.Length];
        for (int i = 0; i < PowerupNames.Length; i++)
        {
            gm.powerupData[i] = new GeneralManager.PowerupList
            {
                powerupName = PowerupNames[i],
                powerupIcon = Asset<Sprite>(PowerupNames[i] + " icon"),
                powerupAudio = Asset<AudioClip>(PowerupNames[i] + " voice")
            };
        }
        gm.dashIcon = Asset<Sprite>("DASH icon");

        GameObject sound = Make("SoundManager");
        SoundManager sm = sound.AddComponent<SoundManager>();
        // Music, ambient sound, effects and voice each get their own AudioSource on a child
        // object, so they can play at the same time.
        sm.musicSource = Make("Music", sound.transform).AddComponent<AudioSource>();
        sm.ambientSource = Make("Ambient", sound.transform).AddComponent<AudioSource>();
        sm.sfxSource = Make("Effects", sound.transform).AddComponent<AudioSource>();
        sm.voiceSource = Make("Voice", sound.transform).AddComponent<AudioSource>();
        sm.music = Asset<AudioClip>("music");
        sm.ambient = Asset<AudioClip>("ambient");
        sm.borderHit = Asset<AudioClip>("border hit");
        sm.waveStarts = Asset<AudioClip>("wave starts");
        sm.dash = Asset<AudioClip>("dash");
        sm.powerupActivated = Asset<AudioClip>("powerup activated");
        sm.stageClear = Asset<AudioClip>("stage clear");
        sm.gameOver = Asset<AudioClip>("game over");
        sm.menuClick = Asset<AudioClip>("menu click");
        sm.waveDone = Asset<AudioClip>("wave done");
        sm.itemUnlocked = Asset<AudioClip>("item unlocked");
        sm.playerGun = Asset<AudioClip>("player gun");
        sm.tick = Asset<AudioClip>("tick");
        sm.stageUnlocked = Asset<AudioClip>("stage unlocked");

        Make("MainosManager").AddComponent<MainosManager>();
        Make("GPManager").AddComponent<GPManager>();
    }

    // ---------------------------------------------------------------------------------------
    // agreement, rate, exit, title

    static void RatePanel(string text, string first, Func<RatePanels, UnityAction> firstAction, string second, Func<RatePanels, UnityAction> secondAction)
    {
        GameObject canvas = Ui("Canvas", null);
        RatePanels panels = canvas.AddComponent<RatePanels>();
        // The agreement and rate panels both go to the title scene when done.
        panels.whereTo = "title";
        Label("Info", canvas.transform, text);
        Btn(first, canvas.transform, firstAction(panels));
        Btn(second, canvas.transform, secondAction(panels));
    }

    static void Exit()
    {
        GameObject canvas = Ui("Canvas", null);
        ConfirmExit exit = canvas.AddComponent<ConfirmExit>();
        Label("Info", canvas.transform, "QUIT THE GAME?");
        Btn("Quit", canvas.transform, exit.Quit);
        Btn("Cancel", canvas.transform, exit.Cancel);
    }

    static void Title()
    {
        // The camera sits 300 units above the origin, looking down.
        MainCamera(null, new Vector3(0f, 300f, 0f));
        GameObject logo = Make("Logo");
        Mesh(logo);
        // The logo moves along Y toward 10 over 3 s with sine easing, and Yoyo loops bring it back
        // each time.
        AnimMover mover = logo.AddComponent<AnimMover>();
        mover.chosenAxis = AnimMover.MovementAxis.Y;
        mover.targetCoordinate = 10f;
        mover.duration = 3f;
        mover.myEase = Ease.InOutSine;
        mover.myLoop = LoopType.Yoyo;

        GameObject canvas = Ui("Canvas", null);
        Transform c = canvas.transform;
        ButtonHelper helper = canvas.AddComponent<ButtonHelper>();
        Btn("Play", c, () => helper.GoTo("select"));
        // The lambda reads GeneralManager.Instance only when clicked, not when the title scene is
        // built.
        Button vfx = Btn("VFX", c, () => GeneralManager.Instance.ToggleQualityLevel());
        ButtonAlpha alpha = vfx.gameObject.AddComponent<ButtonAlpha>();
        alpha.vfx = true;
        alpha.myImage = vfx.GetComponent<Image>();
        Btn("SignIn", c, helper.SignIn);
        Btn("SignOut", c, helper.SignOut);
        Btn("Leaderboards", c, helper.ShowLeaderboards);
        Btn("EnemyFollow", c, helper.ToggleEnemyFollow);
        // The label gets no text here; the DebugTextEnemyFollow component on it is left to fill
        // it.
        Label("EnemyFollowText", c).gameObject.AddComponent<DebugTextEnemyFollow>();
        Btn("UnlockEverything", c, helper.UnlockEverything);
        Btn("ResetUnlocks", c, helper.ResetUnlocks);
        Btn("ResetEverything", c, helper.ResetEverything);
        Label("Records", c).gameObject.AddComponent<TextRecordData>();
        Label("PowerupPool", c).gameObject.AddComponent<TextPowerupPool>();
        canvas.AddComponent<TotalWaveCount>();

        GameObject debug = Ui("DebugPanel", c);
        DebugPowerupUI powerupUi = debug.AddComponent<DebugPowerupUI>();
        // The debug power-up browser shows the name, icon and voice of one power-up; Prev and Next
        // step it by one.
        powerupUi.teksti = Label("DebugPowerup", debug.transform);
        powerupUi.ikoni = Ui("DebugPowerupIcon", debug.transform).AddComponent<Image>();
        powerupUi.audio = debug.AddComponent<AudioSource>();
        Btn("PowerupPrev", debug.transform, () => powerupUi.Browse(-1));
        Btn("PowerupNext", debug.transform, () => powerupUi.Browse(1));
        Btn("PowerupPlay", debug.transform, powerupUi.PlayAudio);
        DebugStartItem startItem = debug.AddComponent<DebugStartItem>();
        // Label returns the Text made as a child of the StartItem button, so the button's caption
        // is the text DebugStartItem writes.
        startItem.buttonText = Label("StartItemText", Btn("StartItem", debug.transform, startItem.Next).transform);
        Btn("UnlockStages", debug.transform, startItem.UnlockStages);
    }

    // ---------------------------------------------------------------------------------------
    // select: vehicle and stage menus

    static void Select()
    {
        // The select scene builds its own stage templates; nothing carries them over from another
        // scene.
        Transform prefabs = Prefabs().transform;
        StagePooler[] stages = StagePrefabs(prefabs);
        MainCamera(null, new Vector3(0f, 300f, 0f));
        Make("SUNLIGHT").AddComponent<Light>();

        GameObject canvas = Ui("Canvas", null);
        Transform c = canvas.transform;
        // One black frame, hidden at the start, is shared by the stage library and the selection
        // menu.
        GameObject blackFrame = Ui("BlackFrame", c);
        blackFrame.AddComponent<Image>().color = Color.black;
        blackFrame.SetActive(false);

        StageLibrary library = Make("StageLibrary").AddComponent<StageLibrary>();
        library.blackFrame = blackFrame;
        library.stages = stages;

        GameObject heliMeshRoot = Make("HeliMeshes");
        // KORSO then JET, the same order as the game scene's playerPrefabs.
        GameObject[] meshes = { Make("KORSO mesh", heliMeshRoot.transform), Make("JET mesh", heliMeshRoot.transform) };
        foreach (GameObject m in meshes) Mesh(m);

        SelectionSubMenu menu = canvas.AddComponent<SelectionSubMenu>();
        menu.blackFrame = blackFrame;
        menu.heliMeshRoot = heliMeshRoot;
        // Next and Back step the menu index by +1 and -1.
        Btn("Next", c, () => menu.SwitchMenu(1));
        Btn("Back", c, () => menu.SwitchMenu(-1));

        GameObject stagesMenu = Ui("StagesMenu", c);
        Transform s = stagesMenu.transform;
        menu.stagesMenu = stagesMenu;
        Btn("StagePrev", s, () => library.Browse(-1));
        Btn("StageNext", s, () => library.Browse(1));
        StageIcons icons = stagesMenu.AddComponent<StageIcons>();
        icons.selector = Ui("StageSelector", s).AddComponent<Image>();
        // One icon per stage, laid out seven to a row, 100 apart: stage 9 sits at (9 % 7 * 100,
        // -(9 / 7) * 100) = (200, -100), and 42 stages fill six rows.
        icons.stageIcons = new Image[stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            icons.stageIcons[i] = Ui("StageIcon" + i, s).AddComponent<Image>();
            icons.stageIcons[i].transform.localPosition = new Vector3(i % 7 * 100f, -(i / 7) * 100f, 0f);
        }
        stagesMenu.AddComponent<StageTitleName>().info = Label("StageName", s);
        stagesMenu.AddComponent<UnlockInfo>().info = Label("UnlockInfo", s);
        stagesMenu.AddComponent<WaveCountInfo>().info = Label("WaveCountInfo", s);
        Bar("UnlockProgress", s).gameObject.AddComponent<UnlockProgressSlider>();
        PowerupIcons powerupIcons = stagesMenu.AddComponent<PowerupIcons>();
        // Fifteen power-up icon slots, named PowerupIcon0 to PowerupIcon14.
        powerupIcons.powerupIcons = new Image[15];
        for (int i = 0; i < 15; i++) powerupIcons.powerupIcons[i] = Ui("PowerupIcon" + i, s).AddComponent<Image>();
        NewStageNote note = stagesMenu.AddComponent<NewStageNote>();
        note.notifier = Label("NewStage", s, "NEW STAGE UNLOCKED!").gameObject;
        // The start wave is chosen beside the stage; the waves menu itself is never switched to.
        WaveSelector waves = Ui("WaveSelector", s).AddComponent<WaveSelector>();
        waves.waveNum = Label("StartWave", waves.transform);
        Btn("WavePrev", waves.transform, () => waves.BrowseWave(-1));
        Btn("WaveNext", waves.transform, () => waves.BrowseWave(1));
        // An empty waves menu object is still assigned, so the menu has a value for that field.
        menu.wavesMenu = Ui("WavesMenu", c);

        GameObject heliMenu = Ui("HeliMenu", c);
        Transform h = heliMenu.transform;
        menu.heliMenu = heliMenu;
        ButtonHelper helper = heliMenu.AddComponent<ButtonHelper>();
        // The helper gets the same mesh objects that sit under HeliMeshes.
        helper.meshes = meshes;
        Btn("HeliPrev", h, () => helper.BrowseHeli(-1));
        Btn("HeliNext", h, () => helper.BrowseHeli(1));
        Label("HeliName", h).gameObject.AddComponent<TextCurrentName>();
        Label("HeliSpecs", h).gameObject.AddComponent<TextCurrentSpecs>();
        // Go loads the game scene.
        Btn("Go", h, () => helper.GoTo("game"));
    }

    // ---------------------------------------------------------------------------------------
    // Stage prefabs, one per GeneralManager stage, shared by select and game

    static StagePooler[] StagePrefabs(Transform prefabs)
    {
        // The shared templates sit under the inactive prefabs root, and every stage uses them.
        Transform shared = Make("shared", prefabs).transform;
        // The debris lasts 1.9 s, with randomize turned on.
        GameObject debris = Effect(shared, "EnemyDebris", 1.9f);
        debris.GetComponent<ObjectDestroyer>().randomize = true;
        Mesh(debris);
        // Enemy bullets hit only the craft layer, fly at 40 to 50, and last 3 s.
        GameObject enemyBullet = Bullet(shared, "EnemyBullet", EnemyBulletLayer, 1 << CraftLayer, debris, (m, d) =>
        {
            m.enemy = true;
            m.minSpeed = 40;
            m.maxSpeed = 50;
            d.lifespan = 3f;
        });

        // The order matters: the wave builder below picks enemies by index, and stage 0 uses only
        // the first three.
        GameObject[] enemies = {
            Enemy(shared, "Homing", NPCMovement.homing, 2, enemyBullet, debris),
            Enemy(shared, "Weaver", NPCMovement.sin, 1, null, debris),
            Enemy(shared, "Diver", NPCMovement.direct, 1, null, debris),
            Enemy(shared, "Circler", NPCMovement.circle, 2, enemyBullet, debris),
            Enemy(shared, "Gunner", NPCMovement.homing, 3, null, debris)
        };
        // The Gunner has no bullet of its own; it fires through this child NPCGun, which uses the
        // enemy bullet every 0.8 s.
        NPCGun gun = Make("Gun", enemies[4].transform, EnemyLayer).AddComponent<NPCGun>();
        gun.master = enemies[4].GetComponent<NPC>();
        gun.myBullet = enemyBullet;
        gun.fireRate = 0.8f;

        // Starter, common, uncommon and unique tiles are shared by every stage's pooler.
        GameObject starter = Tile(shared, "Starter");
        starter.GetComponent<StagePopulate>().starterPiece = true;
        GameObject[] common = { Tile(shared, "Town"), Tile(shared, "Forest") };
        GameObject[] uncommon = { Tile(shared, "Tower") };
        AddTower(uncommon[0], debris);
        GameObject[] unique = { Tile(shared, "CrashSite") };
        unique[0].GetComponent<StagePopulate>().specialEncounter = true;
        unique[0].GetComponent<StagePopulate>().specialID = "CRASH_SITE";
        GameObject lamp = Make("Lamp", shared);
        lamp.AddComponent<Light>();

        // Forty-two stages, each with its own pooler, spawner and grid-point list, but all holding
        // the same tile arrays.
        StagePooler[] stages = new StagePooler[42];
        for (int i = 0; i < stages.Length; i++)
        {
            GameObject stage = Make("STAGE " + i, prefabs);
            StagePooler pooler = stage.AddComponent<StagePooler>();
            pooler.starterPiece = starter;
            pooler.variousPieces = common;
            pooler.uncommonPieces = uncommon;
            pooler.uniquePieces = unique;
            // Each stage gets its own list of taken grid points, so stages never share that state.
            pooler.takenGridPoints = new List<Vector2>();
            stage.AddComponent<LampChanger>().lamp = lamp;

            GameObject spawner = Make("Spawner", stage.transform);
            SpawnWavesMaster waves = spawner.AddComponent<SpawnWavesMaster>();
            waves.waitUntilWaveEnemiesKilled = true;
            waves.firstWaveDelay = 2f;
            waves.waveDelay = 3f;
            waves.spawnDelay = 1f;
            waves.borderShrinkSpeed = 8;
            spawner.AddComponent<SpawnRate>().spawnDelays = new float[] { 1f, 0.8f, 0.6f };
            // Stage 0 has 3 waves; the others have 4 + i / 10 in integer division: stages 1–9 have
            // 4, stages 10–19 have 5, and stage 41 has 8.
            int waveCount = i == 0 ? 3 : 4 + i / 10;
            waves.waves = new WaveList[waveCount];
            for (int w = 0; w < waveCount; w++)
            {
                waves.waves[w] = new WaveList();
                // A wave has 2 + w + i / 8 enemies: stage 0, wave 0 has 2; stage 41, wave 7 has 2
                // + 7 + 5 = 14.
                waves.waves[w].enemyPrefab = new GameObject[2 + w + i / 8];
                for (int k = 0; k < waves.waves[w].enemyPrefab.Length; k++)
                {
                    // The index walks the enemy list cyclically: stage 12, wave 1, slot 3 gives (1
                    // + 3 + 12) % 5 = 1, a Weaver; stage 0 uses % 3, so only Homing, Weaver and
                    // Diver appear there.
                    waves.waves[w].enemyPrefab[k] = enemies[(w + k + i) % (i == 0 ? 3 : enemies.Length)];
                }
            }
            stages[i] = pooler;
        }
        return stages;
    }

    static GameObject Enemy(Transform prefabs, string name, NPCMovement movement, int hp, GameObject bullet, GameObject debris)
    {
        // Enemies sit on EnemyLayer, which the craft's bullets, seeker and killers mask for.
        GameObject go = Make(name, prefabs, EnemyLayer);
        Mesh(go);
        // Gravity is off so that enemies keep to the flight plane.
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<SphereCollider>().radius = 6f;
        go.AddComponent<Hitpoints>().hp = hp;
        go.AddComponent<Debris>().debris = debris;
        NPC npc = go.AddComponent<NPC>();
        npc.movement = movement;
        npc.myBullet = bullet;
        npc.fireRate = 1.2f;
        return go;
    }

    static GameObject Tile(Transform prefabs, string name)
    {
        GameObject tile = Make(name, prefabs);
        // Tiles start inactive.
        tile.SetActive(false);
        StagePopulate populate = tile.AddComponent<StagePopulate>();
        GameObject ground = Make(name + "Ground", tile.transform);
        Mesh(ground);
        GameObject house = Make(name + "House", tile.transform, ObstacleLayer);
        // The house is on the obstacle layer, offset to (40, 0, 40) with a 30×60×30 collider.
        house.transform.localPosition = new Vector3(40f, 0f, 40f);
        house.AddComponent<BoxCollider>().size = new Vector3(30f, 60f, 30f);
        Mesh(house);
        GameObject tree = Make(name + "Tree", tile.transform);
        tree.transform.localPosition = new Vector3(-50f, 0f, -30f);
        Mesh(tree);
        // allChildren lists the ground, house and tree; only the tree is an alternate object, and
        // the special list stays empty unless AddTower fills it.
        populate.allChildren = new GameObject[] { ground, house, tree };
        populate.altObjects = new GameObject[] { tree };
        populate.specialObjects = new GameObject[0];
        return tile;
    }

    /// <summary>A target on an uncommon tile that shows after 45 s of play.</summary>
    static void AddTower(GameObject tile, GameObject debris)
    {
        // The tower is on EnemyLayer, so bullets and the seeker treat it like an enemy; it has 5
        // hp and leaves debris.
        GameObject tower = Make("RadarTower", tile.transform, EnemyLayer);
        tower.transform.localPosition = new Vector3(0f, 74f, 0f);
        Mesh(tower);
        tower.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
        tower.AddComponent<Hitpoints>().hp = 5;
        tower.AddComponent<Debris>().debris = debris;
        tower.AddComponent<OtherTarget>();
        // This replaces the tile's empty special list with the tower.
        tile.GetComponent<StagePopulate>().specialObjects = new GameObject[] { tower };
    }

    /// <summary>
    /// Every bullet starts from the same template; the tune callback then sets that bullet's own
    /// speeds, damage and flags.
    /// </summary>
    static GameObject Bullet(Transform prefabs, string name, int layer, int mask, GameObject debris, Action<BulletMovement, BulletDestroyScript> tune)
    {
        GameObject go = Make(name, prefabs, layer);
        // Bullet templates are made inactive.
        go.SetActive(false);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // A light craft bullet: the launch impulse gives it four times the craft's speed.
        rb.mass = layer == CraftBulletLayer ? 0.25f : 1f;
        SphereCollider col = go.AddComponent<SphereCollider>();
        // A trigger collider of radius 1.5, so hits are found by overlap.
        col.isTrigger = true;
        col.radius = 1.5f;
        Blinky blinky = go.AddComponent<Blinky>();
        blinky.visibleMesh = Mesh(go);
        // Blinky is added but disabled; it uses the bullet's own renderer.
        blinky.enabled = false;
        BulletMovement move = go.AddComponent<BulletMovement>();
        move.rb = rb;
        move.myTransform = go.transform;
        BulletDestroyScript hit = go.AddComponent<BulletDestroyScript>();
        // The mask is the layer bit of what this bullet may hit: the enemy layer for craft
        // bullets, the craft layer for enemy bullets.
        hit.mask = mask;
        hit.debris = debris;
        hit.blinker = blinky;
        // tune runs after every default is set, so whatever it assigns overrides the defaults.
        tune(move, hit);
        return go;
    }

    // ---------------------------------------------------------------------------------------
    // game

    static void Game()
    {
        // The game scene builds its own copy of the stage templates, the same as the select scene
        // does.
        Transform prefabs = Prefabs().transform;
        StagePooler[] stages = StagePrefabs(prefabs);
        Make("SUNLIGHT").AddComponent<Light>();

        GameObject canvas = Ui("Canvas", null);
        Transform c = canvas.transform;
        canvas.AddComponent<FPSDisplay>();
        GameObject hud = Ui("HUDPanel", c);
        Transform h = hud.transform;

        GameObject rootGo = Make("GameManager");
        GameManager gm = rootGo.AddComponent<GameManager>();
        gm.HUDPanel = hud;
        // The infoboard pulses on demand: two Yoyo loops of 0.3 s each, not killed when done, so
        // it can be played again.
        gm.infoboard = Label("Infoboard", h);
        AnimScale infoAnim = gm.infoboard.gameObject.AddComponent<AnimScale>();
        infoAnim.manualUse = true;
        infoAnim.autoKill = false;
        infoAnim.loopCount = 2;
        infoAnim.myLoop = LoopType.Yoyo;
        infoAnim.duration = 0.3f;
        gm.waveEndInfo = Label("WaveEndInfo", h);
        GameObject inventory = Ui("PowerupInventory", h);
        // The power-up inventory panel scales only when driven, as manualUse is set.
        gm.powerupInventory = inventory.AddComponent<AnimScale>();
        gm.powerupInventory.manualUse = true;
        gm.waveText = Label("WaveText", h);
        gm.tEnemyCount = Label("EnemyCount", h);
        gm.tPlayerHP = Label("PlayerHP", h);
        gm.tCurrPowerup = Label("CurrentPowerup", h);
        gm.tDashTitle = Label("DashTitle", h);
        gm.iCurrPowerup = Ui("CurrentPowerupIcon", h).AddComponent<Image>();
        GameObject crosshair = Ui("Crosshair", h);
        crosshair.AddComponent<Image>();
        // The cast holds because Ui always creates a RectTransform.
        gm.crosshair = (RectTransform)crosshair.transform;
        gm.itemGuide = Label("ItemGuide", h, "DOUBLE TAP TO USE");
        gm.debugText = Label("DebugText", h);
        gm.wavesProgress = Bar("WavesProgress", h);
        gm.dashSlider = Bar("DashSlider", h);
        GameObject missiles = Ui("Missiles", h);
        ButtonMissiles missileButton = missiles.AddComponent<ButtonMissiles>();
        missileButton.myImage = missiles.AddComponent<Image>();
        missileButton.myButton = missiles.AddComponent<Button>();
        Label("MissileText", missiles.transform).gameObject.AddComponent<TextMissiles>();
        GameObject specialGo = Ui("SpecialWeapon", h);
        specialGo.AddComponent<Image>();
        SpecialWeaponBar special = specialGo.AddComponent<SpecialWeaponBar>();
        // The helper text is a child of the special weapon bar.
        special.helper = Label("SpecialWeaponHelper", special.transform, "SPECIAL READY");

        ButtonHelper helper = canvas.AddComponent<ButtonHelper>();
        GameObject over = Ui("GameOverPanel", c);
        Transform o = over.transform;
        gm.gameOverPanel = over;
        gm.gameOverText = Label("GameOverText", o);
        gm.gameOverSubText = Label("GameOverSubText", o);
        gm.retryText = Label("RetryText", o);
        Btn("Retry", o, helper.Retry);
        // The Continue button, wired to the rewarded ad, is handed to DebugContinueButton as a
        // GameObject.
        over.AddComponent<DebugContinueButton>().myButton = Btn("Continue", o, helper.RewardedAd).gameObject;
        // The game manager is removed first, then the select scene loads.
        Btn("Menu", o, () => { helper.RemoveGameManager(); helper.GoTo("select"); });
        StageUnlockedText unlocked = over.AddComponent<StageUnlockedText>();
        unlocked.myText = Label("StageUnlocked", o, "NEW STAGE UNLOCKED!");
        // The blinking colour drives the same text that shows the unlock note.
        unlocked.blink = unlocked.myText.gameObject.AddComponent<BlinkingColor>();
        unlocked.blink.myText = unlocked.myText;

        // The in-game menu holds only Pause; the pause menu starts hidden, and both Pause and
        // Resume call the same toggle.
        gm.gameMenu = Ui("GameMenu", c);
        Btn("Pause", gm.gameMenu.transform, gm.PauseToggle);
        gm.pauseMenu = Ui("PauseMenu", c);
        Transform p = gm.pauseMenu.transform;
        gm.pauseMenu.SetActive(false);
        Label("Paused", p, "PAUSED");
        Btn("Resume", p, gm.PauseToggle);
        // The flags tell each ButtonAlpha what it reflects: VFX uses the vfx flag, SFX the sfx
        // flag, and Music neither.
        AlphaButton(p, "VFX", gm.VFX, true, false);
        AlphaButton(p, "SFX", gm.SFXVol, false, true);
        AlphaButton(p, "Music", gm.MusicVol, false, false);

        GameObject camRoot = Make("CameraRoot");
        // The camera root starts at the manager's flightHeight, read right after the component is
        // added.
        camRoot.transform.position = new Vector3(0f, gm.flightHeight, 0f);
        gm.mainCamRoot = camRoot.transform;
        // The game camera holds the portrait size as its scene value, so CameraZoom can zoom it after a win.
        Camera cam = MainCamera(camRoot.transform, new Vector3(0f, 200f, 0f), false);
        // The size comes from GeneralManager.Instance when the scene is built.
        cam.orthographicSize = GeneralManager.Instance.currentOrtho();
        gm.cameraShake = cam.gameObject.AddComponent<Shake>();
        SleekRenderPostProcess post = cam.gameObject.AddComponent<SleekRenderPostProcess>();
        // The post-processing gets a fresh settings object, and SleekUserSettings is pointed at it
        // so the game manager can reach it.
        post.settings = ScriptableObject.CreateInstance<SleekRenderSettings>();
        gm.cameraPostProcess = cam.gameObject.AddComponent<SleekUserSettings>();
        gm.cameraPostProcess.behaviour = post;
        // CameraZoom is given only this camera.
        cam.gameObject.AddComponent<CameraZoom>().cameras = new Camera[] { cam };

        GameObject debris = Effect(prefabs, "Debris", 1.9f);
        debris.GetComponent<ObjectDestroyer>().randomize = true;
        Mesh(debris);
        // KORSO has the plain gun, JET the tesla gun.
        gm.playerPrefabs = new GameObject[] { Craft(prefabs, "KORSO", false), Craft(prefabs, "JET", true) };
        GameObject arrow = Make("DirectionArrow", prefabs);
        Mesh(arrow);
        gm.arrowPrefab = arrow.transform;
        // Base and damage materials with no shader, for the game manager to swap between.
        gm.baseMat = new Material((Shader)null) { name = "base" };
        gm.damageMat = new Material((Shader)null) { name = "damage" };

        GameObject borderGo = Make("border");
        Border border = borderGo.AddComponent<Border>();
        border.lineRenderer = borderGo.AddComponent<LineRenderer>();
        // The border marker template animates three blank textures; killPlayer is set on the
        // border.
        border.killPlayer = true;
        border.borderMarker = BorderMarker(prefabs);
        gm.borders = border;

        Make("spawnPos").AddComponent<CirclePos>();
        // This library gets the stages but no black frame, unlike the select scene's.
        Make("StageLibrary").AddComponent<StageLibrary>().stages = stages;

        ObjectPooler pooler = Make("ObjectPooler").AddComponent<ObjectPooler>();
        Pool(pooler, prefabs, debris);
    }

    static void AlphaButton(Transform parent, string name, UnityAction onClick, bool vfx, bool sfx)
    {
        Button b = Btn(name, parent, onClick);
        ButtonAlpha alpha = b.gameObject.AddComponent<ButtonAlpha>();
        alpha.vfx = vfx;
        alpha.sfx = sfx;
        alpha.myImage = b.GetComponent<Image>();
    }

    /// <summary>
    /// The craft is tagged Player on the craft layer, with 1 hp, a 12×6×12 box and no gravity.
    /// </summary>
    static GameObject Craft(Transform prefabs, string name, bool tesla)
    {
        GameObject craft = Make(name, prefabs, CraftLayer);
        craft.tag = "Player";
        Rigidbody rb = craft.AddComponent<Rigidbody>();
        rb.useGravity = false;
        BoxCollider box = craft.AddComponent<BoxCollider>();
        box.size = new Vector3(12f, 6f, 12f);
        craft.AddComponent<Hitpoints>().hp = 1;
        // The visible mesh is a child, and PlayerSteer is given that child's transform, not the
        // craft's.
        GameObject mesh = Make(name + "Mesh", craft.transform, CraftLayer);
        MeshRenderer rend = Mesh(mesh);
        craft.AddComponent<PlayerSteer>().mesh = mesh.transform;
        PlayerGun gun = Make("Gun", craft.transform, CraftLayer).AddComponent<PlayerGun>();
        if (tesla)
        {
            // The tesla gun targets ahead and to the sides, fires every 0.3 s, and has a Salama
            // beam with its LineRenderer on the gun's own object.
            gun.myTargetingMode = PlayerGun.TargetingMode.autoFrontSide;
            gun.tesla = true;
            gun.fireRate = 0.3f;
            GameObject beam = gun.gameObject;
            gun.teslaBeam = beam.AddComponent<Salama>();
            gun.teslaBeam.lineRenderer = beam.AddComponent<LineRenderer>();
        }
        craft.AddComponent<PlayerSettings>().ohje = "Speed, turning, firing range, bomb radius and missile locks of this craft.";
        Blinky blinky = craft.AddComponent<Blinky>();
        blinky.visibleMesh = rend;
        blinky.enabled = false;
        PlayerShieldTimer shield = craft.AddComponent<PlayerShieldTimer>();
        // The shield timer gets the craft's box collider and blinker.
        shield.colli = box;
        shield.blinker = blinky;

        // The seeker is a trigger sphere of radius 60 on layer 2, masked to find enemies only.
        GameObject seeker = Make("TargetSeeker", craft.transform, SeekerLayer);
        SphereCollider sphere = seeker.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 60f;
        TargetSeeker targetSeeker = seeker.AddComponent<TargetSeeker>();
        targetSeeker.mySphere = sphere;
        targetSeeker.mask = 1 << EnemyLayer;
        return craft;
    }

    static GameObject BorderMarker(Transform prefabs)
    {
        GameObject marker = Make("BorderMarker", prefabs);
        TextureAnimator anim = marker.AddComponent<TextureAnimator>();
        anim.m_Renderer = Mesh(marker);
        // Three blank textures, border 1 to border 3, for TextureAnimator to cycle on the marker's
        // renderer.
        anim.m_Textures = new Texture[] { Blank("border 1"), Blank("border 2"), Blank("border 3") };
        return marker;
    }

    // ---------------------------------------------------------------------------------------
    // ObjectPooler: bullets, markers, pickups, effects and one prefab per power-up effect

    static void Pool(ObjectPooler pooler, Transform prefabs, GameObject debris)
    {
        // Layer 9 gives 1 << 9 = 512, the mask for craft bullets and killers.
        int enemies = 1 << EnemyLayer;
        // The plain player bullet keeps the template's defaults and adds only usePlayerSkill.
        pooler.playerBullet = Bullet(prefabs, "PlayerBullet", CraftBulletLayer, enemies, debris, (m, d) => d.usePlayerSkill = true);
        pooler.weakPowerupBullet = Bullet(prefabs, "WeakPowerupBullet", CraftBulletLayer, enemies, debris, (m, d) =>
        {
            m.powerupBullet = true;
            m.minSpeed = 60;
            m.maxSpeed = 80;
            m.unsharpness = 0f;
        });
        pooler.strongPowerupBullet = Bullet(prefabs, "StrongPowerupBullet", CraftBulletLayer, enemies, debris, (m, d) =>
        {
            m.powerupBullet = true;
            m.minSpeed = 80;
            m.maxSpeed = 100;
            m.unsharpness = 0f;
            // The strong bullet pierces and deals 3 damage; the Big Gun fires it through
            // prefabOverride.
            d.piercing = true;
            d.damage = 3;
        });
        pooler.playerAltBullet = Bullet(prefabs, "PlayerAltBullet", CraftBulletLayer, enemies, debris, (m, d) =>
        {
            m.powerupBullet = true;
            m.homing = true;
            m.closestEnemy = true;
        });
        pooler.enemyBullet = Bullet(prefabs, "PooledEnemyBullet", EnemyBulletLayer, 1 << CraftLayer, debris, (m, d) => m.enemy = true);
        // Missiles home after a 0.2 s delay, fly at 80 to 100, deal 5 damage, and last 4 s.
        pooler.homingMissile = Bullet(prefabs, "HomingMissile", CraftBulletLayer, enemies, debris, (m, d) =>
        {
            m.missile = true;
            m.homing = true;
            m.minSpeed = 80;
            m.maxSpeed = 100;
            m.homingDelay = 0.2f;
            d.damage = 5;
            d.lifespan = 4f;
        });

        GameObject marker = Make("Marker", prefabs);
        Mesh(marker);
        // A quarter turn every 0.25 s with endless loops makes the marker spin once a second.
        Spin(marker, 0.25f, -1);
        pooler.marker = marker;

        GameObject pickup = Make("Powerup", prefabs);
        PowerUp powerUp = pickup.AddComponent<PowerUp>();
        powerUp.rendi = Mesh(pickup);
        powerUp.blinker = pickup.AddComponent<Blinky>();
        powerUp.blinker.visibleMesh = powerUp.rendi;
        // The off-screen hint's Hide is given the pickup's own CurrentVisibility.
        CurrentVisibility seen = pickup.AddComponent<CurrentVisibility>();
        GameObject hint = Make("OffscreenHint", pickup.transform);
        Hide hide = hint.AddComponent<Hide>();
        hide.rend = Mesh(hint);
        hide.other = seen;
        pooler.powerup = pickup;

        // Flash effects last 1 s, Flash 0.3 s; BigFlash also shakes the camera when enabled.
        pooler.powerupPicked = Effect(prefabs, "PickedFlash", 1f);
        pooler.bigFlash = Effect(prefabs, "BigFlash", 1f);
        pooler.bigFlash.AddComponent<OnEnableShakeCamera>();
        pooler.flash = Effect(prefabs, "Flash", 0.3f);
        pooler.defaultBirthParticle = Effect(prefabs, "Birth", 1f);
        pooler.debris = debris;
        pooler.debugTrail = Effect(prefabs, "DashTrail", 0.5f);
        pooler.explosion = Effect(prefabs, "Explosion", 1.5f);
        // The explosion's own particle system is the ParticleTree parent; Sparks is a child with
        // its own system and shake.
        ParticleTree tree = pooler.explosion.AddComponent<ParticleTree>();
        tree.psParent = pooler.explosion.AddComponent<ParticleSystem>();
        GameObject sparks = Make("Sparks", pooler.explosion.transform);
        sparks.AddComponent<ParticleSystem>();
        sparks.AddComponent<SimpleShake>();

        GameObject shield = Make("Shield", prefabs);
        ShieldVisuals visuals = shield.AddComponent<ShieldVisuals>();
        visuals.rendi = Mesh(shield);
        visuals.myMesh = shield.GetComponent<MeshFilter>();
        visuals.myMaterias = new Material[3];
        visuals.shieldMeshes = new Mesh[3];
        ShieldTexture texture = shield.AddComponent<ShieldTexture>();
        texture.rendi = visuals.rendi;
        texture.myTextures = new Texture2D[3];
        // Index i holds the material, mesh and texture named i + 1, so the three lists line up by
        // level.
        for (int i = 0; i < 3; i++)
        {
            visuals.myMaterias[i] = new Material((Shader)null) { name = "shield " + (i + 1) };
            visuals.shieldMeshes[i] = Asset<Mesh>("shield mesh " + (i + 1));
            texture.myTextures[i] = Blank("shield texture " + (i + 1));
        }
        pooler.shield = shield;

        // The notifier is a UI template under the inactive prefabs root, with its text and image
        // as children.
        GameObject note = Ui("Notifier", prefabs);
        Notifier notifier = note.AddComponent<Notifier>();
        notifier.myText = Label("NotifierText", note.transform);
        notifier.myImage = Ui("NotifierImage", note.transform).AddComponent<Image>();
        pooler.notifierPrefab = note;

        PowerupPrefabs(pooler, prefabs, debris);
    }

    static AutoGun Gun(GameObject go, AutoGun.TargetingMode targeting, AutoGun.FireMode fire, float rate, int maxBullets)
    {
        // Among the guns below, each one with maxBullets -1 is on an Effect, which ObjectDestroyer
        // removes after its lifespan; each one with a count is on a plain object.
        AutoGun gun = go.AddComponent<AutoGun>();
        gun.myTargetingMode = targeting;
        gun.myFireMode = fire;
        gun.fireRate = rate;
        gun.maxBullets = maxBullets;
        return gun;
    }

    static FollowPlayer Follow(GameObject go, bool rotation)
    {
        FollowPlayer follow = go.AddComponent<FollowPlayer>();
        // followRotation decides whether the effect turns with the player or keeps its own
        // heading.
        follow.followRotation = rotation;
        return follow;
    }

    public static TriggerKiller Killer(GameObject go, Vector3 size)
    {
        // Each killer is a trigger box masked to enemies, shown by a placeholder mesh.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        TriggerKiller killer = go.AddComponent<TriggerKiller>();
        killer.mask = 1 << EnemyLayer;
        Mesh(go);
        return killer;
    }

    /// <summary>RotateMode.Fast turns the short way, so a spin is quarter turns added up by Incremental loops.</summary>
    static AnimRotator Spin(GameObject go, float quarterTurn, int loops)
    {
        AnimRotator spin = go.AddComponent<AnimRotator>();
        // Each loop adds 90° about Y, so a full turn takes four times quarterTurn; -1 loops means
        // endless in DOTween.
        spin.y = 90f;
        spin.duration = quarterTurn;
        spin.loopCount = loops;
        spin.myLoop = LoopType.Incremental;
        // stopAtGameOver is set on every spin made here.
        spin.stopAtGameOver = true;
        return spin;
    }

    static void PowerupPrefabs(ObjectPooler pooler, Transform prefabs, GameObject debris)
    {
        GameObject bomb = Effect(prefabs, "Bomb", 1f);
        Bomb blast = bomb.AddComponent<Bomb>();
        // Shifts bind tighter than |, so this is (1 << 9) | (1 << 12) = 512 + 4096 = 4608: the
        // bomb hits enemies and enemy bullets.
        blast.mask = 1 << EnemyLayer | 1 << EnemyBulletLayer;
        AddExplosionForce push = bomb.AddComponent<AddExplosionForce>();
        // The push reaches 150 units and gives enemies only an impulse of 60.
        push.radius = 150f;
        push.power = 60f;
        push.mask = 1 << EnemyLayer;
        push.forceMode = ForceMode.Impulse;

        pooler.smartBomb = Make("SmartBomb", prefabs);
        // The smart bomb prepares the shared bomb template and keeps the player in god mode for 1
        // s.
        pooler.smartBomb.AddComponent<BombPrepare>().bomb = bomb;
        pooler.smartBomb.AddComponent<GodmodeTimer>().duration = 1f;

        pooler.oneEighty = Make("OneEighty", prefabs);
        // The 180 gun fires forward 28 bullets, one every 0.25 s, and turns with the player.
        Gun(pooler.oneEighty, AutoGun.TargetingMode.forward, AutoGun.FireMode.oneEighty, 0.25f, 28);
        Follow(pooler.oneEighty, true);

        pooler.threeSixty = Make("ThreeSixty", prefabs);
        // The 360 gun fires 48 bullets every 0.3 s and does not turn with the player.
        Gun(pooler.threeSixty, AutoGun.TargetingMode.forward, AutoGun.FireMode.threeSixty, 0.3f, 48);
        Follow(pooler.threeSixty, false);

        pooler.superShot = Effect(prefabs, "SuperShot", 4f);
        // Super and Hyper Shot fire at auto-picked targets for their 4 s lifespan; Hyper fires
        // doubles every 0.05 s with homing bullets.
        Gun(pooler.superShot, AutoGun.TargetingMode.autoTarget, AutoGun.FireMode.triple, 0.1f, -1);
        Follow(pooler.superShot, true);

        pooler.hyperShot = Effect(prefabs, "HyperShot", 4f);
        Gun(pooler.hyperShot, AutoGun.TargetingMode.autoTarget, AutoGun.FireMode.doubleFire, 0.05f, -1).homingBullet = true;
        Follow(pooler.hyperShot, true);

        pooler.hyperbole = Make("Hyperbole", prefabs);
        Gun(pooler.hyperbole, AutoGun.TargetingMode.forward, AutoGun.FireMode.loop, 0.05f, 60);
        Follow(pooler.hyperbole, false);

        pooler.bigGun = Make("BigGun", prefabs);
        AutoGun big = Gun(pooler.bigGun, AutoGun.TargetingMode.forward, AutoGun.FireMode.single, 0.2f, 20);
        big.prefabOverride = true;
        big.myPrefab = pooler.strongPowerupBullet;
        Follow(pooler.bigGun, true);

        pooler.doppelganger = Effect(prefabs, "Doppelganger", 8f);
        Mesh(pooler.doppelganger);
        // The doppelganger has its own mesh and no Follow, so it stays where it is placed.
        Gun(pooler.doppelganger, AutoGun.TargetingMode.NPCAutoTarget, AutoGun.FireMode.single, 0.14f, -1);

        pooler.heavyFire = Effect(prefabs, "HeavyFire", 5f);
        Gun(pooler.heavyFire, AutoGun.TargetingMode.NPCAutoTarget, AutoGun.FireMode.triple, 0.08f, -1);
        Follow(pooler.heavyFire, false);

        pooler.multiBullet = Make("Row", prefabs);
        // Row fires 15 single shots forward, one every 0.05 s, and follows nothing.
        Gun(pooler.multiBullet, AutoGun.TargetingMode.forward, AutoGun.FireMode.single, 0.05f, 15);

        pooler.laserSword = Effect(prefabs, "LaserSword", 2.1f);
        Follow(pooler.laserSword, false);
        pooler.laserSword.AddComponent<StoppedWhenActive>();
        GameObject laser = Make("Laser", pooler.laserSword.transform);
        // A 240-long killer blade; at 0.5 s a quarter turn over 4 loops it turns once in 2 s,
        // inside the sword's 2.1 s lifespan.
        Killer(laser, new Vector3(3f, 6f, 240f));
        Spin(laser, 0.5f, 4);

        pooler.blade = Effect(prefabs, "Blade", 6f);
        Follow(pooler.blade, false);
        GameObject edge = Make("Edge", pooler.blade.transform);
        Killer(edge, new Vector3(3f, 6f, 80f));
        // The shorter edge spins endlessly, a full turn every 0.5 s, for the blade's 6 s.
        Spin(edge, 0.125f, -1);

        pooler.grid = Effect(prefabs, "Grid", 6f);
        Spin(pooler.grid, 2f, -1);
        for (int i = -1; i <= 1; i++)
        {
            // For i = -1, 0, 1 the lines sit at -60, 0 and 60, named GridX0 to GridX2 and GridZ0
            // to GridZ2: three bars along X and three along Z, all 240 long.
            Killer(Make("GridX" + (i + 1), pooler.grid.transform), new Vector3(240f, 6f, 2f)).transform.localPosition = new Vector3(0f, 0f, i * 60f);
            Killer(Make("GridZ" + (i + 1), pooler.grid.transform), new Vector3(2f, 6f, 240f)).transform.localPosition = new Vector3(i * 60f, 0f, 0f);
        }

        pooler.amok = Effect(prefabs, "Amok", 3f);
        // Amok turns on its behaviours and god mode while active, for 3 s.
        pooler.amok.AddComponent<AmokWhenActive>();
        pooler.amok.AddComponent<GodmodeWhenActive>();

        GameObject satellite = Make("Satellite", prefabs);
        SphereCollider orb = satellite.AddComponent<SphereCollider>();
        orb.isTrigger = true;
        orb.radius = 5f;
        Mesh(satellite);
        // Each satellite bites enemies through a trigger of radius 5, with 5 hitpoints of its own.
        TriggerKiller bite = satellite.AddComponent<TriggerKiller>();
        bite.mask = 1 << EnemyLayer;
        bite.useHitpoints = true;
        bite.hitpoints = 5;
        pooler.satellites = Make("Swarm", prefabs);
        Satellites swarm = pooler.satellites.AddComponent<Satellites>();
        swarm.prefab = satellite;
        swarm.follow = true;

        // The hound is on the craft bullet layer and homes on the closest enemy at 40 to 60,
        // capped at a homing speed of 5.
        pooler.wreckingBall = Make("PlasmaHound", prefabs, CraftBulletLayer);
        Rigidbody ballBody = pooler.wreckingBall.AddComponent<Rigidbody>();
        ballBody.useGravity = false;
        SphereCollider ball = pooler.wreckingBall.AddComponent<SphereCollider>();
        ball.isTrigger = true;
        ball.radius = 8f;
        Mesh(pooler.wreckingBall);
        BulletMovement hound = pooler.wreckingBall.AddComponent<BulletMovement>();
        hound.rb = ballBody;
        hound.myTransform = pooler.wreckingBall.transform;
        hound.powerupBullet = true;
        hound.homing = true;
        hound.closestEnemy = true;
        hound.maxHomingSpeed = 5f;
        hound.minSpeed = 40;
        hound.maxSpeed = 60;
        BulletDestroyScript houndLife = pooler.wreckingBall.AddComponent<BulletDestroyScript>();
        // The hound lasts 10 s and can take 20 hits through its TriggerKiller hitpoints.
        houndLife.lifespan = 10f;
        houndLife.debris = debris;
        TriggerKiller houndBite = pooler.wreckingBall.AddComponent<TriggerKiller>();
        houndBite.mask = 1 << EnemyLayer;
        houndBite.useHitpoints = true;
        houndBite.hitpoints = 20;

        pooler.nukeBomber = Effect(prefabs, "NukeBomber", 4f);
        Mesh(pooler.nukeBomber);
        Rigidbody bomberBody = pooler.nukeBomber.AddComponent<Rigidbody>();
        bomberBody.useGravity = false;
        SkycarCtrl bomber = pooler.nukeBomber.AddComponent<SkycarCtrl>();
        bomber.myTransform = pooler.nukeBomber.transform;
        bomber.rb = bomberBody;
        bomber.speed = 60f;
        // The bomber flies at 60 and drops the same bomb template as the smart bomb, after a 1.5 s
        // delay.
        BombPrepare drop = Make("Payload", pooler.nukeBomber.transform).AddComponent<BombPrepare>();
        drop.bomb = bomb;
        drop.delay = 1.5f;
    }
}
