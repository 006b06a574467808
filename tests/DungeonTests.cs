/*
 * Drives whole game sessions through Run and checks the dungeon: the room and hallway layout on a
 * 23 by 13 grid, how a ghost room picks its piece, the special rooms, the loading screen,
 * descending, and the camera and map. Each test opens its own Run in a using block, so the Run is
 * disposed even when an assert fails. Seed 3 fixes the layout for the tests that depend on one.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DungeonTests
{
    [Fact]
    public void GenerationPlacesRoomsAndHallwaysWithMatchingDoorsThenRemovesTheDoorsAndCulls()
    {
        using var run = new Run(3);
        run.Play();
        // Keys each placed piece by its grid cell: the world position divided by the 23 by 13 cell
        // size and rounded, so a piece at (46, -13) is cell (2, -1).
        var cells = Run.Rooms.ToDictionary(r => (x: Mathf.RoundToInt(r.transform.position.x / 23), y: Mathf.RoundToInt(r.transform.position.y / 13)));
        // Direction d indexes the openings as north, east, south and west, and these arrays give
        // the neighbouring cell's offset for each.
        int[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        foreach (var ((x, y), cell) in cells)
        {
            // Rooms sit on cells whose coordinates sum to an even number and hallway pieces on the
            // odd ones, so (0, 0) holds a room and (1, 0) a hallway piece.
            Assert.Equal((x + y) % 2 == 0, cell.name.StartsWith("Room"));
            Assert.Null(cell.transform.Find("Door"));
            // Culling keeps a piece active only if it lies within 30 units of the camera.
            Assert.Equal(Vector2.Distance(Run.At(cell), Run.At(Camera.main.gameObject)) <= 30, cell.activeSelf);
            var openings = cell.GetComponent<RoomData>().openings;
            for (int d = 0; d < 4; d++)
                if (openings[d])
                {
                    Assert.True(cells.TryGetValue((x + dx[d], y + dy[d]), out var next));
                    // The opposite side is (d + 2) % 4: an east opening (1) at (x, y) needs a west
                    // opening (3) at (x + 1, y), unless the neighbour is a blocked hallway.
                    Assert.True(next.GetComponent<RoomData>().openings[(d + 2) % 4] || next.name.StartsWith("Blocked"));
                }
        }
        // currentRooms counts rooms only, not hallway pieces.
        Assert.Equal(Run.Manager.currentRooms, cells.Values.Count(c => c.name.StartsWith("Room")));
        Assert.True(Run.Manager.currentRooms >= 4);
    }

    [Fact]
    public void GenerationEndsWhenEverySpawnPointLeftIsGone()
    {
        using var run = new Run(3);
        run.Do("click StartScreen StartGame");
        // Generation is still under way here: one frame after the first room exists, placement is
        // active and spawn points remain.
        run.Until(() => SceneManager.GetActiveScene().buildIndex == 1 && Run.Rooms.Count == 1);
        run.Wait(Host.FrameTime);
        Assert.True(Run.Manager.activeRoomPlacement && Run.Manager.spawnPoints.Count > 0);
        // Destroying every pending spawn point leaves nothing to grow from, so generation has to
        // finish with the first room alone.
        Run.Manager.spawnPoints.ForEach(Object.Destroy);
        run.Ready();
        Assert.Single(Run.Rooms);
    }

    [Fact]
    public void AGhostRoomTakesAPieceMatchingItsNeighboursDoorsOrAnExactEndRoomOrTheBlockedHallway()
    {
        using var run = new Run(3);
        run.Play();
        var prefabs = run.Session.Prefabs;
        // Puts a copy of the named prefab on a grid cell, to set up the doors that a ghost will
        // see.
        void Place(string cell, int x, int y) => Object.Instantiate(prefabs.Cells.First(c => c.name == cell), new Vector3(x * 23, y * 13), Quaternion.identity);
        bool[] Ghost(int x, int y, bool filterType, string expected)
        {
            // filterType is set before the ghost has run, and the two frames that follow let it
            // choose and place its piece.
            Object.Instantiate(prefabs.Ghost, new Vector3(x * 23, y * 13), Quaternion.identity).GetComponent<GhostRoom>().filterType = filterType;
            run.Wait(2 * Host.FrameTime);
            var placed = Run.Rooms.Last();
            Assert.True(Run.At(placed).Equals(new Vector2(x * 23, y * 13)) && placed.name.StartsWith(expected));
            return placed.GetComponent<RoomData>().openings;
        }
        Place("RoomE", 10, 10);
        Place("RoomN", 12, 10);
        // A ghost on a hallway cell between RoomE and RoomN is expected to become the blocked
        // hallway.
        Ghost(11, 10, true, "BlockedHallway");
        Place("HallwayNS", 20, 9);
        Place("BlockedHallway", 21, 10);
        // With a hallway below and a blocked hallway to the east, filterType false asks for the
        // exact end room, here RoomS.
        Ghost(20, 10, false, "RoomS(Clone)");
        Place("HallwayNS", 30, 9);
        Place("BlockedHallway", 31, 10);
        var openings = Ghost(30, 10, true, "Room");
        // With filterType true a room is taken instead: it must open south (2) toward the hallway,
        // stay shut to the east (1) toward the blocked piece, and have at least two openings.
        Assert.True(openings[2] && !openings[1] && openings.Count(o => o) >= 2);
    }

    [Fact]
    public void TheFirstRoomHoldsTheWeaponBehindBlockadesAndTheFloorOneStaircaseAndOneWeaponRoom()
    {
        using var run = new Run(3);
        run.Play();
        var first = Run.Rooms[0];
        Assert.Equal(Vector2.zero, Run.At(first));
        var blockades = Run.Part(first, "WeaponPedestal").Find("Blockades").gameObject;
        Assert.True(blockades.activeSelf);
        Assert.Single(Run.RoomsWith("Staircase"));
        Assert.Equal(2, Run.RoomsWith("WeaponPedestal").Count);
        Assert.Empty(Run.RoomsWith("HealthPedestal"));
        // Every room except the first, the staircase room and the weapon room holds an enemy
        // spawner; the two weapon pedestals are the first room's and the weapon room's.
        Assert.Equal(Run.Manager.currentRooms - 3, Run.RoomsWith("EnemySpawner").Count);
        run.TakeWeapon(first);
        run.Wait(0.1f);
        // A destroyed object compares equal to null, so this checks that the blockades were
        // removed after the weapon was taken.
        Assert.True(blockades == null);
    }

    [Fact]
    public void LoadingCyclesTheCompilingTextHoldingThePlayerThenFadesOut()
    {
        using var run = new Run();
        // Starts the game, waits until the loading text is up, then holds Move to the right.
        run.Do("click StartScreen StartGame", "wait 2.2", "hold Move 1 0");
        var texts = new HashSet<string>();
        run.Until(() =>
        {
            var compiling = GameObject.Find("Compiling");
            if (compiling == null) return true;
            texts.Add(compiling.GetComponent<TMP_Text>().text);
            // The held Move does not move the player from (-3, 0) while the loading text is shown.
            Assert.Equal(new Vector2(-3, 0), Run.At(Run.Cyrus));
            return false;
        });
        Assert.Equal(new[] { "Compiling Level.", "Compiling Level..", "Compiling Level..." }, texts.OrderBy(t => t.Length));
        var loading = Run.Get<Image>("LoadingScreen");
        run.Wait(0.5f);
        // Half a second into the fade the screen is partly transparent; 1.1 seconds in it is fully
        // clear.
        Assert.InRange(loading.color.a, 0.3f, 0.7f);
        run.Wait(0.6f);
        Assert.Equal(0, loading.color.a);
    }

    [Fact]
    public void TheStaircaseLeadsToADeeperNewDungeonKeepingTheHeldWeapon()
    {
        using var run = new Run(3);
        run.Play();
        var weapon = run.TakeWeapon(Run.Rooms[0]);
        var before = Run.Rooms.ToList();
        int complexity = Run.Manager.dungeonComplexity;
        run.Descend();
        Assert.Equal("2", Run.Get<TMP_Text>("DepthText").text);
        // Complexity rises by one on the first descent and stays there on the second.
        Assert.Equal(complexity + 1, Run.Manager.dungeonComplexity);
        // Every piece of the previous floor has been destroyed.
        Assert.All(before, room => Assert.True(room == null));
        Assert.Equal(Run.Cyrus.transform, weapon.transform.parent);
        // A later floor starts in a room that has a floor but no weapon pedestal.
        Assert.True(Run.Part(Run.Rooms[0], "Floor") && !Run.Part(Run.Rooms[0], "WeaponPedestal"));
        Assert.Empty(Run.RoomsWith("HealthPedestal"));
        run.Descend();
        Assert.Equal("3", Run.Get<TMP_Text>("DepthText").text);
        Assert.Equal(complexity + 1, Run.Manager.dungeonComplexity);
        // A health pedestal appears at depth 3 but not at depth 2.
        Assert.Single(Run.RoomsWith("HealthPedestal"));
    }

    [Fact]
    public void TheCameraStepsARoomWhenThePlayerLeavesItsViewCullsShakesAndLetterboxes()
    {
        using var run = new Run(3);
        Screen.height = 1200;
        run.Play();
        var camera = Camera.main;
        // With a 1200-pixel-high screen the viewport covers 90% of the height, with 5% bars above
        // and below.
        Assert.Equal(0.9f, camera.rect.height, 3);
        Assert.Equal(0.05f, camera.rect.y, 3);
        var active = Run.Rooms.Where(r => r.activeSelf).ToList();
        // Moving the player to y 7.5, out of the first room's view, makes the camera step one cell
        // up to (0, 13) within 0.05 seconds.
        run.Teleport(new Vector2(0, 7.5f), 0.05f);
        Assert.Equal(new Vector2(0, 13), Run.At(camera.gameObject));
        Assert.NotEqual(active, Run.Rooms.Where(r => r.activeSelf));
        // Culling follows the camera: the active pieces are chosen again by their distance from
        // the new centre.
        Assert.All(Run.Rooms, r => Assert.Equal(Vector2.Distance(Run.At(r), new Vector2(0, 13)) <= 30, r.activeSelf));
        camera.GetComponent<CameraShake>().CallCameraShake(0.15f, 0.2f);
        run.Wait(0.05f);
        // The shake moves the camera off its position while it runs and puts it back exactly once
        // it ends.
        Assert.NotEqual(new Vector2(0, 13), Run.At(camera.gameObject));
        run.Wait(0.2f);
        Assert.Equal(new Vector2(0, 13), Run.At(camera.gameObject));
    }

    [Fact]
    public void EnteringARoomColoursItOnTheMapAndRevealsItsNeighbours()
    {
        using var run = new Run(3);
        run.Play();
        // The starting room is marked by a yellow map tile at the origin.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "YellowMap(Clone)" && Run.At(t.gameObject).Equals(Vector2.zero));
        var room = Run.RoomsWith("EnemySpawner")[0];
        // Neighbours are the pieces exactly one cell away: 23 units across or 13 up or down.
        var neighbours = Run.Rooms.Where(r => Vector2.Distance(Run.At(r), Run.At(room)) is 23 or 13).ToList();
        Assert.Contains(neighbours, n => n.transform.Find("Map"));
        // Stepping 3 units left of the room's centre puts the player inside the room.
        run.Teleport(Run.At(room) + new Vector2(-3, 0));
        var shown = Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)") && t.name.Contains("Map")).ToList();
        // Entering paints a red tile over the room; each neighbour loses its Map child and gets a
        // plain Map tile at its position.
        Assert.Contains(shown, t => t.name == "RedMap(Clone)" && Run.At(t.gameObject).Equals(Run.At(room)));
        Assert.All(neighbours, n => Assert.Null(n.transform.Find("Map")));
        Assert.All(neighbours, n => Assert.Contains(shown, t => t.name == "Map(Clone)" && Run.At(t.gameObject).Equals(Run.At(n))));
    }
}
