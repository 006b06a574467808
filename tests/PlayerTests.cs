/*
 * Plays whole player scenarios on a seeded Run. Each test enters the dungeon with Play, drives
 * input through typed Do commands ("hold", "press", "click", "toggle", "mouse", "wait"), then
 * checks active objects, animator states, sliders, static counters and Time.timeScale. The using
 * on each Run matters: Dispose deletes its private prefs file and fails the test if any script
 * threw. Static game state such as RoomManager.timePlayed and PlayerHealth.isDead survives between
 * tests, which is why the assembly turns off parallel tests.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// GameObject.Find only finds active objects, so a panel counts as open only while it is
    /// active; the returned object converts to bool through Unity's null check.
    /// </summary>
    static bool Open(string panel) => GameObject.Find(panel);
    /// <summary>
    /// Reads layer 0 of Cyrus's Animator and compares the current state's name.
    /// </summary>
    static bool InState(string state) => Run.Cyrus.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>
    /// The sign of the x scale is the facing: 1 is right and -1 is left in the checks below.
    /// </summary>
    static float Facing => Run.Cyrus.transform.localScale.x;

    [Fact]
    public void MoveWalksAndFacingFollowsTheMouseOrTheKeysAsTheSettingsSay()
    {
        using var run = new Run(3);
        run.Play();
        run.Do("hold Move 1 0", "wait 0.5");
        // Half a second of walking right from the seed-3 spawn must land x in this band, and the
        // walk animation must be playing.
        Assert.InRange(Run.At(Run.Cyrus).x, -0.7f, -0.4f);
        Assert.True(InState("CyrusWalkingV2"));
        run.Do("hold Move 0 0", "wait 0.1");
        Assert.True(InState("CyrusIdleV2"));
        // Screen x 100 and 1800 at y 540 put the cursor on either side of the player, so by
        // default facing follows the mouse.
        run.Do("mouse 100 540", "wait 0.1");
        Assert.Equal(-1, Facing);
        run.Do("mouse 1800 540", "wait 0.1");
        Assert.Equal(1, Facing);
        run.Do("press Escape", "click GameCamera Options", "toggle MouseToggle on", "click OptionsMenu ChangeMouseToggle", "press Escape");
        run.Do("mouse 100 540", "hold Move -0.1 0", "wait 0.1");
        Assert.Equal(-1, Facing);
        // With PreciseTurning on, the Look stick sets the facing.
        run.Do("press Escape", "click GameCamera Options", "toggle PreciseTurningToggle on", "click OptionsMenu ChangeTurningToggle", "press Escape");
        run.Do("hold Look 1 0", "wait 0.1");
        Assert.Equal(1, Facing);
    }

    [Fact]
    public void DodgeThrustsAndEmptiesTheStaminaWhichRefillsWithACooldownButNotWhilePaused()
    {
        using var run = new Run(3);
        run.Play();
        var stamina = Run.Get<Slider>("DashSlider");
        run.Do("press Dodge", "wait 0.1");
        // Right after a dodge the stamina slider is empty (0).
        Assert.True(InState("CyrusDodge") && stamina.value == 0);
        run.Do("wait 0.3", "press Dodge");
        float x = Run.At(Run.Cyrus).x;
        Assert.InRange(x, -1.5f, -0.5f);
        run.Do("wait 1");
        Assert.Equal(x, Run.At(Run.Cyrus).x);
        Assert.Equal(1, stamina.value);
        // Holding down before dodging sends the thrust downward, which ends y between -2.6 and -2.
        run.Do("hold Move 0 -1", "wait 0.05", "press Dodge", "wait 0.3", "hold Move 0 0");
        Assert.InRange(Run.At(Run.Cyrus).y, -2.6f, -2);
        // A Dodge pressed while paused must not spend stamina, so the slider is still full after
        // resuming.
        run.Do("wait 1", "press Escape", "press Dodge", "press Escape", "wait 0.5");
        Assert.Equal(1, stamina.value);
    }

    [Fact]
    public void FpsToggleCyclesUncappedSixtyThirty()
    {
        using var run = new Run();
        run.Play();
        // Select is lazy, so the four presses happen only while Assert.Equal enumerates. The cycle
        // is 60 → 30 → -1 (uncapped) → 60.
        var rates = Enumerable.Range(0, 4).Select(_ => { run.Do("press FPSToggle"); return Application.targetFrameRate; });
        Assert.Equal(new[] { 60, 30, -1, 60 }, rates);
    }

    [Fact]
    public void APotionHealsUpToAHundredAndAtZeroTheGameStopsUntilMainMenuStartsAGameClean()
    {
        using var run = new Run(3);
        run.Play();
        run.TakeWeapon(Run.Rooms[0]);
        run.Descend();
        run.Descend();
        var room = Run.RoomsWith("HealthPedestal")[0];
        run.Teleport(Run.At(room) + new Vector2(-3, 0));
        var potion = Run.Part(room, "HealthPedestal").Find("POI/HealthPotion").gameObject;
        // 78 plus the potion is capped at 100.
        Run.Health.health = 78;
        run.Teleport(Run.At(potion), 0.1f);
        run.Do("press Interact", "wait 0.1");
        // Unity's == reports a destroyed object as null, so this shows the potion was used up.
        Assert.True(Run.Health.health == 100 && potion == null);
        Run.Health.health = 0;
        run.Wait(1.5f);
        Assert.True(PlayerHealth.isDead && Time.timeScale == 0 && Open("DeathScreen"));
        // On death the camera zooms to 3.5 and centres on the player.
        Assert.Equal(3.5f, Camera.main.orthographicSize);
        Assert.Equal(Run.At(Run.Cyrus), Run.At(Camera.main.gameObject));
        run.Do("click RoomManager ReturnToMainMenu", "wait 0.5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        run.Play();
        // A new game from the main menu must restore time, clear the static death flag, refill
        // health, reset depth to 1 and start with no weapon.
        Assert.True(Time.timeScale == 1 && !PlayerHealth.isDead && Run.Health.health == 100);
        Assert.Equal("1", Run.Get<TMP_Text>("DepthText").text);
        Assert.Null(Run.Cyrus.GetComponentInChildren<WeaponDamage>());
        Run.Health.health = 40;
        run.Wait(0.1f);
        Assert.Equal(40, Run.Get<Slider>("HealthBar").value);
    }

    [Fact]
    public void TheHudShowsDepthKillsAndTimePlayedWhichStopsWhileDead()
    {
        using var run = new Run();
        run.Play();
        Assert.Equal("1", Run.Get<TMP_Text>("DepthText").text);
        float time = RoomManager.timePlayed;
        run.Wait(2);
        // The comparison uses one decimal place, to allow for frame steps.
        Assert.Equal(time + 2, RoomManager.timePlayed, 1);
        RoomManager.enemiesKilled = 2;
        Run.Health.health = 0;
        // Two seconds of waiting let the death handling stop the timer before the sample is taken.
        run.Wait(2);
        time = RoomManager.timePlayed;
        run.Wait(2);
        Assert.Equal(time, RoomManager.timePlayed);
        Assert.Equal("Enemies Killed: 2", Run.Get<TMP_Text>("EnemiesKilled").text);
        // The time is under a minute, so the text shows 0m and the rounded seconds.
        Assert.Equal($"Time Played: 0m {Mathf.RoundToInt(time)}s", Run.Get<TMP_Text>("TimePlayed").text);
    }

    [Fact]
    public void EscapePausesAndResumesOptionsOpenInsideControllerBackBacksOutAndMapOpensAndCloses()
    {
        using var run = new Run(3);
        run.Play();
        run.Do("press Map", "press Escape");
        // Escape while the map is open does not open the pause menu.
        Assert.True(Open("MapMenu") && Open("CyrusIcon") && !Open("PauseMenu"));
        run.Do("press Map", "press Escape");
        Assert.True(!Open("MapMenu") && Open("PauseMenu") && Time.timeScale == 0);
        // Resume, then open the map, press ControllerBack and press Map; this sequence must end
        // with the map and pause menu both closed.
        run.Do("press Escape", "press Map", "press ControllerBack", "press Map");
        Assert.True(!Open("MapMenu") && !Open("PauseMenu"));
        run.Do("press Escape");
        run.Do("click GameCamera Options");
        Assert.True(Open("OptionsMenu") && !Open("PauseMenu"));
        // ControllerBack steps back from options to the pause menu, and a second press resumes.
        run.Do("press ControllerBack");
        Assert.True(!Open("OptionsMenu") && Open("PauseMenu"));
        run.Do("press ControllerBack");
        Assert.True(!Open("PauseMenu") && Time.timeScale == 1);
        // Escape from inside options closes both menus and resumes in one press.
        run.Do("press Escape", "click GameCamera Options", "press Escape");
        Assert.True(!Open("OptionsMenu") && !Open("PauseMenu") && Time.timeScale == 1);
    }
}
