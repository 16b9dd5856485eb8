/*
 * Register maps each scene name to its builder in SceneManager.builders. Both builders create
 * objects through Make, which sets world position, parent and active flag, and attach scripts
 * through Add, which fills serialized fields by reflection. Objects enter Engine.objects in the
 * order they are made, and that order decides what first-match lookups by name or tag find.
 * Settings builds the volume panel both scenes share.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The two scenes, built as the engine's scene files would: only what the scripts look up or need to run.
// Sprites are blank placeholders and sources have no clips.

public static class Scenes
{
    // One mixer asset serves both scenes.
    public static readonly AudioMixer mixer = new("masterVol", "musicVol", "fxVol");
    /// <summary>
    /// The ground's layer; PlayerController's groundLayer mask is 1 &lt;&lt; 6 = 64, the bit
    /// OverlapCircle tests.
    /// </summary>
    private const int GroundLayer = 6;

    public static void Register()
    {
        // The keys must match the names passed to LoadScene, including the completion panel's
        // _nextLevelName.
        SceneManager.builders["Start Menu"] = StartMenu;
        SceneManager.builders["Level 1"] = Level1;
    }

    public static void StartMenu()
    {
        Add<EventSystem>(Make("EventSystem", 0, 0));
        var panel = Make("Start Panel", 0, 0);
        var newGame = Button(panel, "New Game", 0);
        Button(panel, "Load Save", 1);
        var settingsButton = Button(panel, "Settings", 2);
        // Arguments run before the call, so the AudioSource is added to the panel ahead of
        // StartPanel.
        Add<StartPanel>(panel, "_startMenuFirst", newGame, "startMusic", Add<AudioSource>(panel));
        Add<StandardMenuPanel>(panel);
        var parent = Make("Start Parent", 0, 0);
        // Built at the root, it receives the start panel and the Settings button as _previousPanel
        // and _previousMenuFirst.
        var (settings, settingsFirst) = Settings(null, panel, settingsButton);
        Add<StartParent>(parent, "settingsPanel", settings, "_mixer", mixer, "_settingsFirst", settingsFirst);
    }

    public static void Level1()
    {
        Add<EventSystem>(Make("EventSystem", 0, 0));
        // Centred at (30, -0.5) and 80 wide, so it covers x from -10 to 70 with its top at y = 0.
        var ground = Make("Ground", 30, -0.5f);
        ground.layer = GroundLayer;
        Add<BoxCollider2D>(ground, "size", new Vector2(80, 1));

        var hud = Make("HUD", 0, 0, tag: "HUD");
        var hearts = Enumerable.Range(1, 4).Select(i => Add<Image>(Make("Heart " + i, 0, 0, hud))).ToArray();
        var charge = Add<Slider>(Make("Charge", 0, 0, hud));

        var gameOver = Make("Game Over Panel", 0, 0, active: false, tag: "GameOver");
        var restart = Button(gameOver, "Restart", 0);
        Button(gameOver, "Quit", 1);
        Add<GameOverPanel>(gameOver, "GameOverMusic", Add<AudioSource>(gameOver), "_gameOverFirst", restart);
        Add<StandardMenuParent>(gameOver);
        Add<StandardMenuPanel>(gameOver);

        // A centre at y 1 with a 2-high box puts the feet exactly on the ground's top at y = 0, so
        // the first physics step rests the player there.
        var player = Make("Player", 0, 1, tag: "Player");
        // Parts take world coordinates: with the player at (0, 1), Lightning at (1.5, 1) sits 1.5
        // to its right.
        GameObject Part(string name, float x, float y, bool active = true) => Make(name, x, y, player, active);
        AudioSource Sound(string name) => Add<AudioSource>(Part(name, 0, 1));
        Add<Rigidbody2D>(player);
        Add<BoxCollider2D>(player, "size", new Vector2(1, 2));
        var sprite = Add<SpriteRenderer>(player);
        // Ground Check at (0, 0) is the bottom of the player's box, so a 0.2 circle there reaches
        // the ground.
        Add<PlayerController>(player, "moveSpeed", 5f, "jumpHeight", 600f, "doubleJumpHeight", 400f,
            "groundCheck", Part("Ground Check", 0, 0).transform, "checkRadius", 0.2f, "groundLayer", (LayerMask)(1 << GroundLayer),
            "animator", Add<Animator>(player), "spriteRenderer", sprite, "chargeSlider", charge,
            "lightning", Part("Lightning", 1.5f, 1, false), "lightningLeft", Part("Lightning Left", -1.5f, 1, false), "dust", Part("Dust", 0, 0, false),
            "jump1Sound", Sound("Jump 1 Sound"), "jump2Sound", Sound("Jump 2 Sound"), "laserSound", Sound("Laser Sound"), "walkSound", Sound("Walk Sound"));
        Add<PlayerHealth>(player, "heartImageArray", hearts, "heartSprite", new Sprite { name = "heart" }, "gameOverMenu", gameOver);
        Add<PlayerKeys>(player);

        // A 0.5 trigger: the 1-wide player box overlaps it once the player's centre passes x =
        // 3.25 (4 - 0.25 - 0.5).
        var key = Make("Key", 4, 0.5f, tag: "Key");
        Add<BoxCollider2D>(key, "size", new Vector2(0.5f, 0.5f), "isTrigger", true);
        Add<SpriteRenderer>(key);
        Add<AudioSource>(key);
        Add<Key>(key);
        // Neither a trigger nor a body, so touching it gives OnCollisionEnter2D; the small heart
        // below is built the same way.
        var cage = Make("Cage", 8, 1);
        Add<BoxCollider2D>(cage, "size", new Vector2(1, 2));
        Add<Cage>(cage);
        var heart = Make("Small Heart", 12, 0.25f);
        Add<BoxCollider2D>(heart, "size", new Vector2(0.5f, 0.5f));
        Add<SpriteRenderer>(heart);
        Add<AudioSource>(heart);
        Add<SmallHeart>(heart);
        Make("Enemy A", 20, 1, tag: "Enemy");
        Make("Enemy B", 24, 1, tag: "Enemy");

        var cam = Make("Main Camera", 0, 1);
        cam.transform.position = new Vector3(0, 1, -10);
        Add<Camera>(cam);
        Add<MoveCamera>(cam, "target", player, "_bossCamera", new Vector3(30, 4, -10), "_bossCameraDistance", 9f);
        var layer = Make("Background", 0, 3);
        Add<SpriteRenderer>(layer, "size", new Vector2(20, 10));
        Add<Parallax>(layer, "cam", cam, "parallaxEffect", 0.5f);

        var pause = Make("Pause", 0, 0);
        // A fresh PlayerControls asset, whose four actions PlayerInput enables when the Pause
        // object wakes.
        Add<PlayerInput>(pause, "actions", new PlayerControls().asset);
        // A hidden child of Pause, so it is active in the hierarchy only while Pause is.
        var pausePanel = Make("Pause Panel", 0, 0, pause, false);
        GameObject resume = Button(pausePanel, "Resume", 0), pauseSettings = Button(pausePanel, "Settings", 1);
        Button(pausePanel, "Quit", 2);
        Add<PausePanel>(pausePanel, "pauseMusic", Add<AudioSource>(pausePanel));
        Add<StandardMenuPanel>(pausePanel);
        // The same settings build, here under Pause and given the pause panel and its Settings
        // button as the previous ones.
        var (settings, settingsFirst) = Settings(pause, pausePanel, pauseSettings);
        Add<PauseParent>(pause, "settingsPanel", settings, "pausePanel", pausePanel, "_pauseFirst", resume, "_settingsFirst", settingsFirst);

        var completed = Make("Completion Panel", 0, 0, active: false, tag: "Completed");
        var next = Button(completed, "Next Level", 0);
        Add<CompletionPanel>(completed, "CompletionMusic", Add<AudioSource>(completed), "_completeMenuFirst", next);
        // The only other scene there is.
        Add<CompletionParent>(completed, "_nextLevelName", "Start Menu");
        Add<StandardMenuPanel>(completed);
    }

    private static (GameObject panel, GameObject first) Settings(GameObject parent, GameObject previousPanel, GameObject previousFirst)
    {
        var panel = Make("Settings Panel", 0, 0, parent, false);
        Slider Row(string name, int row) => Add<Slider>(Make(name, 0, 0, panel), "screenRect", ButtonRect(row));
        var master = Row("Master", 0);
        Add<SettingsParent>(panel, "_settingsPanel", panel, "_previousPanel", previousPanel, "_previousMenuFirst", previousFirst,
            "_audioMixer", mixer, "_masterSlider", master, "_musicSlider", Row("Music", 1), "_fxSlider", Row("FX", 2));
        Add<StandardMenuPanel>(panel);
        return (panel, master.gameObject);
    }

    private static GameObject Make(string name, float x, float y, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        // Position is set before SetParent, which keeps world position, so x and y stay world
        // coordinates.
        g.transform.position = new Vector3(x, y, 0);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    // A menu's buttons stand in a column on a 1920 x 1080 screen.
    public static Rect ButtonRect(int row) => new(860, 600 - 100 * row, 200, 80);

    /// <summary>
    /// A Selectable holding its screen rect; rows 0, 1 and 2 stand at y 600, 500 and 400, centred
    /// on x 960.
    /// </summary>
    private static GameObject Button(GameObject panel, string name, int row) => Add<Selectable>(Make(name, 0, 0, panel), "screenRect", ButtonRect(row)).gameObject;

    // Fields are set by name, private ones too, as the engine's scene loader does.
    private static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        // Fields come in name and value pairs looked up on T; a name T lacks makes GetField return
        // null, and SetValue then throws.
        var c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        return c;
    }
}
