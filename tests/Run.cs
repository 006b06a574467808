// Drives the example's scenes through the stand-in's frame loop: a seeded run with a PlayerPrefs file of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Run : IDisposable
{
    public readonly string Prefs;
    public readonly Session Session;

    public Run(int seed = 1, string prefs = null)
    {
        // Each run gets a fresh prefs file in temp unless one is passed in.
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Session = new Session(seed, Prefs);
    }

    // Typed commands; returns the last status line.
    public string Do(params string[] lines)
    {
        string last = null;
        // Every status line is checked, so any command that reports an error fails the test.
        foreach (var line in lines) Assert.DoesNotContain("error", last = Session.Do(line));
        return last;
    }

    public void Wait(float seconds) => Session.Wait(seconds);

    public void Until(Func<bool> done, float seconds = 30)
    {
        for (int frame = 0; !done(); frame++)
        {
            // The cap counts 60 frames to the second.
            Assert.True(frame < seconds * 60, "timed out");
            Wait(Host.FrameTime);
        }
    }

    // From the menu until the dungeon is ready and the loading screen has faded out.
    public void Play()
    {
        Do("click StartScreen StartGame");
        Ready();
    }

    public void Ready()
    {
        // Ready means the game scene, a loaded player and no compiling text. The extra 1.1 s
        // covers the fade-out.
        Until(() => SceneManager.GetActiveScene().buildIndex == 1 && Manager.loadPlayer && !GameObject.Find("Compiling"));
        Wait(1.1f);
    }

    public static GameObject Cyrus => GameObject.Find("Cyrus");
    public static PlayerHealth Health => Cyrus.GetComponent<PlayerHealth>();
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static RoomManager Manager => Get<RoomManager>("RoomManager");
    public static List<GameObject> Rooms => Get<DynamicCulling>("RoomManager").allRooms;
    /// <summary>
    /// Matches direct children by name prefix, so "(Clone)" suffixes still match. Gives null when
    /// none is found.
    /// </summary>
    public static Transform Part(GameObject room, string name) => room.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith(name));
    public static List<GameObject> RoomsWith(string part) => Rooms.Where(r => Part(r, part)).ToList();
    public static Vector2 At(GameObject o) => o.transform.position;

    // Puts the player there; the camera follows room by room.
    public void Teleport(Vector2 position, float settle = 0.3f)
    {
        Cyrus.transform.position = position;
        Wait(settle);
    }

    // Walks into the room, stands on its pedestal's weapon and presses Interact.
    public GameObject TakeWeapon(GameObject room)
    {
        // Entering the room first activates it, so the weapon can be found and reached.
        Teleport(At(room) + new Vector2(-3, 0));
        var weapon = Part(room, "WeaponPedestal").Find("POI/Weapon").gameObject;
        Teleport(At(weapon), 0.1f);
        Do("press Interact", "wait 0.2");
        Assert.Equal(Cyrus.transform, weapon.transform.parent);
        return weapon;
    }

    // Interact on the staircase, then wait for the next floor.
    public void Descend()
    {
        var room = RoomsWith("Staircase")[0];
        Teleport(At(room) + new Vector2(-3, 0));
        Teleport(At(Part(room, "Staircase").Find("POI/Stairs").gameObject), 0.1f);
        Do("press Interact");
        // Waits for the compiling text to appear first, so Ready cannot pass on the old floor.
        Until(() => GameObject.Find("Compiling"));
        Ready();
    }

    public void Dispose()
    {
        File.Delete(Prefs);
        // Any script exception during the run fails the test here.
        Assert.Empty(Host.errors);   // no script threw
    }
}
