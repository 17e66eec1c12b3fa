// The host's part: builds the game's scenes in code, as Unity's scene files would (none are
// written). Plain boxes, blank textures and clips, no art. 0 MainMenu, 1 Map1, 2 Map5 (the last
// level); one builder serves both levels.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Each builder is registered under a scene index and makes that scene's objects with Obj. Set then
/// fills in component fields by name, and those objects become the references the scripts read at
/// runtime.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer indices are looked up by name once, when the class is first used. They are combined
    /// into masks as 1 &lt;&lt; layer, for example 1 &lt;&lt; Environment.
    /// </summary>
    public static readonly int Environment = LayerMask.NameToLayer("Environment");
    public static readonly int Pickups = LayerMask.NameToLayer("Pickups");
    public static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
    public static readonly int Obstacle = LayerMask.NameToLayer("Obstacle");
    /// <summary>
    /// Unity's built-in Ignore Raycast layer is index 2. Box puts trigger colliders there unless it
    /// is given a layer.
    /// </summary>
    const int IgnoreRaycast = 2;
    /// <summary>
    /// A single mixer is shared by the main menu and the UI prefab, so a volume set in either ends
    /// up on the same object.
    /// </summary>
    static readonly AudioMixer Mixer = new AudioMixer { name = "Mixer" };

    /// <summary>
    /// Map1 and Map5 both use Level, so the two levels have the same layout and differ only in
    /// scene index and name.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene(0, "MainMenu", MainMenu);
        Engine.AddScene(1, "Map1", Level);
        Engine.AddScene(2, "Map5", Level);
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent. With a
    /// null parent they are world coordinates. Obj("Holder", platform.transform, 0, 0, 0) therefore
    /// sits at the platform's origin.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, float x, float y, float z, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] types)
    {
        // RectTransform is put first among the types, and the cast on the next line expects
        // g.transform to be that RectTransform.
        GameObject g = Obj(name, parent, x, y, 0, types.Prepend(typeof(RectTransform)).ToArray());
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        return g;
    }

    /// <summary>
    /// The layer is chosen in this order: a layer of 0 or more wins; otherwise a trigger goes to
    /// Ignore Raycast and a solid collider keeps the object's layer. Box(fire, ..., true, layer: 0)
    /// keeps layer 0 even though it is a trigger. Calling Box twice on one object adds two
    /// colliders, as the platform does. The tag is changed only when one is passed.
    /// </summary>
    public static Collider Box(GameObject g, float x, float y, float z, bool trigger = false, string tag = null, int layer = -1)
    {
        var c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        if (tag != null) g.tag = tag;
        g.layer = layer >= 0 ? layer : trigger ? IgnoreRaycast : g.layer;
        return c;
    }

    // Sets fields by name, as the scene loader does from the inspector: name, value, name, value...
    public static T Set<T>(T target, params object[] fields)
    {
        // Arguments are read as name/value pairs. An odd count makes fields[i + 1] throw
        // IndexOutOfRangeException. Set returns the target so it can wrap a GetComponent call and
        // be chained, as Slider and Turret do.
        for (int i = 0; i < fields.Length; i += 2) Engine.Set(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    /// <summary>
    /// The texture is width by 1 pixels, the sprite covers all of it, and the pivot is centred.
    /// Both objects carry the same name.
    /// </summary>
    static Sprite Blank(string name, int width = 4)
    {
        var texture = new Texture2D(width, 1) { name = name };
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Stop is called only when playing is false. Otherwise the system keeps the state AddComponent
    /// gave it.
    /// </summary>
    static ParticleSystem Particles(GameObject g, bool playing)
    {
        var p = g.AddComponent<ParticleSystem>();
        if (!playing) p.Stop();
        return p;
    }

    // A death effect (smoke or explosion): stopped, and removed 2 to 3 s after it is started.
    static ParticleSystem Effect(string name, Transform parent, float y)
    {
        GameObject g = Obj(name, parent, 0, y, 0, typeof(ParticleSystemDestroyer));
        Set(g.GetComponent<ParticleSystemDestroyer>(), "minDuration", 2f, "maxDuration", 3f);
        return Particles(g, false);
    }

    /// <summary>
    /// This registers a 1 s FadeOut clip. The Animator then sends FadeComplete to this object 1 s
    /// after SetTrigger("FadeOut"), provided the object is still active in the hierarchy.
    /// </summary>
    static Animator Fader(GameObject g)
    {
        var anim = g.AddComponent<Animator>();
        anim.AddClip("FadeOut", 1f, "FadeComplete");
        return anim;
    }

    /// <summary>
    /// The canvas sits at (960, 540), the centre of a 1920x1080 screen. The front screen, options
    /// menu and controls menu are its children.
    /// </summary>
    static void MainMenu()
    {
        GameObject menu = Obj("MainMenu", null, 0, 0, 0, typeof(MainMenuScript));
        menu.AddComponent<AudioSource>().clip = new AudioClip("Music");
        Fader(menu);
        GameObject canvas = Obj("Canvas", null, 960, 540, 0);
        GameObject front = Obj("FrontScreen", canvas.transform, 0, 0, 0);
        GameObject options = Obj("OptionsMenu", canvas.transform, 0, 0, 0);
        GameObject graphics = Obj("GraphicsDropdown", options.transform, 0, 0, 0, typeof(TMP_Dropdown));
        Obj("Label", graphics.transform, 0, 0, 0, typeof(TextMeshProUGUI));
        Slider volume = Obj("VolumeSlider", options.transform, 0, 0, 0, typeof(Slider)).GetComponent<Slider>();
        // The volume range is -80 to 0, the same as the in-level volume slider that UiPrefab
        // builds.
        Set(volume, "minValue", -80f, "maxValue", 0f);
        volume.onValueChanged.AddListener(menu.GetComponent<MainMenuScript>(), "SetVolume");
        GameObject controls = Obj("ControlsMenu", canvas.transform, 0, 0, 0);
        Obj("ControlsImage", Obj("Body", controls.transform, 0, 0, 0).transform, 0, 0, 0, typeof(Image));
        // These are switched off after their children are built, so only FrontScreen is showing
        // when the scene starts.
        options.SetActive(false);
        controls.SetActive(false);
        // The two toggles are created inside this call under OptionsMenu, so they start inactive
        // along with it.
        Set(menu.GetComponent<MainMenuScript>(), "graphics", graphics.transform, "frontScreen", front, "optionsMenu", options,
            "controlsMenu", controls, "volumeSlider", volume, "audioMixer", Mixer,
            "androidControls", Blank("AndroidControls"), "computerControls", Blank("ComputerControls"),
            "simplifiedToggle", Obj("SimplifiedToggle", options.transform, 0, 0, 0, typeof(Toggle)).GetComponent<Toggle>(),
            "thirdPersonToggle", Obj("ThirdPersonToggle", options.transform, 0, 0, 0, typeof(Toggle)).GetComponent<Toggle>());
    }

    static void Level()
    {
        // DataManager and GameManager share one object. The scene cameras and spawn points are its
        // children.
        GameObject manager = Obj("GameManager", null, 0, 0, 0, typeof(DataManager), typeof(GameManager));
        Transform cameras = Obj("SceneCameras", manager.transform, 0, 0, 0).transform;
        // With i = 0, SceneCamera0 is at (0, 10, -10) and its View is active. With i = 1,
        // SceneCamera1 is at (0, 10, 50) and its View is inactive.
        for (int i = 0; i < 2; i++)
            Obj("View", Obj("SceneCamera" + i, cameras, 0, 10, -10 + 60 * i).transform, 0, 0, 0, typeof(Camera)).SetActive(i == 0);
        Transform spawns = Obj("SpawnPoints", manager.transform, 0, 0, 0).transform;
        // Both spawn points are 4x3x4 triggers tagged SpawnPoint. Because no layer is given, they
        // land on Ignore Raycast. The second one, at z 50, also carries SPDestroyGameobjects.
        Box(Obj("SpawnPoint (1)", spawns, 0, 1.6f, 0), 4, 3, 4, true, "SpawnPoint");
        GameObject second = Obj("SpawnPoint (2)", spawns, 0, 1.6f, 50, typeof(SPDestroyGameobjects));
        Box(second, 4, 3, 4, true, "SpawnPoint");
        Set(manager.GetComponent<GameManager>(), "player", PlayerPrefab());

        // The floor is 80x1x200 centred at (0, -0.5, 50). Its top is at y 0 and it spans z -50 to
        // 150, which covers everything placed below.
        Box(Obj("Floor", null, 0, -0.5f, 50), 80, 1, 200, layer: Environment);
        Box(Obj("BackWall", null, 0, 3, -3), 80, 6, 1, layer: Environment);
        Box(Obj("Pillar", null, 25, 2, 35), 1, 4, 1, layer: Environment);
        // Tagged triggers lie along +Z from the spawn: speech at z 6, the CameraChanger named 1 at
        // z 12, and LevelComplete at z 95. Water and CubeTerminator lie off to the sides.
        Box(Obj("SpeechPoint", null, 0, 1.5f, 6, typeof(UtilityText)), 6, 3, 1, true, "SpeechPoint")
            .GetComponent<UtilityText>().utilityText = "Shoot the dummy ahead.";
        Box(Obj("1", null, 0, 1.5f, 12), 6, 3, 1, true, "CameraChanger");
        Box(Obj("LevelComplete", null, 0, 1.5f, 95), 10, 3, 1, true, "LevelComplete");
        Box(Obj("Water", null, -20, 0, 60), 20, 3, 20, true, "Water");
        Box(Obj("CubeTerminator", null, 15, 1, 40), 4, 2, 4, true, "CubeTerminator");

        // The dummy at z 20 has a solid 1x3x1 box tagged Enemy. Its empty arrays mean nothing
        // beyond the dummy itself is disabled on death.
        GameObject dummy = Obj("TargetDummy", null, 0, 1.6f, 20, typeof(AudioSource), typeof(TargetDummy));
        Box(dummy, 1, 3, 1, tag: "Enemy");
        Obj("Statue", dummy.transform, 0, 0, 0);
        Effect("Explosion", dummy.transform, 0);
        Set(dummy.GetComponent<TargetDummy>(), "maxHealth", 30f, "explosionAudio", new AudioClip("Explosion"), "disableBehavioursOnDeath", new Behaviour[0], "disableGameObjectsOnDeath", new GameObject[0]);

        // Both turrets stand at z 30. The one at x 30 has yaw -90, so its forward is -X; the one
        // at x -30 has yaw 90, so its forward is +X. Each faces the x = 0 lane.
        Enemy turret = Turret("Turret", 30, -90, typeof(EnemyShooting));
        Enemy dark = Turret("DarkTurret", -30, 90, typeof(DarkEnemyShooting));

        // The carry puzzle: a cube on a table, a moving platform, a pressure button and its door.
        Box(Obj("Table", null, 8, 0.85f, 5), 2, 1.7f, 2, layer: Environment);
        // Puzzle and Pickups sit at the origin, so the cube's world position is (8, 2.2, 5). The
        // table is centred at y 0.85 with height 1.7, so its top is at 1.7. The cube's bottom is
        // 2.2 - 0.5 = 1.7, which rests it exactly on the table.
        GameObject cube = Obj("Cube", Obj("Pickups", Obj("Puzzle", null, 0, 0, 0).transform, 0, 0, 0).transform, 8, 2.2f, 5, typeof(Rigidbody), typeof(PickupDestroyer));
        Box(cube, 1, 1, 1, layer: Pickups);
        // The platform starts on Waypoint1 at (13, 0.25, 3). Waypoint2 is 5 units further along
        // +Z. idleTime is 2.
        GameObject patrol = Obj("Patrol", null, 0, 0, 0, typeof(BasicPathfinding));
        GameObject platform = Obj("Platform", patrol.transform, 13, 0.25f, 3);
        Box(platform, 3, 0.5f, 3, layer: Environment);
        // The deck box spans local y -0.25 to 0.25. Raising the trigger's centre by 1 makes it
        // span y 0 to 2, the space above the deck. It is given Environment explicitly so it does
        // not fall back to Ignore Raycast.
        Box(platform, 3, 2, 3, true, "Platform", Environment).center = new Vector3(0, 1, 0);
        Obj("Holder", platform.transform, 0, 0, 0);
        Transform path = Obj("Path", patrol.transform, 0, 0, 0).transform;
        Obj("Waypoint1", path, 13, 0.25f, 3);
        Obj("Waypoint2", path, 13, 0.25f, 8);
        Set(patrol.GetComponent<BasicPathfinding>(), "idleTime", 2f);
        // Both buttons share one pair of materials.
        Material active = new Material("ButtonActive"), inactive = new Material("ButtonInactive");
        GameObject door = Door("Door", 8, 25);
        // Button is at z 15, between the cube's table and its door at z 25. Its 2x0.4x2 trigger
        // gets Ignore Raycast.
        GameObject button = Obj("Button", null, 8, 0.1f, 15, typeof(Animator), typeof(PickupButton));
        Box(button, 2, 0.4f, 2, true);
        Set(button.GetComponent<PickupButton>(), "pickup", cube, "door", door, "killsRequired", 1, "enemiesToDestroy", new[] { dark },
            "activeLights", new[] { Lamp("LampA", 6, 15), Lamp("LampB", 10, 15) }, "buttonActive", active, "buttonInactive", inactive,
            "openAudio", new AudioClip("DoorOpen"), "closeAudio", new AudioClip("DoorClose"));
        // KillsButton, unlike Button, is built with no Animator and no collider. It opens
        // KillsDoor, which is 10 units along +Z from it.
        Set(Obj("KillsButton", null, -8, 0.1f, 15, typeof(PickupButton)).GetComponent<PickupButton>(), "door", Door("KillsDoor", -8, 25),
            "killsOnly", true, "killsRequired", 2, "enemiesToDestroy", new Enemy[0], "activeLights", new[] { Lamp("KillsLamp", -10, 15) },
            "buttonActive", active, "buttonInactive", inactive, "openAudio", new AudioClip("DoorOpen"));
        // GateButton gets openDoor true for Gate at z 45. The second spawn point, at z 50, lists
        // the same gate in DoorsToClose and the Barrier at (3, 1, 52) to destroy.
        GameObject gate = Door("Gate", 0, 45);
        Set(Obj("GateButton", null, 3, 0.1f, 45, typeof(PickupButton)).GetComponent<PickupButton>(), "door", gate, "openDoor", true,
            "enemiesToDestroy", new Enemy[0], "activeLights", new GameObject[0], "openAudio", new AudioClip("DoorOpen"));
        Set(second.GetComponent<SPDestroyGameobjects>(), "gameObjectsToDestroy", new[] { Obj("Barrier", null, 3, 1, 52) },
            "DoorsToClose", new[] { gate }, "closeAudio", new AudioClip("DoorClose"));

        // A blast door to the player's right (+X): shot with O + PageUp, either half opens it.
        Transform blast = Obj("BlastDoor", null, 20, 2, 0, typeof(Animator)).transform;
        // The halves are 1 wide and 2 deep, offset by ±1 in z. Together they span z -2 to 2 at x
        // 20.
        Box(Obj("door_2_left", blast, 0, 0, -1), 1, 4, 2, layer: Environment);
        Box(Obj("door_2_right", blast, 0, 0, 1), 1, 4, 2, layer: Environment);
        // Table2 and Barrel copy the Table and cube numbers at x -8, so the barrel also rests on
        // its table top.
        Box(Obj("Table2", null, -8, 0.85f, 5), 2, 1.7f, 2, layer: Environment);
        Box(Obj("Barrel", null, -8, 2.2f, 5, typeof(Rigidbody), typeof(ResetOnRespawn)), 1, 1, 1, layer: Pickups);

        // The Beam child is a 1x3x6 trigger tagged Laser, centred 1.5 up. It starts inactive and
        // LaserController's timers are set on the next lines.
        GameObject laser = Obj("Laser", null, -8, 0, 40, typeof(LaserController));
        Obj("Emitter", laser.transform, 0, 0, 0);
        Box(Obj("Beam", laser.transform, 0, 1.5f, 0), 1, 3, 6, true, "Laser").gameObject.SetActive(false);
        Set(laser.GetComponent<LaserController>(), "timeUntilStart", 1f, "laserTimer", 2f, "timeBetweenLasers", 2f);

        // The waypoints are local to (-20, 0, 50), so in world terms they are at (-30, 0, 50),
        // (-10, 0, 50) and (-10, 0, 70).
        GameObject water = Obj("WaterSound", null, -20, 0, 50, typeof(WaterSound));
        Obj("Sound", water.transform, 0, 0, 0, typeof(AudioSource));
        Transform waypoints = Obj("Waypoints", water.transform, 0, 0, 0).transform;
        Obj("Point1", waypoints, -10, 0, 0);
        Obj("Point2", waypoints, 10, 0, 0);
        Obj("Point3", waypoints, 10, 0, 20);

        // layer: 0 keeps the fire's trigger off Ignore Raycast, which Box would otherwise choose
        // for a trigger.
        GameObject fire = Obj("Fire", null, -4, 1, 12, typeof(ExtinguishableFire));
        Box(fire, 1, 1, 1, true, layer: 0);
        Particles(fire, true);
        // Neither object is rotated, so the extinguisher at z 8 points along +Z at the fire 4
        // units away. Its reach is startSpeed 2 × startLifetime 3 = 6, which covers that distance.
        GameObject extinguisher = Obj("Extinguisher", null, -4, 1, 8, typeof(ParticleCollision));
        // The collision and main modules are small structs that refer back to the system. Setting
        // properties on the local copies still changes the system itself.
        var collision = Particles(extinguisher, true).collision;
        collision.enabled = true;
        collision.sendCollisionMessages = true;
        var main = extinguisher.GetComponent<ParticleSystem>().main;
        main.startSpeed = 2;
        main.startLifetime = 3;

        // Being kinematic, the bullet is not moved by gravity or forces. TargetBoard is 10 units
        // further along +Z on the Obstacle layer.
        GameObject bullet = Obj("Bullet", null, 20, 3, 60, typeof(Rigidbody), typeof(BulletController));
        bullet.transform.rotation = Quaternion.Euler(-90, 0, 0);
        bullet.GetComponent<Rigidbody>().isKinematic = true;
        Box(bullet, 0.2f, 0.2f, 0.2f);
        Box(Obj("TargetBoard", null, 20, 3, 70), 4, 4, 1, true, layer: Obstacle);
        // The decal sits at y 0.01, just above the floor top at y 0.
        Obj("Decal", null, 0, 0.01f, 3, typeof(DecalDestroyer));

        // The wheel's renderer also serves as its motionVectorRenderer, and gravity is off for its
        // Rigidbody.
        GameObject wheel = Obj("Wheel", null, -20, 1, -2, typeof(Rigidbody), typeof(MeshRenderer), typeof(ExampleWheelController));
        wheel.GetComponent<Rigidbody>().useGravity = false;
        wheel.GetComponent<MeshRenderer>().material = new Material("MotionVectors");
        Set(wheel.GetComponent<ExampleWheelController>(), "acceleration", 20f, "motionVectorRenderer", wheel.GetComponent<MeshRenderer>());
        Obj("ForcedReset", null, 0, 0, 0, typeof(GUITexture), typeof(ForcedReset));
        Obj("EventSystemChecker", null, 0, 0, 0, typeof(EventSystemChecker));
        TouchCanvas();
    }

    // A door only animates (Open): it has no collider, since no clip moves it out of the way.
    static GameObject Door(string name, float x, float z)
    {
        return Obj(name, null, x, 2, z, typeof(Animator), typeof(AudioSource));
    }

    static GameObject Lamp(string name, float x, float z)
    {
        // No material is assigned here.
        return Obj(name, null, x, 1, z, typeof(MeshRenderer));
    }

    // A turret: rotors, a fire point with its muzzle flash, RotatePipes, the view mesh and smoke.
    static Enemy Turret(string name, float x, float yaw, Type shooting)
    {
        // The shooting type is a parameter so this one builder makes both EnemyShooting and
        // DarkEnemyShooting turrets. The aim chain is XRotator, then YRotator, then Head, then
        // Firepoint 1 unit ahead.
        GameObject t = Obj(name, null, x, 1.6f, 30, typeof(AudioSource), typeof(Enemy), typeof(FieldOfView), shooting);
        t.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Box(t, 1, 2, 1, tag: "Enemy");
        t.GetComponent<AudioSource>().clip = new AudioClip("TurretShot");
        GameObject xRotator = Obj("XRotator", t.transform, 0, 0, 0);
        GameObject yRotator = Obj("YRotator", xRotator.transform, 0, 0, 0);
        GameObject gun = Obj("Head", yRotator.transform, 0, 0, 0);
        GameObject firepoint = Obj("Firepoint", gun.transform, 0, 0, 1);
        Particles(Obj("Muzzle", firepoint.transform, 0, 0, 0), false);
        Obj("RotatePipes", gun.transform, 0, 0, 0, typeof(Animator));
        Obj("ViewVisualisation", t.transform, 0, 0, 0, typeof(MeshFilter));
        Effect("Smoke", t.transform, 1);
        // The field of view is a 120° cone out to 15 units. It looks for the Player layer and is
        // blocked by Environment. The shot mask covers both of those layers.
        Set(t.GetComponent<FieldOfView>(), "viewAngle", 120f, "viewRadius", 15f, "targetMask", (LayerMask)(1 << PlayerLayer),
            "obstacleMask", (LayerMask)(1 << Environment));
        Set(t.GetComponent(shooting), "weapons", new EnemyWeapons(), "XRotator", xRotator, "YRotator", yRotator, "Firepoint", firepoint.transform,
            "mask", (LayerMask)(1 << PlayerLayer | 1 << Environment));
        // The cast to Behaviour requires the shooting type to derive from Behaviour. On death the
        // turret disables its field of view and its shooter.
        return Set(t.GetComponent<Enemy>(), "disableBehavioursOnDeath", new Behaviour[] { t.GetComponent<FieldOfView>(), (Behaviour)t.GetComponent(shooting) },
            "disableGameObjectsOnDeath", new GameObject[0]);
    }

    // The player prefab: child 0 the first-person camera (third-person camera, gun, lights and
    // pickup placeholder under it), child 1 the explosion.
    static GameObject PlayerPrefab()
    {
        GameObject p = Engine.Prefab("Player");
        p.tag = "Player";
        // The tag and layer are set before Box, and Box is also passed PlayerLayer, so the
        // collider keeps that layer.
        p.layer = PlayerLayer;
        p.AddComponent<Rigidbody>();
        Box(p, 1, 3.2f, 1, layer: PlayerLayer);
        p.AddComponent<AudioSource>();
        Player player = p.AddComponent<Player>();
        PlayerController controller = p.AddComponent<PlayerController>();
        JumpController jump = p.AddComponent<JumpController>();
        PlayerShooting shooting = p.AddComponent<PlayerShooting>();
        WeaponGraphics graphics = p.AddComponent<WeaponGraphics>();
        Psychokinesis kinesis = p.AddComponent<Psychokinesis>();
        p.AddComponent<SaveInformation>();
        p.AddComponent<SetPosition>().mat = new Material("Dissolver");
        p.AddComponent<CameraManager>();

        GameObject cam = Obj("Camera", p.transform, 0, 0.6f, 0, typeof(Camera), typeof(PostProcessingBehaviour));
        // The third-person camera sits 1 up and 4 back from the first-person one. Its Camera and
        // PostProcessingBehaviour start disabled, so the first-person view is the one in use. Its
        // collision mask covers only Environment.
        GameObject third = Obj("ThirdPersonCamera", cam.transform, 0, 1, -4, typeof(Camera), typeof(PostProcessingBehaviour), typeof(CameraCollision));
        third.GetComponent<Camera>().enabled = false;
        third.GetComponent<PostProcessingBehaviour>().enabled = false;
        third.GetComponent<CameraCollision>().mask = 1 << Environment;
        GameObject gun = Obj("Gun", cam.transform, 0.4f, -0.3f, 0.5f);
        var flashes = new ParticleSystem[4];
        // Indices 0 to 3 become TR, BR, TL and BL in the Set on graphics below.
        for (int i = 0; i < 4; i++) flashes[i] = Particles(Obj("MuzzleFlash" + i, gun.transform, 0, 0, 0.5f), false);
        GameObject lights = Obj("Lights", cam.transform, 0, 0, 0);
        for (int i = 0; i < 2; i++) Obj("Light" + i, lights.transform, 0, 0, 0, typeof(Light)).GetComponent<Light>().range = 0;
        kinesis.pickupPlaceholder = Obj("PickupPlaceholder", cam.transform, 0, 0, 3).transform;
        // Explosion is created after Camera, which keeps it as child 1. Parenting anything else to
        // p before this point would shift that index.
        Particles(Obj("Explosion", p.transform, 0, 0, 0), true).gameObject.SetActive(false);

        GameObject hitEffect = Engine.Prefab("HitEffect");
        Particles(hitEffect, true);
        Set(graphics, "muzzleFlashTR", flashes[0], "muzzleFlashBR", flashes[1], "muzzleFlashTL", flashes[2], "muzzleFlashBL", flashes[3], "hitEffectPrefab", hitEffect);
        Set(shooting, "weapons", new PlayerWeapons(), "cam", cam.GetComponent<Camera>(), "audioShoot", new AudioClip("Shot"),
            "mask", (LayerMask)(1 << 0 | 1 << Environment | 1 << Obstacle));
        Set(jump, "environmentMask", (LayerMask)(1 << Environment));
        Set(controller, "UI", UiPrefab(), "flashlightAudio", new AudioClip("Click"), "lastLvlDissolver", new Material("LastLevelDissolver"));
        // On death the player's movement, jumping, shooting and psychokinesis are disabled, along
        // with the gun object.
        Set(player, "explosionAudio", new AudioClip("Explosion"),
            "disableBehavioursOnDeath", new Behaviour[] { controller, jump, shooting, kinesis }, "disableGameObjectsOnDeath", new[] { gun });
        return p;
    }

    // The HUD and pause menu prefab, named UI as PlayerController looks it up.
    static GameObject UiPrefab()
    {
        GameObject ui = Engine.Prefab("UI");
        // The position is the centre of a 1920x1080 screen, the same as the menu canvas and
        // TouchCanvas.
        ui.transform.localPosition = new Vector3(960, 540, 0);
        PlayerUI playerUI = ui.AddComponent<PlayerUI>();
        Fader(ui);
        Transform t = ui.transform;
        GameObject pause = Obj("PauseMenu", t, 0, 0, 0), settings = Obj("SettingsMenu", t, 0, 0, 0), controls = Obj("ControlsMenu", t, 0, 0, 0);
        var crosshair = new GameObject[4];
        // The offsets are read by index: i = 0 gives (-20, 0), i = 1 gives (20, 0), i = 2 gives
        // (0, 20) and i = 3 gives (0, -20), which places the four crosshair pieces around the
        // centre.
        for (int i = 0; i < 4; i++) crosshair[i] = Ui("Crosshair" + i, t, new[] { -20, 20, 0, 0 }[i], new[] { 0, 0, 20, -20 }[i], 10, 10);
        var markers = new GameObject[4];
        for (int i = 0; i < 4; i++) markers[i] = Ui("HitMarker" + i, t, 0, 0, 10, 10, typeof(Image));
        GameObject zoomed = Ui("CrosshairZoomed", t, 0, 0, 10, 10);
        Ui("SensText", zoomed.transform, 0, 0, 10, 10, typeof(TextMeshProUGUI));
        // The sliders run from -80 to 0 starting at 0 (volume), 1 to 70 starting at 60 (look) and
        // 10 to 30 starting at 30 (zoom). hitTargetColor has alpha 0.
        Set(playerUI, "fuelFill", Ui("FuelFill", t, 0, 0, 10, 10).GetComponent<RectTransform>(),
            "healthFill", Ui("HealthFill", t, 0, 0, 10, 10).GetComponent<RectTransform>(),
            "heatFill", Ui("HeatFill", t, 0, 0, 10, 10).GetComponent<RectTransform>(),
            "UIText", Ui("UIText", t, 0, 0, 10, 10, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>(),
            "volumeSlider", Slider(playerUI, "SetVolume", "VolumeSlider", settings, -80, 0, 0),
            "lookSensitivitySlider", Slider(playerUI, "SetLookSensitivity", "LookSlider", settings, 1, 70, 60),
            "zoomSensitivitySlider", Slider(playerUI, "SetZoomSensitivity", "ZoomSlider", settings, 10, 30, 30), "pauseMenu", pause, "settingsMenu", settings,
            "controlsMenu", controls, "androidUI", Obj("AndroidUI", t, 0, 0, 0), "crosshair", crosshair, "hitTarget", markers,
            "crosshairZoomed", zoomed, "hitTargetColor", new Color(1, 0, 0, 0), "audioMixer", Mixer);
        // Deactivation comes after Set, so PlayerUI already holds references to these objects.
        // AndroidUI was created inline, so it is reached through transform.Find.
        foreach (GameObject g in new[] { pause, settings, controls, zoomed, playerUI.transform.Find("AndroidUI").gameObject }) g.SetActive(false);
        return ui;
    }

    // A slider wired, as the UI prefab wires it, to the PlayerUI method that takes it.
    static Slider Slider(PlayerUI target, string method, string name, GameObject parent, float min, float max, float value)
    {
        // The range is set before the value. The listener is added after the value, so the
        // starting value is not passed to the PlayerUI method.
        Slider slider = Set(Obj(name, parent.transform, 0, 0, 0, typeof(Slider)).GetComponent<Slider>(), "minValue", min, "maxValue", max);
        slider.value = value;
        slider.onValueChanged.AddListener(target, method, slider);
        return slider;
    }

    // Touch controls on an overlay canvas: positions are screen pixels.
    static void TouchCanvas()
    {
        // Children are placed relative to the canvas centre at (960, 540). FixedJoystick at (-760,
        // -340) lands at (200, 200) and spans 100 to 300 on both axes. TouchField at (0, 260)
        // lands at (960, 800) and spans x 560 to 1360 and y 650 to 950.
        Transform canvas = Ui("TouchCanvas", null, 960, 540, 1920, 1080).transform;
        GameObject fixedStick = Ui("FixedJoystick", canvas, -760, -340, 200, 200, typeof(CanvasGroup), typeof(FixedJoystick));
        Stick(fixedStick);
        GameObject floating = Ui("FloatingJoystick", canvas, 560, -240, 600, 400, typeof(Image), typeof(CanvasGroup), typeof(FloatingJoystick));
        Stick(floating);
        Ui("TouchField", canvas, 0, 260, 800, 300, typeof(Image), typeof(FixedTouchField));
        var texture = new Texture2D(4, 1) { name = "HalfClear" };
        // Pixels 0 and 1 get alpha 0 and pixels 2 and 3 get alpha 1, so the MaskedButton sprite is
        // clear on its left half and opaque on its right.
        for (int x = 0; x < 4; x++) texture.SetPixel(x, 0, new Color(1, 1, 1, x < 2 ? 0 : 1));
        GameObject masked = Ui("MaskedButton", canvas, 0, -240, 200, 200, typeof(Image), typeof(AlphaButtonClickMask), typeof(FixedTouchField));
        masked.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, 4, 1), new Vector2(0.5f, 0.5f));
        masked.GetComponent<Image>().sprite.name = texture.name;
        // The drone reads the fixed joystick. The floating joystick is not wired to it.
        Set(Obj("Drone", null, 30, 1, -10, typeof(PlayerExample)).GetComponent<PlayerExample>(), "moveSpeed", 2f, "joystick", fixedStick.GetComponent<Joystick>());
    }

    static void Stick(GameObject stick)
    {
        // The background is 200x200, which fills the fixed stick but is smaller than the floating
        // stick's 600x400 area. The 80x80 handle starts at the background's centre.
        GameObject background = Ui("Background", stick.transform, 0, 0, 200, 200, typeof(Image));
        GameObject handle = Ui("Handle", background.transform, 0, 0, 80, 80, typeof(Image));
        Set(stick.GetComponent<Joystick>(), "background", background.GetComponent<RectTransform>(), "handle", handle.GetComponent<RectTransform>());
    }
}
