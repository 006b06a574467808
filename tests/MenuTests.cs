/*
 * Checks the main menu through commands sent to the session: starting the game with its fade and
 * music cut, the options menu and the selection, settings carried into the next start, and which
 * music plays in each phase.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Names of the clips playing on MusicManager, joined by commas; empty when nothing plays.
    /// </summary>
    static string Music => string.Join(",", GameObject.Find("MusicManager").GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
    static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    [Fact]
    public void PlayFadesInTheLoadingScreenStopsTheMusicAndLoadsTheGame()
    {
        using var run = new Run();
        run.Do("wait 0.5", "click StartScreen StartGame", "wait 0.5");
        var loading = Run.Get<Image>("LoadingScreen");
        Assert.True(loading.enabled);
        // Half a second into the fade the screen is about half opaque.
        Assert.InRange(loading.color.a, 0.4f, 0.6f);
        Assert.Equal("", Music);
        run.Do("wait 0.6");
        // Index 1 is the game scene, loaded once the fade ends.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OptionsOpenAndCloseMovingTheSelectionAndQuitEnds()
    {
        using var run = new Run();
        run.Do("click StartScreen Options", "wait 0.1");
        Assert.Equal("BackButton", Selected);
        run.Do("press ControllerBack", "wait 0.1");
        Assert.Null(GameObject.Find("OptionsMenu"));
        // ControllerBack closes the options and moves the selection back to Play.
        Assert.Equal("PlayButton", Selected);
        run.Do("click StartScreen Options", "click StartScreen Options", "wait 0.1");
        // Two clicks in one step open the options and close them again.
        Assert.Null(GameObject.Find("OptionsMenu"));
        // Quit ends the session, which Do reports as "quit".
        Assert.Equal("quit", run.Session.Do("click StartScreen Quit"));
    }

    [Fact]
    public void SettingsAreSavedAndLoadedAtTheNextStart()
    {
        string prefs;
        using (var first = new Run())
        {
            prefs = first.Prefs;
            first.Do("click StartScreen Options", "slider MusicSlider -60", "click OptionsMenu SetMusicVolume",
                "slider SFXSlider -20", "click OptionsMenu SetSFXVolume", "toggle PreciseTurningToggle on", "click OptionsMenu ChangeTurningToggle",
                "toggle MouseToggle on", "click OptionsMenu ChangeMouseToggle");
            // A music slider at -60 leaves the mixer's Music at -80, while SFX takes its slider
            // value of -20.
            Assert.True(first.Session.Prefabs.Mixer.GetFloat("Music", out var music) && music == -80);
            first.Session.Prefabs.Mixer.GetFloat("SFX", out var sfx);
            Assert.Equal(-20, sfx);
            // The saved prefs file is copied while the first run is still open, and the next run
            // starts from that copy.
            System.IO.File.Copy(prefs, prefs + ".kept");
        }
        using var next = new Run(2, prefs + ".kept");
        next.Do("click StartScreen Options", "wait 0.1");
        // The sliders, the toggles and the mixer all come back from the saved file.
        Assert.Equal(-80, Run.Get<Slider>("MusicSlider").value);
        Assert.Equal(-20, Run.Get<Slider>("SFXSlider").value);
        Assert.True(Run.Get<Toggle>("PreciseTurningToggle").isOn && Run.Get<Toggle>("MouseToggle").isOn);
        Assert.True(next.Session.Prefabs.Mixer.GetFloat("Music", out var loaded) && loaded == -80);
    }

    [Fact]
    public void MusicPlaysLobbyInTheMenuStopsOnPlayAndPlaysGameMusicOnceTheDungeonIsReady()
    {
        using var run = new Run();
        run.Do("wait 1");
        Assert.Equal("intro", Music);
        run.Do("wait 8");
        Assert.Equal("lobby", Music);
        run.Do("click StartScreen StartGame", "wait 3");
        Assert.Equal("", Music);
        run.Ready();
        // The intro plays first and the lobby after it; the music stops on Play, and the game
        // track starts only once the dungeon is ready.
        Assert.Equal("game", Music);
        run.Do("click RoomManager ReturnToMainMenu", "wait 0.5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Back in the menu, the intro plays again.
        Assert.Equal("intro", Music);
    }
}
