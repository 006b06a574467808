/*
 * Plays seed 3 into its first enemy room and checks the spawner and both enemy kinds: the gates
 * and torches, the spawned groups and their health, health scaling, the sludge's walk and spit,
 * and the vampire's bat dive. Enter cuts a room down to one enemy, so each behaviour is watched on
 * its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
    static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Null when there is none; SingleOrDefault throws if there is more than one, so a stray second
    /// spit or bat fails the test.
    /// </summary>
    static T Only<T>() where T : Component => All<T>().SingleOrDefault();

    // Enters the first enemy room of seed 3 (two sludges and two vampires) and keeps one enemy of the kind.
    static T Enter<T>(Run run) where T : MonoBehaviour
    {
        run.Play();
        // Stepping 3 units left of the room's centre puts the player inside it and sets off the
        // spawner.
        run.Teleport(Run.At(Run.RoomsWith("EnemySpawner")[0]) + new Vector2(-3, 0));
        var kept = All<T>()[0];
        // Removing every other enemy leaves the kept one as the only source of damage; the wait
        // lets the destruction take effect.
        foreach (var enemy in All<EnemyHealth>().Where(e => e.gameObject != kept.gameObject)) Object.Destroy(enemy.gameObject);
        run.Wait(0.05f);
        return kept;
    }

    [Fact]
    public void EnteringAnEnemyRoomClosesTheGatesLightsTheTorchesAndSpawnsScaledGroupsUntilCleared()
    {
        using var run = new Run(3);
        run.Play();
        var room = Run.RoomsWith("EnemySpawner")[0];
        var spawner = Run.Part(room, "EnemySpawner").GetComponent<EnemySpawnerCollider>();
        var gates = spawner.transform.Find("Gates").gameObject;
        Assert.False(gates.activeSelf);
        run.Teleport(Run.At(room) + new Vector2(-3, 0));
        // Entering closes the gates and lights the torches, and there are no green flames.
        Assert.True(gates.activeSelf && room.transform.Find("TorchFlames").gameObject.activeSelf && room.transform.Find("GreenTorchFlames") == null);
        var enemies = All<EnemyHealth>();
        Assert.Equal(4, spawner.roomDifficulty);
        Assert.Equal(4, enemies.Length);
        for (int i = 0; i < enemies.Length; i++)
        {
            // Enemies come in pairs of one kind: index i is compared with the first of its pair, i
            // / 2 * 2, so 3 is checked against 2.
            Assert.Equal(enemies[i / 2 * 2].name, enemies[i].name);
            // At depth 1 and difficulty 4 a sludge has 10 health and a vampire 7.
            Assert.Equal(enemies[i].name == "Sludge(Clone)" ? 10 : 7, enemies[i].health);
        }
        foreach (var enemy in enemies) Object.Destroy(enemy.gameObject);
        run.Wait(0.1f);
        // Clearing the room removes the gates and the spawner itself.
        Assert.True(gates == null && spawner == null);
    }

    [Fact]
    public void EnemyHealthScalesWithDepthAndRoomDifficulty()
    {
        using var run = new Run();
        run.Play();
        float Scaled(GameObject prefab, int difficulty, int depth)
        {
            var enemy = Object.Instantiate(prefab).GetComponent<EnemyHealth>();
            enemy.HealthScale(difficulty, depth);
            return enemy.health;
        }
        var (sludge, vampire) = (run.Session.Prefabs.Sludge, run.Session.Prefabs.Vampire);
        // Difficulty 2 gives 1.25 times the base (10 to 12.5) and difficulty 6 gives 0.75 times (7
        // to 5.25); the deeper cases expect a factor of 1.165 for a sludge and 1.14 for a vampire,
        // raised to the power shown.
        Assert.Equal(12.5f, Scaled(sludge, 2, 1));
        Assert.Equal(5.25f, Scaled(vampire, 6, 1));
        Assert.Equal(10 * Mathf.Pow(1.165f, 3), Scaled(sludge, 4, 3), 4);
        Assert.Equal(7 * Mathf.Pow(1.14f, 5) * 1.25f, Scaled(vampire, 2, 5), 4);
    }

    [Fact]
    public void ASludgeWalksAtThePlayerAndSpitsOnATimerAndTheSpitHurtsWithAShakeAndVanishes()
    {
        using var run = new Run(3);
        var sludge = Enter<SludgeAI>(run);
        var health = sludge.GetComponent<EnemyHealth>();
        float distance = Vector2.Distance(Run.At(sludge.gameObject), Run.At(Run.Cyrus));
        float timer = sludge.spitTimer;
        // The first spit is due in 2.5 to 6 seconds.
        Assert.InRange(timer, 2.5f, 6);
        health.isImmune = true;
        run.Wait(Host.FrameTime);
        // After one frame of immunity the timer ends 0.3 higher, less that frame's countdown: 4.0
        // becomes 4.3 minus FrameTime.
        Assert.Equal(timer + 0.3f - Host.FrameTime, sludge.spitTimer, 3);
        health.isImmune = false;
        run.Wait(0.5f);
        // Half a second later the sludge is closer to the player.
        Assert.True(Vector2.Distance(Run.At(sludge.gameObject), Run.At(Run.Cyrus)) < distance);

        // The next spit, from seven units away, once it has set off.
        SludgeSpitDamage Spit()
        {
            run.Until(() => sludge.animator.GetCurrentAnimatorStateInfo(0).IsName("SlimeWalking"), 7);
            run.Until(() => sludge.animator.GetCurrentAnimatorStateInfo(0).IsName("SlimeSpit"), 7);
            // Waits through a walk state into a spit state, then moves the sludge 7 units to the
            // player's right so that every spit has the same range; one more frame lets it set
            // off.
            sludge.transform.position = Run.At(Run.Cyrus) + new Vector2(7, 0);
            run.Until(() => Only<SludgeSpitDamage>(), 1);
            run.Wait(Host.FrameTime);
            return Only<SludgeSpitDamage>();
        }
        var spit = Spit();
        run.Until(() => spit == null, 3);
        // The spit costs 10 health, shakes the camera and plays the damage sound, which wait 0
        // reports.
        Assert.Equal(90, Run.Health.health);
        Assert.True(Camera.main.GetComponent<CameraShake>().isShaking);
        Assert.Contains("sfx playerDamage", run.Do("wait 0"));
        spit = Spit();
        // Stepping 4 units up within one frame takes the player out of the spit's way, so health
        // stays at 90.
        run.Teleport(Run.At(Run.Cyrus) + new Vector2(0, 4), Host.FrameTime);
        run.Until(() => spit == null, 3);
        Assert.Equal(90, Run.Health.health);
        spit = Spit();
        Object.Destroy(sludge.gameObject);
        // Destroying the sludge also removes its spit within two frames.
        run.Wait(2 * Host.FrameTime);
        Assert.True(spit == null);
    }

    [Fact]
    public void AVampireWandersThenAsABatDivesAtThePlayerBehindAWarningAndALineHurtsOnceAndReturns()
    {
        using var run = new Run(3);
        var vampire = Enter<VampireAI>(run);
        run.Until(() => Only<BatAI>(), 10);
        var centre = vampire.roomCenter;
        // While it wanders the vampire stays in its room: within 10 units either side of the
        // centre, 4 below it and 5 above it.
        Assert.InRange(vampire.transform.position.x, centre.x - 10, centre.x + 10);
        Assert.InRange(vampire.transform.position.y, centre.y - 4, centre.y + 5);
        var bat = Only<BatAI>();
        run.Wait(2 * Host.FrameTime);
        // As a bat, the vampire is hidden and its collider is off.
        Assert.False(vampire.GetComponent<SpriteRenderer>().enabled || vampire.GetComponent<BoxCollider2D>().enabled);
        var marks = Object.FindObjectsOfType<Transform>().Where(t => t.name is "Warning(Clone)" or "BatLine(Clone)").ToList();
        // The dive shows exactly two markers, a warning and a line, and the first one found sits
        // on the player.
        Assert.Equal(2, marks.Count);
        Assert.Equal(Run.At(Run.Cyrus), Run.At(marks[0].gameObject));
        run.Until(() => bat.returning, 3);
        // The dive hits once for 15, and the markers are gone by the time the bat turns back.
        Assert.Equal(85, Run.Health.health);
        Assert.All(marks, m => Assert.True(m == null));
        run.Until(() => bat == null, 3);
        run.Wait(Host.FrameTime);
        // There is no second hit on the way back, and once the bat is gone the vampire is visible
        // and solid again.
        Assert.Equal(85, Run.Health.health);
        Assert.True(vampire.GetComponent<SpriteRenderer>().enabled && vampire.GetComponent<BoxCollider2D>().enabled);
    }
}
