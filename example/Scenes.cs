// The build's two scenes, built in code as Unity keeps them in its scene files: 0 the main menu, 1 the game.
// Objects carry the names, tags, children and inspector values that the scripts look up.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

/// <summary>
/// Each scene index is bound to a builder lambda, so every load builds fresh objects from the same
/// Prefabs instance and the same Mixer.
/// </summary>
public static class Scenes
{
    public static void Register(Prefabs p)
    {
        Host.RegisterScene(0, "MainMenu", () => Menu(p));
        Host.RegisterScene(1, "Game", () => Game(p));
    }

    static void Menu(Prefabs p)
    {
        var music = Go("MusicManager");
        // All three AudioSources sit on one object, because Session.Status reads every AudioSource
        // on MusicManager for the clips that are playing and for the one-shots.
        music.Add<MusicManager>("introSource", music.Add<AudioSource>(), "loopSource", music.Add<AudioSource>(), "SFXSource", music.Add<AudioSource>(),
            "intro", p.Intro, "lobby", p.Lobby, "game", p.GameMusic);
        var start = Go("StartScreen");
        // Status lists an Image panel only when it is enabled with alpha above 0, so this
        // disabled, clear loading screen stays unlisted until a script shows it.
        var loading = Go("LoadingScreen", start).Add<Image>("enabled", false, "color", new Color(0, 0, 0, 0));
        var play = Go("PlayButton", start);
        Go("OptionsButton", start);
        Go("QuitButton", start);
        var (options, back) = OptionsMenu(start, p);
        start.Add<StartScreen>("loadingScreen", loading, "backButton", back, "playButton", play, "optionsMenu", options);
        Go("EventSystem").Add<EventSystem>();
    }

    static (GameObject menu, GameObject back) OptionsMenu(GameObject parent, Prefabs p)
    {
        // The menu starts inactive, so GameObject.Find, and with it the slider and toggle
        // commands, cannot reach it until it is shown.
        var menu = Go("OptionsMenu", parent, active: false);
        var back = Go("BackButton", menu);
        // Both volume sliders run from -80 to 0 and start at 0.
        menu.Add<SettingSaver>("audioMixer", p.Mixer,
            "musicSlider", Go("MusicSlider", menu).Add<Slider>("minValue", -80, "maxValue", 0, "value", 0),
            "SFXSlider", Go("SFXSlider", menu).Add<Slider>("minValue", -80, "maxValue", 0, "value", 0),
            "turningToggle", Go("PreciseTurningToggle", menu).Add<Toggle>(), "mouseToggle", Go("MouseToggle", menu).Add<Toggle>());
        return (menu, back);
    }

    /// <summary>
    /// Adds the TextMeshProUGUI first, then the script with that text set into the named field;
    /// EnemiesKilled and TimePlayed pass "text" instead.
    /// </summary>
    static T Text<T>(GameObject go, string field = "textComponent") where T : MonoBehaviour => go.Add<T>(field, go.Add<TextMeshProUGUI>());

    static void Game(Prefabs p)
    {
        var manager = Go("RoomManager");
        var culling = manager.Add<DynamicCulling>("cullingDistance", 30);
        var holder = manager.Add<MaterialHolder>("positiveMaterials", p.MaterialList(true), "negativeMaterials", p.MaterialList(false),
            "handleObjects", p.Handles, "lHiltObjects", p.LongHilts, "sHiltObjects", p.ShortHilts, "lShaftObjects", p.LongShafts, "sShaftObjects", p.ShortShafts);
        var rooms = manager.Add<RoomManager>("enemyRoomPrefabs", new[] { p.Floor }, "enemies", new[] { p.Sludge, p.Vampire }, "enemySpawnPoints", p.Spawners,
            "dynamicCulling", culling, "dungeonComplexity", 6, "staircase", p.Staircase, "pedestal", p.Pedestal, "healthPedestal", p.HealthPedestal);
        manager.Add<SingletonManager>("roomManager", rooms, "materialHolder", holder, "dynamicCulling", culling);

        var cameraObject = Go("GameCamera", tag: "MainCamera");
        // Set here because the camera object is made after the manager's DynamicCulling.
        Set(culling, "cameraObject", cameraObject.transform);
        var camera = cameraObject.Add<Camera>("orthographicSize", 6.5f);
        cameraObject.Add<CameraSingletonManager>();
        cameraObject.Add<CameraShake>("playerDamage", p.Hurt);
        cameraObject.Add<CameraAspectRatioFix>();
        var canvas = Go("Canvas", cameraObject);
        // Unlike the menu's loading screen, this one is enabled and opaque black, so Status lists
        // it from the first frame.
        Go("LoadingScreen", canvas).Add<Image>("color", new Color(0, 0, 0, 1));
        Text<CompilingLevelText>(Go("Compiling", canvas)).phaseInterval = 0.4f;
        var health = Go("HealthBar", canvas);
        health.Add<HealthBar>("slider", health.Add<Slider>("maxValue", 100, "value", 100));
        Text<DepthText>(Go("DepthText", canvas));
        var pause = Go("PauseMenu", canvas, active: false);
        var resume = Go("ResumeButton", pause);
        Go("OptionsButton", pause);
        // Returns the back button for PlayerMenuManager's defaultButtonOptions field.
        var (options, back) = OptionsMenu(canvas, p);
        var death = Go("DeathScreen", canvas, active: false);
        Text<EnemiesKilled>(Go("EnemiesKilled", death), "text");
        Text<TimePlayed>(Go("TimePlayed", death), "text");
        var mainMenu = Go("MainMenuButton", death);
        cameraObject.Add<PlayerMenuManager>("pauseMenu", pause, "optionsMenu", options, "mapMenu", Go("MapMenu", canvas, active: false),
            "cyrusIcon", Go("CyrusIcon", canvas, active: false), "defaultButton", resume, "defaultButtonOptions", back);

        var cyrus = Go("Cyrus", x: -3, tag: "Player");
        cyrus.Add<Rigidbody2D>("linearDamping", 5);
        cyrus.Box(0.8f, 1.2f);
        var animator = cyrus.Add<Animator>("clips", new[] { Prefabs.Anim("CyrusIdleV2", 1), Prefabs.Anim("CyrusWalkingV2", 0.8f), Prefabs.Anim("CyrusDodge", 0.3f) });
        // The stamina bar is a child one unit above Cyrus, and its transform also goes to
        // PlayerRotate.
        var bar = Go("StaminaBar", cyrus, 0, 1);
        var movement = cyrus.Add<PlayerMovement>("moveSpeed", 5, "animator", animator, "weaponHolder", Go("WeaponHolder", cyrus, 0.4f, -0.2f),
            "dashSlider", Go("DashSlider", bar).Add<Slider>("value", 1), "fillColor", Go("Fill", bar).Add<Image>("color", new Color(1, 0, 0.05f)));
        cyrus.Add<PlayerHealth>("health", 100, "zoomAmount", 3, "zoomSpeed", 4, "DeathScreen", death, "mainMenuButton", mainMenu);
        var rotate = cyrus.Add<PlayerRotate>("playerMovement", movement, "dynamicCulling", culling, "roomManager", rooms, "mainCamera", camera, "staminaBar", bar.transform);
        cyrus.Add<PlayerAttack>("swing", p.Swing, "playerMovement", movement, "playerRotate", rotate, "attackDegrees", 90);

        Go("EventSystem").Add<EventSystem>();
        // A spawn point at the origin, pointing at the ghost room as the cells' own spawn points
        // do.
        Go("SpawnPoint").Add<SpawnPoint>("ghostRoom", p.Ghost).gameObject.Box(0.5f, 0.5f);
    }
}
