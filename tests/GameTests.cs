using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene that the example builds and plays it with the example's own commands.
public class GameTests
{
    /// <summary>
    /// Every test starts here, so nothing carries over from the one before: held actions, mixer
    /// volumes, clocks, listener pause and pointer are reset.
    /// </summary>
    private static void Load(string scene)
    {
        Scenes.Register();
        foreach (var action in new[] { "Move", "Jump", "Fire", "Pause" }) Engine.Release(action);
        foreach (var p in new[] { "masterVol", "musicVol", "fxVol" }) Scenes.mixer.SetFloat(p, 0);
        Time.timeScale = 1;
        Time.time = 0;
        AudioListener.pause = false;
        Input.mousePosition = default;
        // A new empty temporary folder each time, so a save written by an earlier test is never
        // found.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    private static void Do(params string[] commands)
    {
        // Commands run in the order given, so a "wait" placed after a "call" sees that call's
        // effects.
        foreach (var c in commands) Program.Run(c);
    }

    private static string Logged(Action act)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    private static GameObject Named(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    private static GameObject Player => Named("Player");
    private static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;
    /// <summary>
    /// The heart count shown is the number of heart images still enabled, not the health field.
    /// </summary>
    private static int Hearts => Player.GetComponent<PlayerHealth>().heartImageArray.Count(h => h.enabled);
    private static bool Playing(string name) => Named(name).GetComponent<AudioSource>().isPlaying;
    private static string Selected => EventSystem.current.currentSelectedGameObject?.name;
    /// <summary>
    /// NaN for a parameter the mixer doesn't expose, and NaN equals nothing, so such an assertion
    /// always fails.
    /// </summary>
    private static float Mixer(string name) => Scenes.mixer.GetFloat(name, out float v) ? v : float.NaN;
    /// <summary>
    /// Only x is chosen; y is always 1 and z 0.
    /// </summary>
    private static void Teleport(float x) => Player.transform.position = new Vector3(x, 1, 0);

    private static void Save(string json)
    {
        // The field holds a hex string, which is read by reflection and turned into bytes.
        byte[] Hex(string name) => Convert.FromHexString((string)typeof(JSONDataService).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        using var aes = Aes.Create();
        aes.Key = Hex("KEY");
        // EncryptCbc pads with PKCS7 by default; the JSON uses single quotes, so the reader must
        // accept them.
        File.WriteAllBytes(Application.persistentDataPath + "/player-stats.json", aes.EncryptCbc(Encoding.UTF8.GetBytes(json), Hex("IV")));
    }

    [Fact]
    public void StartMenuPlaysItsMusicAndLoadSaveWithoutAFileStays()
    {
        Assert.Contains("Could not read file!", Logged(() => Load("Start Menu")));
        Assert.True(Playing("Start Panel"));
        Assert.True(AudioListener.pause);
        Assert.Equal("New Game", Selected);

        // With no save file, LoadSave is expected to log its failure and leave the start menu
        // active.
        Assert.Contains("Could not load the save file", Logged(() => Do("call LoadSave", "wait 2")));
        Assert.Equal("Start Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewGameLoadsLevel1()
    {
        Load("Start Menu");
        var music = Named("Start Panel").GetComponent<AudioSource>();
        // Zero beforehand, so the 1 asserted afterwards proves that NewGame restored the time
        // scale.
        Time.timeScale = 0;
        Do("call NewGame", "wait 1");
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.False(AudioListener.pause);
        Assert.NotNull(Player);
    }

    [Fact]
    public void LoadSaveAppliesTheSavedHeartsKeysEnemiesAndVolumes()
    {
        Load("Start Menu");
        Save("{'scene':'Level 1','heartCount':2,'keyCount':1,'keyNames':['Gold Key'],'enemies':['Enemy B'],'masterVol':-20,'musicVol':-10,'fxVol':-5}");
        Do("call LoadSave", "wait 2");
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Hearts);
        Assert.Equal(1, Player.GetComponent<PlayerKeys>().loadedKeys);
        Assert.Equal(new[] { "Gold Key" }, Player.GetComponent<PlayerKeys>().keyNames);
        Assert.Equal(new[] { "Enemy B" }, GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.name));
        Assert.Equal(new[] { -20f, -10f, -5f }, new[] { Mixer("masterVol"), Mixer("musicVol"), Mixer("fxVol") });

        // A save with no enemy list removes them all.
        Load("Start Menu");
        // The second save has no keys or volumes and a null enemy list.
        Save("{'scene':'Level 1','heartCount':3,'enemies':null}");
        Do("call LoadSave", "wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    [Fact]
    public void SettingsSetTheMixerAndReadItBack()
    {
        Load("Start Menu");
        Do("call OpenSettingsMenu", "wait 1");
        Assert.Equal("Master", Selected);
        Do("slide Master 0.1", "call SetMasterVolume", "slide Music 0.1", "call SetMusicVolume", "slide FX 0.1", "call SetFXVolume");
        // The slider is set first, then the setter is called, which reads that value into the
        // mixer.
        Assert.Equal(-50, Mixer("masterVol"), 3);
        Assert.Equal(-40, Mixer("musicVol"), 3);
        Assert.Equal(-30, Mixer("fxVol"), 3);

        Scenes.mixer.SetFloat("musicVol", -20);
        Do("wait 1");
        // 0.316 is 10^(−20/40), the inverse of the −40 that 0.1 gave the music volume above
        // (40·log10 0.1 = −40).
        Assert.Equal(0.316, Named("Music").GetComponent<Slider>().value, 3);

        Do("call CloseSettingsPanel");
        Assert.False(Named("Settings Panel").activeSelf);
        Assert.Equal("Settings", Selected);

        // With no previous panel to go back to, the settings panel resumes the game.
        var settings = Named("Settings Panel").GetComponent<SettingsParent>();
        // The private field is cleared by reflection to reach the case where closing has no panel
        // to return to.
        typeof(SettingsParent).GetField("_previousPanel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, null);
        Time.timeScale = 0;
        Do("show Settings Panel", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Named("Settings Panel").activeSelf);
    }

    [Fact]
    public void MoveWalksAndTurns()
    {
        Load("Level 1");
        Do("hold Move 1 0", "wait 5");
        // Holding a full right input gives exactly 5; the flip and the dust are checked on the
        // same frame.
        Assert.Equal(5, Velocity.x);
        Assert.True(Player.transform.position.x > 0);
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(Playing("Walk Sound"));
        Assert.True(Named("Dust").activeSelf);

        Do("hold Move -1 0", "wait 2");
        Assert.Equal(-5, Velocity.x);
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void JumpThenOneMoreInTheAirThenNone()
    {
        Load("Level 1");
        Do("press Jump", "wait 5");
        Assert.True(Player.transform.position.y > 1.5f);
        Assert.True(Playing("Jump 1 Sound"));
        float rising = Velocity.y;
        Do("press Jump", "wait 1");
        // The second jump, in the air, must add more than 5 to the upward speed.
        Assert.True(Velocity.y > rising + 5);
        rising = Velocity.y;
        Do("press Jump", "wait 1");
        // A third press has no effect, so the speed keeps dropping.
        Assert.True(Velocity.y < rising);

        // Once the coyote time has run out in the air, a jump is the double jump.
        Load("Level 1");
        // Jump and then wait long enough for coyote time to expire, while the player is still
        // above the ground.
        Do("press Jump", "wait 110");
        Assert.True(Player.transform.position.y > 1.5f);
        Assert.False(Playing("Jump 2 Sound"));
        Do("press Jump");
        Assert.True(Playing("Jump 2 Sound"));
    }

    [Fact]
    public void FireDrainsTheChargeAndReleaseRechargesIt()
    {
        Load("Level 1");
        var charge = Named("Charge").GetComponent<Slider>();
        Do("hold Fire", "wait 2");
        Assert.True(Named("Lightning").activeSelf);
        Assert.False(Named("Lightning Left").activeSelf);
        // Firing from a full charge drains it; after 80 more it is empty and the bolt stops, even
        // with Fire still held.
        Assert.True(charge.value < 3);
        Do("wait 80");
        Assert.Equal(0, charge.value);
        Assert.False(Named("Lightning").activeSelf);
        Do("release Fire", "wait 20");
        Assert.True(charge.value > 0.5f);

        // Facing left, a single press shows only the left bolt.
        Do("press Move -1 0", "press Fire");
        Assert.True(Named("Lightning Left").activeSelf);
        Assert.False(Named("Lightning").activeSelf);
    }

    [Fact]
    public void DamageHidesHeartsPausesControlsAndEndsTheGameAtZero()
    {
        Load("Level 1");
        Do("call AddHealth", "wait 1");
        Assert.Equal(4, Player.GetComponent<PlayerHealth>()._health);

        // A hit freezes movement: Move is held, yet the velocity stays 0 until about 20 more waits
        // have passed.
        Do("call TakeDamage", "hold Move 1 0", "wait 5");
        Assert.Equal(3, Hearts);
        Assert.Equal("take_damage", Player.GetComponent<Animator>().playing);
        Assert.Equal(0, Velocity.x);
        Do("wait 20");
        Assert.Equal(5, Velocity.x);

        // Three more hits take the health from 3 to 0.
        Do("call TakeDamage", "call TakeDamage", "call TakeDamage", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Playing("Game Over Panel"));
        Assert.False(Player.activeSelf);
        Assert.False(Named("HUD").activeSelf);
    }

    [Fact]
    public void TheSmallHeartHealsOnceAndGoes()
    {
        Load("Level 1");
        // Two hits leave 2 hearts; the small heart at x 12 brings it back to 3, and about 25 waits
        // later the heart is gone.
        Do("call TakeDamage", "call TakeDamage", "wait 1");
        Teleport(12);
        Do("wait 30");
        Assert.Equal(3, Hearts);
        Assert.NotNull(Named("Small Heart"));
        Do("wait 25");
        Assert.Null(Named("Small Heart"));
    }

    [Fact]
    public void TheCageOpensOnlyWithTheKey()
    {
        Load("Level 1");
        Teleport(8);
        // Reaching the cage without the key only logs a message.
        Assert.Contains("You must find a key", Logged(() => Do("wait 1")));
        Assert.NotNull(Named("Cage"));

        Teleport(0);
        // Walking right from 0 first picks up the key, which is parented to the player, and then
        // carries it to the cage, where both are destroyed.
        Do("hold Move 1 0", "wait 50");
        Assert.Same(Player.transform, Named("Key").transform.parent);
        Do("wait 50");
        Assert.Null(Named("Cage"));
        Assert.Null(Named("Key"));
    }

    [Fact]
    public void TheCameraFollowsFramesTheBossAndShakes()
    {
        Load("Level 1");
        var cam = Named("Main Camera");
        Teleport(6);
        Do("wait 60");
        Assert.Equal(6, cam.transform.position.x, 1);

        Do("call StartBossBattle", "wait 200");
        // With precision 0, xUnit rounds both values to whole numbers, so these check only the
        // nearest unit.
        Assert.Equal(30, cam.transform.position.x, 0);
        Assert.Equal(4, cam.transform.position.y, 0);
        Assert.Equal(9, cam.GetComponent<Camera>().orthographicSize, 1);
        float still = cam.transform.position.x, shaken = 0;
        // The shake is measured as the largest x offset over five frames, because any single frame
        // may land near the rest position.
        Do("call UpdateShake 2");
        for (int i = 0; i < 5; i++)
        {
            Do("wait 1");
            shaken = Math.Max(shaken, Math.Abs(cam.transform.position.x - still));
        }
        Assert.True(shaken > 0.05f);
        Do("wait 60");
        Assert.Equal(30, cam.transform.position.x, 1);

        Do("call EndBossBattle", "wait 100");
        Assert.Equal(6, cam.transform.position.x, 1);
        Assert.Equal(5, cam.GetComponent<Camera>().orthographicSize, 1);
    }

    [Fact]
    public void TheParallaxLayerMovesByItsFactorAndWraps()
    {
        Load("Level 1");
        var cam = Named("Main Camera").transform;
        var layer = Named("Background").transform;
        Teleport(10);
        Do("wait 80");
        // The layer moves at half the camera's x; at x 45 it has wrapped forward by 20.
        Assert.Equal(cam.position.x * 0.5, layer.position.x, 2);
        Teleport(45);
        Do("wait 80");
        Assert.Equal(20 + cam.position.x * 0.5, layer.position.x, 2);
    }

    [Fact]
    public void PauseFreezesAndResumesButNotOverTheGameOverMenu()
    {
        Load("Level 1");
        Do("press Pause", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Named("Pause Panel").activeSelf);
        Assert.Equal("Resume", Selected);
        Assert.True(Playing("Pause Panel"));
        Assert.True(AudioListener.pause);
        Do("press Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Named("Pause Panel").activeSelf);
        Assert.False(AudioListener.pause);

        // With the game over panel showing, Pause must not open the pause panel.
        Do("show Game Over Panel", "press Pause");
        Assert.False(Named("Pause Panel").activeSelf);

        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.quitting is a static event, so the handler is removed again before the
        // assertion to keep it out of later tests.
        Application.quitting += onQuit;
        Do("call QuitGame");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void RestartAfterGameOverBeginsWithFullHearts()
    {
        Load("Level 1");
        // Four hits from full health end the game before the restart.
        Do("call TakeDamage", "call TakeDamage", "call TakeDamage", "call TakeDamage", "wait 1", "call RestartLevel", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Player.activeSelf);
        Assert.Equal(4, Hearts);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void CompletionPlaysItsMusicAndLoadsTheNextLevel()
    {
        Load("Level 1");
        Do("show Completion Panel", "wait 1");
        Assert.True(Playing("Completion Panel"));
        Assert.True(AudioListener.pause);
        Assert.Equal("Next Level", Selected);
        // Zero beforehand, so the 1 asserted after loading the next level shows that the time
        // scale was restored.
        Time.timeScale = 0;
        Do("call LoadNextLevel", "wait 1");
        Assert.Equal("Start Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HoverSelectsOnlyAnInteractableButton()
    {
        Load("Start Menu");
        // Hovering over Load Save selects it; hovering at (900, 420) after Settings is made
        // non-interactable leaves the selection as it was.
        Do("mouse 900 520", "wait 1");
        Assert.Equal("Load Save", Selected);
        Named("Settings").GetComponent<Selectable>().interactable = false;
        Do("mouse 900 420", "wait 1");
        Assert.Equal("Load Save", Selected);
    }
}
