// The game's prefabs and assets, built in code as Unity keeps them in its asset files. Art is blank:
// plain objects without sprites. Cells are 23 by 13; openings index 0 N, 1 E, 2 S, 3 W.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using static Make;

/// <summary>
/// Build fills the public fields that Scenes later wires into components, so they hold nothing
/// until the constructor's Host.BuildAssets call has run Build. Within Build, RedMap and Ghost are
/// made before any Cell, because every room's art generator points at RedMap and every spawn point
/// points at Ghost.
/// </summary>
public class Prefabs
{
    /// <summary>
    /// Index d is an opening number and also bit d of a cell's mask, so Directions[d] scaled by
    /// half a cell gives that side's offset, for example d 1 gives (1, 0), the east side.
    /// </summary>
    static readonly Vector2[] Directions = { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
    /// <summary>
    /// The order matches the rows of both curve tables: MaterialList pairs Materials[i] with row i,
    /// so eight names need eight rows.
    /// </summary>
    public static readonly string[] MaterialNames = { "Rusty", "PigIron", "Bone", "Bronze", "Steel", "Cobalt", "Peridot", "Mithril" };

    // Weight curves, one row a material: start and end weight, exponential start and end depth, fade-out weight,
    // does inverse (1), interval.
    static readonly int[,] NegativeCurves =
    {
        { 100, 10, 1, 11, 10, 0, 0 }, { 40, 60, 1, 11, 60, 0, 0 }, { 10, 50, 2, 11, 50, 0, 0 }, { 10, 40, 3, 11, 40, 0, 0 },
        { 5, 30, 4, 11, 30, 0, 0 }, { 2, 20, 6, 11, 20, 0, 0 }, { 1, 5, 9, 11, 5, 0, 0 }, { 0, 0, 11, 12, 0, 0, 0 },
    };
    /// <summary>
    /// Same column layout as the negative table; only row 4, Steel, sets the inverse flag to 1 and
    /// gives an interval of 5.
    /// </summary>
    static readonly int[,] PositiveCurves =
    {
        { 10, 0, 11, 20, 0, 0, 0 }, { 60, 10, 11, 20, 10, 0, 0 }, { 50, 20, 11, 20, 20, 0, 0 }, { 40, 20, 11, 20, 20, 0, 0 },
        { 30, 40, 11, 20, 30, 1, 5 }, { 20, 40, 11, 20, 40, 0, 0 }, { 5, 30, 11, 25, 30, 0, 0 }, { 1, 20, 13, 30, 20, 0, 0 },
    };

    /// <summary>
    /// Lengths are in seconds, and AudioSource.isPlaying uses them, so a clip that is not looping
    /// drops out of the status line once its length has passed, the intro after 8 seconds.
    /// </summary>
    public readonly AudioClip Intro = Sound("intro", 8), Lobby = Sound("lobby", 30), GameMusic = Sound("game", 60),
        Swing = Sound("swing", 0.3f), Hit = Sound("hit", 0.3f), Crit = Sound("crit", 0.3f), Hurt = Sound("playerDamage", 0.3f);
    /// <summary>
    /// One mixer for the whole run: both scenes' options menus hand it to SettingSaver, and
    /// Session.Status reads its Music and SFX groups.
    /// </summary>
    public readonly AudioMixer Mixer = new AudioMixer();
    /// <summary>
    /// One Material per name is made once, so the positive and negative lists from every
    /// MaterialList call share the same Material objects.
    /// </summary>
    public readonly Material[] Materials = MaterialNames.Select(n => new Material { name = n }).ToArray();
    public GameObject Ghost, Floor, Sludge, Vampire, Pedestal, Staircase, HealthPedestal, RedMap;
    public GameObject[] Spawners;
    public readonly List<GameObject> Cells = new();
    public List<HandleObjectData> Handles;
    public GameObject[] LongHilts, ShortHilts, LongShafts, ShortShafts;

    public Prefabs() => Host.BuildAssets(Build);

    static AudioClip Sound(string name, float length) => new AudioClip { name = name, length = length };
    public static AnimationClip Anim(string name, float length, params (string, float)[] events) => new AnimationClip { name = name, length = length, events = events };
    /// <summary>
    /// Tests bit d of the mask: mask 0b0101 has bits 0 and 2 set, so it opens north and south.
    /// </summary>
    static bool Opens(int mask, int d) => (mask >> d & 1) == 1;

    public List<MaterialData> MaterialList(bool positive)
    {
        var curves = positive ? PositiveCurves : NegativeCurves;
        // Builds a new list on each call; doesInverse is true only where column 5 holds 1.
        return Materials.Select((m, i) => new MaterialData
        {
            material = m, startValue = curves[i, 0], endValue = curves[i, 1], exponentialStart = curves[i, 2], exponentialEnd = curves[i, 3],
            fadeOutValue = curves[i, 4], doesInverse = curves[i, 5] == 1, intervalValue = curves[i, 6],
        }).ToList();
    }

    void Build()
    {
        RedMap = Go("RedMap");
        Ghost = Go("GhostRoom");
        var ghostRoom = Ghost.Add<GhostRoom>();
        // The four door probes sit at 12.5 across and 7.5 up or down, just past the walls' outer
        // edges at 11.5 and 6.5, and each one carries its direction index.
        for (int d = 0; d < 4; d++)
            Go("DoorProbe", Ghost, Directions[d].x * 12.5f, Directions[d].y * 7.5f).Add<GhostRoomDoorCollision>("direction", d, "ghostRoom", ghostRoom);
        // Masks 1 to 15 are every non-empty set of openings, and the letters follow bit order, so
        // mask 11 (0b1011) becomes "RoomNEW"; mask 0 is left out.
        var rooms = Enumerable.Range(1, 15).Select(m => Cell("Room" + string.Concat("NESW".Where((_, d) => Opens(m, d))), m, true)).ToArray();
        Set(ghostRoom, "EndRooms", rooms);
        // Leaves out the four rooms with one opening (masks 1, 2, 4 and 8), so 11 of the 15 rooms
        // are listed; the one-opening rooms appear only in EndRooms.
        Set(ghostRoom, "Rooms", rooms.Where(r => r.GetComponent<RoomData>().openings.Count(o => o) >= 2).ToArray());
        // Hallways pass room false, so they get no expanders and no art generator.
        Set(ghostRoom, "Hallways", new[] { Cell("HallwayNS", 0b0101, false), Cell("HallwayEW", 0b1010, false) });
        // Mask 0 gives a cell with walls but no doors and no spawn points.
        Set(ghostRoom, "blockedHallwayFixer", Cell("BlockedHallway", 0, false));
        Floor = Go("Floor");

        var popup = Go("DamagePopup");
        popup.Add<DamagePopup>("damageText", popup.Add<TextMeshPro>());
        var spit = Go("SludgeSpit");
        spit.Add<Rigidbody2D>();
        spit.Add<CircleCollider2D>("radius", 0.25f);
        spit.Add<SludgeSpitDamage>("linePrefab", Go("SpitLine"), "damage", 10, "spitSpeed", 7);
        Sludge = Go("Sludge");
        Sludge.Add<Rigidbody2D>();
        Sludge.Box(1, 0.8f);
        // With no state set, the Animator plays its first clip, so the sludge starts in
        // SlimeWalking; the SpitBoolean event at 0.5 fires 0.3 s into the 0.6 s spit clip.
        var animator = Sludge.Add<Animator>("clips", new[] { Anim("SlimeWalking", 1), Anim("SlimeSpit", 0.6f, ("SpitBoolean", 0.5f)) });
        Sludge.Add<SludgeAI>("enemyHealth", EnemyHealth(Sludge, 10, popup), "spit", spit, "animator", animator, "moveSpeed", 1.5f);

        var line = Go("BatLine");
        Go("RedLine", line);
        var bat = Go("Bat");
        var batDamage = bat.Add<BatDamage>("damage", 15, "hitbox", bat.Add<CircleCollider2D>("radius", 0.4f));
        bat.Add<BatAI>("warning", Go("Warning"), "batDamage", batDamage, "spriteRenderer", bat.Add<SpriteRenderer>(), "linePrefab", line, "moveSpeed", 12);
        Vampire = Go("Vampire");
        Vampire.Add<Rigidbody2D>();
        Vampire.Add<VampireAI>("bat", bat, "spriteRenderer", Vampire.Add<SpriteRenderer>(), "boxCollider2D", Vampire.Box(1, 1.2f),
            "enemyHealth", EnemyHealth(Vampire, 7, popup));
        // Difficulties 2, 4 and 6 give spawners with 1, 2 and 3 groups.
        Spawners = new[] { Spawner(2), Spawner(4), Spawner(6) };

        var weaponPoi = NonSpawner("WeaponPedestal", "YellowMap", out Pedestal);
        var weapon = Go("Weapon", weaponPoi, tag: "Weapon");
        var blade = Go("Blade", weapon, tag: "Blade");
        blade.transform.rotation = Quaternion.Euler(0, 0, 180);   // the blade's art points the other way
        blade.Box(1, 0.5f);
        // The stats window starts inactive, 1.5 above the weapon; Session.Status finds it by the
        // name StatsBackground.
        var stats = Go("StatsBackground", weapon, 0, 1.5f, active: false);
        foreach (var text in new[] { "DamageText", "PlayerSpeedText", "AttackSpeedText" }) Go(text, stats).Add<TextMeshPro>();
        weapon.Add<ConstructWeapon>("statsWindow", stats, "hitbox", blade);
        weapon.Box(1, 1);
        // NonSpawner returns the hidden POI, which becomes the parent, and hands back the root
        // through its out parameter, which fills the Staircase field.
        Go("Stairs", NonSpawner("Staircase", "GreenMap", out Staircase), tag: "Staircase").Box(1.5f, 1.5f);
        Go("HealthPotion", NonSpawner("HealthPedestal", "PinkMap", out HealthPedestal), tag: "HealthPotion").Box(1, 1);

        // The handles come in this order: LongHilt, ShortHilt, LongShaft, ShortShaft. Each is
        // paired with its own negative x offset.
        Handles = new[] { ("LongHilt", -0.3f), ("ShortHilt", -0.2f), ("LongShaft", -0.9f), ("ShortShaft", -0.6f) }
            .Select(h => new HandleObjectData { prefab = Part(h.Item1), xOffset = h.Item2 }).ToList();
        // The arguments to Blade are damage, attack speed, player speed and length, so the
        // Greatsword has 5 damage, -1 attack speed and -0.5 player speed.
        LongHilts = new[] { Blade("Longsword", 3, 1, 0, 1.5f), Blade("Greatsword", 5, -1, -0.5f, 2) };
        ShortHilts = new[] { Blade("Dagger", 1, 2, 0.5f, 0.6f), Blade("Shortsword", 2, 1, 0, 0.9f) };
        LongShafts = new[] { Blade("Spear", 2, 1, 0, 0.8f), Blade("Halberd", 4, -1, -0.5f, 1.2f) };
        ShortShafts = new[] { Blade("Mace", 3, 0, 0, 0.6f), Blade("Axe", 4, 0, -0.5f, 0.7f) };
    }

    // A room, hallway or blocked hallway: boundaries, walls, a door and a spawn point at each opening
    // (the spawn point at the neighbour's centre), and its map tile; rooms carry their art generator.
    GameObject Cell(string name, int mask, bool room)
    {
        var cell = Go(name);
        Cells.Add(cell);
        // Turns the mask into four flags indexed like Directions, so mask 0b1010 gives false,
        // true, false, true.
        cell.Add<RoomData>("openings", Enumerable.Range(0, 4).Select(d => Opens(mask, d)).ToArray());
        Go("RoomBoundaries", cell, tag: "RoomBoundaries").Box(22, 12);
        for (int d = 0; d < 4; d++)
        {
            var (x, y) = (Directions[d].x, Directions[d].y);
            // Walls are 0.5 thick and centred at 11.25 or 6.25, so their outer edges reach 11.5
            // and 6.5, half of the 23 by 13 cell; north and south walls run the full 23 across.
            Go("Wall", cell, x * 11.25f, y * 6.25f, "Wall").Box(x == 0 ? 23 : 0.5f, x == 0 ? 0.5f : 13);
            if (!Opens(mask, d)) continue;
            // Doors sit inset from the walls and overlap them, and only on open sides because of
            // the continue above.
            Go("Door", cell, x * 10.75f, y * 5.75f, "Door").Add<DoorDestroy>().gameObject.Box(x == 0 ? 2 : 1.5f, x == 0 ? 1.5f : 2);
            // A spawn point sits one whole cell step away, at 23 across or 13 up or down, which is
            // the centre of the neighbouring cell.
            Go("SpawnPoint", cell, x * 23, y * 13).Add<SpawnPoint>("ghostRoom", Ghost).gameObject.Box(0.5f, 0.5f);
        }
        var map = Go("Map", cell, active: false);
        // Hallways and the blocked hallway stop here with the map tile but no expanders or art
        // generator.
        if (!room) return cell;
        var expanders = Go("Expanders", cell, active: false);
        // Expanders sit at 12.5 and 7.5, just outside the walls' outer edges, one on every side
        // whether or not it is open.
        foreach (var v in Directions) Go("MapExpander", expanders, v.x * 12.5f, v.y * 7.5f).Add<MapExpander>().gameObject.Box(0.5f, 0.5f);
        cell.Add<RoomArtGenerator>("torchFlames", Go("TorchFlames", cell, active: false), "pinkTorchFlames", Go("PinkTorchFlames", cell, active: false),
            "yellowTorchFlames", Go("YellowTorchFlames", cell, active: false), "greenTorchFlames", Go("GreenTorchFlames", cell, active: false),
            "mapWalls", map, "expanders", expanders, "enemyRoomColor", RedMap);
        return cell;
    }

    EnemyHealth EnemyHealth(GameObject enemy, float health, GameObject popup) => enemy.Add<EnemyHealth>("normal", Hit, "crit", Crit,
        "knockbackCooldown", 0.2f, "knockbackForce", 6, "health", health, "damagePopup", popup);

    // Enemies in groups of two: difficulty / 2 groups in columns (vertical) or rows (horizontal).
    GameObject Spawner(int difficulty)
    {
        var spawner = Go("EnemySpawner" + difficulty);
        int n = difficulty / 2;
        var vertical = new List<Group>();
        var horizontal = new List<Group>();
        for (int g = 0; g < n; g++)
        {
            // The offset k centres the groups on zero: n 3 gives k of -1, 0 and 1, so x is -5, 0
            // and 5; n 2 gives k of -0.5 and 0.5, so x is -2.5 and 2.5.
            float k = g - (n - 1) / 2f;
            // A vertical group is a pair at the same x, one at y 3 and one at y -3.
            vertical.Add(new Group { spawnPositions = new() { Go("Spawn", spawner, k * 5, 3), Go("Spawn", spawner, k * 5, -3) } });
            // A horizontal group is a pair at x -6 and x 6, spaced 3 apart in y.
            horizontal.Add(new Group { spawnPositions = new() { Go("Spawn", spawner, -6, k * 3), Go("Spawn", spawner, 6, k * 3) } });
        }
        spawner.Add<EnemySpawnerCollider>("verticalGroup", vertical, "horizontalGroup", horizontal, "boxCollider2D", spawner.Box(20, 10),
            "gates", Go("Gates", spawner, active: false), "roomDifficulty", difficulty);
        return spawner;
    }

    // A pedestal, staircase or health pedestal: its point of interest appears when the player enters.
    GameObject NonSpawner(string name, string mapColor, out GameObject root)
    {
        root = Go(name);
        var poi = Go("POI", root, active: false);
        // The trigger box is 20 by 10, the same size as an enemy spawner's box, and the map colour
        // object is made as a separate root object.
        root.Add<NonSpawnerCollider>("mapColor", Go(mapColor), "POI", poi, "boxCollider2D", root.Box(20, 10), "blockades", Go("Blockades", root, active: false));
        return poi;
    }

    /// <summary>
    /// Every weapon part gets a SpriteRenderer, whose material name Session.Describe reports, and a
    /// MaterialChooser.
    /// </summary>
    static GameObject Part(string name)
    {
        var part = Go(name);
        part.Add<SpriteRenderer>();
        part.Add<MaterialChooser>();
        return part;
    }

    static GameObject Blade(string name, float damage, float attackSpeed, float playerSpeed, float length)
    {
        var blade = Part(name);
        blade.Add<BladeDamage>("attackDamage", damage, "attackSpeed", attackSpeed, "playerSpeed", playerSpeed, "length", length);
        blade.Add<WeaponDamage>();
        return blade;
    }
}
