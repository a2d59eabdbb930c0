/*
 * Sets up the project's layers and collision rules, then builds each scene in code from empty
 * objects, colliders and components, using Make, Solid, AddButton, Add and Set. The static
 * constructor registers the build methods in order, so scene 0 is the main menu, 1 the game and 2
 * the prototype. Private and enum fields are filled by reflection through Set, so each field name
 * must match the target's own field exactly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HUD;
using Player;
using Radio;
using ScriptableObjects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The project's settings and its three scenes, built in code as their scene files would set them up.
/// The player starts at the origin facing +z (yaw 0).
/// </summary>
public static class Scenes
{
    private const int Item = 6, Player = 7, IgnoreAll = 8, RadioLayer = 9;

    static Scenes()
    {
        // Writes the four names into slots 6 to 9, so their order must follow the constants above.
        new[] { "Item", "Player", "IgnoreAll", "Radio" }.CopyTo(Engine.Layers, Item);
        // The loop includes layer 8 itself, so IgnoreAll objects collide with nothing.
        for (var layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(IgnoreAll, layer);
        Engine.Scenes = new Action[] { BuildMainMenu, BuildGame, BuildPrototype };
    }

    /// <summary>
    /// Loads scene index as the player starts it, and returns what the screen shows.
    /// </summary>
    public static string Load(int index)
    {
        SceneManager.LoadScene(index);
        // Engine.Frame ends by loading any pending scene and waking and starting its scripts, so
        // the snapshot shows the new scene.
        Engine.Frame();
        return Program.Screen();
    }

    private static void BuildMainMenu()
    {
        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        AddButton("Start", menu.gameObject, menu.LoadNextLevel);
        AddButton("Exit", menu.gameObject, menu.ExitGame);
    }

    /// <summary>
    /// Spawner 4 m ahead; red zone 5 m left and blue zone 5 m right; radio at yaw 135 (volume knob at eye
    /// height, frequency knob 8 degrees below); teleporter pad behind (z -3.2 to -5.2), exit at (-3, 1, -8).
    /// </summary>
    private static void BuildGame()
    {
        // The floor's top lies at y 0: its centre is at -0.5 and its height is 1.
        Solid("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));

        var player = Make("Player", new Vector3(0, 1, 0), null, Player);
        player.AddComponent<CharacterController>();
        Solid("Reach", Vector3.zero, new Vector3(1.2f, 2, 1.2f), player, Player).GetComponent<BoxCollider>().isTrigger = true;
        // The eye sits 1 + 0.6 = 1.6 above the floor.
        var eye = Make("Main Camera", new Vector3(0, 0.6f, 0), player, Player);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        // As a child of the camera, the hand point follows pitch as well as yaw, 1 m ahead of the
        // eye and 0.3 below it.
        var hand = Make("Hand", new Vector3(0, -0.3f, 1), eye, Player);
        player.AddComponent<InputManager>();
        player.AddComponent<PlayerController>();
        var look = Add<CameraFreeLookController>(player, ("cameraTransform", eye.transform));
        // Masks are bit sets indexed by layer number: 1 << 6 = 64 selects only Item, and 1 << 9 =
        // 512 below selects only Radio.
        Add<HandController>(player, ("handPosition", hand.transform), ("layerMask", (LayerMask) (1 << Item)),
            ("maxThrowingPower", 1000f), ("chargingSpeed", 500f));
        Add<RadioStuff>(player, ("radioMask", (LayerMask) (1 << RadioLayer)));

        var red = new Material { name = "red", color = Color.red };
        var blue = new Material { name = "blue", color = Color.blue };
        var spawner = Make("PackageSpawner", new Vector3(0, 0.6f, 4)).AddComponent<PackageSpawner>();
        spawner.minSpawnTime = 5;
        spawner.maxSpawnTime = 10;
        // There are two kinds, one larger and heavier and one smaller and lighter; both list the
        // red and blue materials, and each gets its own prefab.
        spawner.normalPackages = new List<PackageSO>
        {
            Kind(0.3f, 0.45f, 1, 2, ParcelPrefab(), red, blue), Kind(0.15f, 0.25f, 0.5f, 1, ParcelPrefab(), red, blue)
        };
        // Each zone is a 3 by 2 by 3 trigger standing on the floor from y 0 to 2, tagged for
        // scoring and coloured by its material.
        foreach (var (material, x) in new[] { (red, -5f), (blue, 5f) })
        {
            var zone = Solid(material.name + "Zone", new Vector3(x, 1, 0), new Vector3(3, 2, 3));
            zone.GetComponent<BoxCollider>().isTrigger = true;
            zone.tag = "ScoreTrigger";
            zone.AddComponent<Renderer>().material = material;
        }

        // From the eye at (0, 1.6, 0), the radio lies at yaw atan2(3, -3) = 135 degrees. The
        // volume knob at y 1.6 is level with the eye. The frequency knob at y 1.0 is atan(0.6 /
        // 4.24) ≈ 8 degrees below it, where 4.24 = √18 is the horizontal distance.
        var radio = Make("Radio", new Vector3(3, 1.3f, -3)).AddComponent<RadioScript>();
        var frequency = Make("Frequency", new Vector3(0, 0.5f, 0), radio.gameObject).AddComponent<Slider>();
        Add<VolumeKnob>(Solid("VolumeKnob", new Vector3(0, 0.3f, 0), Vector3.one * 0.3f, radio.gameObject, RadioLayer),
            ("radioScript", radio));
        Add<FrequencyKnob>(Solid("FrequencyKnob", new Vector3(0, -0.3f, 0), Vector3.one * 0.3f, radio.gameObject, RadioLayer),
            ("radioScript", radio), ("slider", frequency));

        var pad = Solid("Teleporter", new Vector3(0, 0.25f, -4.2f), new Vector3(2, 0.5f, 2));
        pad.GetComponent<BoxCollider>().isTrigger = true;
        Add<Teleporter>(pad, ("exit", Make("TeleporterExit", new Vector3(-3, 1, -8)).transform));

        BuildHud(look);
    }

    private static void BuildHud(CameraFreeLookController look)
    {
        var hud = Make("HUD", Vector3.zero);
        var quit = hud.AddComponent<QuitApplication>();
        var scoreAndTimer = Make("ScoreAndTimer", Vector3.zero, hud);
        var score = Make("Score", Vector3.zero, scoreAndTimer);
        score.AddComponent<ScoreView>().scoreText = score.AddComponent<Text>();
        Make("Timer", Vector3.zero, scoreAndTimer).AddComponent<Text>().gameObject.AddComponent<Timer>();
        var crossHair = Make("CrossHair", Vector3.zero, hud);
        crossHair.AddComponent<Text>().text = "+";
        crossHair.AddComponent<CrossHair>();
        var power = Make("Power", Vector3.zero, hud);
        // This range matches the hand's maxThrowingPower of 1000.
        power.AddComponent<Slider>().maxValue = 1000;
        power.AddComponent<PowerIndicator>();

        var pauseMenu = Make("PauseMenu", Vector3.zero, hud);
        var pause = hud.AddComponent<PauseMenu>();
        pause.pauseMenu = pauseMenu;
        // Each sensitivity slider calls its look handler when its value changes.
        // ChangeSliderValueOnStart gets 0 for SX and 1 for SY, which Set converts when that field
        // is an enum.
        foreach (var (name, change) in new (string, Action<float>)[] { ("SX", look.OnChangeXSensitivity), ("SY", look.OnChangeYSensitivity) })
        {
            var slider = Make(name, Vector3.zero, pauseMenu).AddComponent<Slider>();
            slider.onValueChanged.AddListener(change);
            Add<ChangeSliderValueOnStart>(slider.gameObject, ("sensitivitySlider", name == "SX" ? 0 : 1));
        }
        AddButton("Resume", pauseMenu, pause.ResumeGame);
        AddButton("MainMenu", pauseMenu, pause.LoadMainMenu);
        AddButton("Quit", pauseMenu, quit.QuitGame);

        var restart = hud.AddComponent<RestartMenu>();
        restart.restartMenu = Make("RestartMenu", Vector3.zero, hud);
        restart.finalScore = Make("FinalScore", Vector3.zero, hud);
        restart.finalScoreText = restart.finalScore.AddComponent<Text>();
        restart.scoreAndTimer = scoreAndTimer;
        AddButton("Restart", restart.restartMenu, restart.RestartGame);
        AddButton("Quit", restart.restartMenu, quit.QuitGame);
    }

    /// <summary>
    /// A parcel: a solid box, a slightly larger trigger box, and child 0 that takes the colour.
    /// </summary>
    private static GameObject ParcelPrefab()
    {
        // This tree is its own root and is made a prefab separately, because Engine.Prefab only
        // takes the tree it is given.
        var broken = Make("BrokenParcel", Vector3.zero);
        for (var i = 0; i < 4; i++)
        {
            // i % 2 and integer i / 2 are each 0 or 1, so the pieces sit at (±0.25, 0, ±0.25); i =
            // 3 gives (1 - 0.5, 0, 1 - 0.5) × 0.5 = (0.25, 0, 0.25).
            var fragment = Make("Fragment", new Vector3(i % 2 - 0.5f, 0, i / 2 - 0.5f) * 0.5f, broken);
            fragment.transform.localScale = Vector3.one * 0.5f;
            fragment.AddComponent<Fragmentdespawning>();
        }
        var parcel = Solid("Parcel", Vector3.zero, Vector3.one, null, Item);
        parcel.tag = "Package";
        parcel.AddComponent<Rigidbody>();
        // A second collider is a trigger 1.1 wide, reaching 0.05 beyond each face of the solid
        // box.
        var reach = parcel.AddComponent<BoxCollider>();
        reach.isTrigger = true;
        reach.size = Vector3.one * 1.1f;
        parcel.AddComponent<RemovePackageFromHand>();
        var package = parcel.AddComponent<Package>();
        package.child = Make("Body", Vector3.zero, parcel, Item);
        package.child.AddComponent<Renderer>();
        package.score = 10;
        package.maxImpulseForce = 15;
        package.lifeTimeAfterScored = 3;
        package.brokenPrefab = Engine.Prefab(broken);
        // Engine.Prefab takes the parcel and its Body child out of the scene's objects, so the
        // template gets no frames of its own.
        return Engine.Prefab(parcel);
    }

    private static PackageSO Kind(float minSize, float maxSize, float minWeight, float maxWeight, GameObject prefab, params Material[] colours)
    {
        // Set also works on this asset object, so names such as minWidth and maxHeight must exist
        // on PackageSO.
        var kind = new PackageSO { color = colours };
        foreach (var size in new[] { "Width", "Length", "Height" })
        {
            Set(kind, "min" + size, minSize);
            Set(kind, "max" + size, maxSize);
        }
        Set(kind, "minWeight", minWeight);
        Set(kind, "maxWeight", maxWeight);
        Set(kind, "prefab", prefab);
        return kind;
    }

    /// <summary>
    /// A body with the basic mover and its camera, facing a spinning cube 3 m ahead.
    /// </summary>
    private static void BuildPrototype()
    {
        Solid("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
        var body = Make("Body", new Vector3(0, 1, 0));
        var eye = Make("Main Camera", new Vector3(0, 0.6f, 0), body);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        body.AddComponent<MostBasicMovementAndCameraController>().camera = eye.transform;
        var cube = Solid("Cube", new Vector3(0, 1.6f, 3), Vector3.one);
        cube.AddComponent<TempPickUpIndicator>();
        cube.AddComponent<RotateOverTime>().speed = new Vector3(0, 45, 0);
    }

    private static GameObject Make(string name, Vector3 localPosition, GameObject parent = null, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        gameObject.transform.parent = parent?.transform;
        // The position is set after parenting, so it is relative to the parent; with a null parent
        // the object is a root.
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    private static GameObject Solid(string name, Vector3 localPosition, Vector3 size, GameObject parent = null, int layer = 0)
    {
        var gameObject = Make(name, localPosition, parent, layer);
        gameObject.AddComponent<BoxCollider>().size = size;
        return gameObject;
    }

    private static void AddButton(string name, GameObject parent, Action onClick)
    {
        // A click command finds the button by this name.
        Make(name, Vector3.zero, parent).AddComponent<Button>().onClick.AddListener(onClick);
    }

    /// <summary>
    /// Adds a component with its serialized fields, private ones too.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields) Set(component, field, value);
        return component;
    }

    private static void Set(object target, string name, object value)
    {
        // A missing field gives null here and the next line throws a NullReferenceException. A
        // value that is not for an enum must already have the field's type, or SetValue rejects
        // it.
        var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Enum.ToObject turns an int such as 0 or 1 into the field's enum type.
        field.SetValue(target, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
    }
}
