/*
 * Checks how weapons are built and how they fight. AssertStats rebuilds a weapon's damage and
 * speeds from per-hilt and per-material tables plus the blade part's own values, and compares the
 * result with its WeaponDamage. Other tests take weapons from pedestal rooms through
 * Run.TakeWeapon and check the coloured stat comparison, what happens to the dropped weapon, swing
 * damage and crits against a single enemy, and the material weights MaterialChooser leaves in
 * MaterialHolder at several depths.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WeaponTests
{
    // WeaponDamage's tables, by material (Rusty .. Mithril) and by hilt (long hilt, short hilt, long shaft, short shaft).
    static readonly float[] HandleDamage = { 0, 1, 2, 3, 5, 8, 16, 40 }, HandleSpeed = { 0, 0, 1, -1, -1, 1, 0.5f, 3 };
    static readonly float[] BladeDamage = { 0, 2, 2, 4, 7, 14, 28, 62 }, BladeSpeed = { 0, 0, 0.5f, -1, 0, 1.5f, 0.5f, 2 };
    /// <summary>
    /// Indexed by ConstructWeapon.chosenHilt, in the hilt order given above.
    /// </summary>
    static readonly float[] HiltDamage = { 1, 0, 6, 3 }, HiltAttack = { 3, 7, 0, 4 }, HiltSpeed = { -0.5f, 0, -2.5f, -1.5f };

    /// <summary>
    /// Finds the hilt from the parent ConstructWeapon and the handle and blade materials by looking
    /// up their material names in Prefabs.MaterialNames. A name that is not in that list gives -1,
    /// and the table read then throws.
    /// </summary>
    static void AssertStats(WeaponDamage w)
    {
        var construct = w.transform.parent.GetComponent<ConstructWeapon>();
        int hilt = construct.chosenHilt;
        int handle = Array.IndexOf(Prefabs.MaterialNames, construct.handle.GetComponent<SpriteRenderer>().material.name);
        int blade = Array.IndexOf(Prefabs.MaterialNames, w.GetComponent<SpriteRenderer>().material.name);
        var holder = Run.Get<MaterialHolder>("RoomManager");
        // The blade must be an instance from the list for the chosen hilt, and instances carry the
        // "(Clone)" suffix.
        var blades = new[] { holder.lHiltObjects, holder.sHiltObjects, holder.lShaftObjects, holder.sShaftObjects }[hilt];
        Assert.Contains(blades, b => b.name + "(Clone)" == w.name);
        Assert.Equal(holder.handleObjects[hilt].prefab.name + "(Clone)", construct.handle.name);
        var parts = w.GetComponent<global::BladeDamage>();
        // For example, hilt 2 (6) + handle material 3 (3) + a blade part of 5 + blade material 4
        // (7) gives 21.
        Assert.Equal(HiltDamage[hilt] + HandleDamage[handle] + parts.attackDamage + BladeDamage[blade], w.attackDamage);
        Assert.Equal(HiltAttack[hilt] + parts.attackSpeed, w.attackSpeed);
        Assert.Equal(HiltSpeed[hilt] + HandleSpeed[handle] + BladeSpeed[blade] + parts.playerSpeed, w.playerSpeed);
    }

    /// <summary>
    /// Picks the first colour when the held weapon's value is lower, the second when it is higher
    /// and the third when they are equal.
    /// </summary>
    static Color Against(float held, float other) => held < other ? new Color32(0, 145, 34, 255) : held > other ? new Color32(198, 44, 63, 255) : new Color32(50, 76, 91, 255);

    [Fact]
    public void AWeaponsStatsComeFromItsHiltBladeAndMaterialsAndShowColouredAgainstTheHeldOne()
    {
        using var run = new Run(3);
        run.Play();
        var held = run.TakeWeapon(Run.Rooms[0]).GetComponentInChildren<WeaponDamage>();
        var room = Run.RoomsWith("WeaponPedestal")[1];
        run.Teleport(Run.At(room) + new Vector2(-3, 0));
        var weapon = Run.Part(room, "WeaponPedestal").Find("POI/Weapon");
        // The stats panel stays hidden until the player stands on the weapon.
        Assert.False(weapon.Find("StatsBackground").gameObject.activeSelf);
        run.Teleport(Run.At(weapon.gameObject), 0.1f);
        var other = weapon.GetComponentInChildren<WeaponDamage>();
        AssertStats(held);
        AssertStats(other);
        var texts = weapon.Find("StatsBackground").Cast<Transform>().Select(t => t.GetComponent<TMP_Text>()).ToArray();
        Assert.True(texts[0].gameObject.activeInHierarchy);
        // The speed texts show the absolute value doubled; for example, playerSpeed -1.5 shows
        // "3".
        Assert.Equal(new[] { other.attackDamage + "", Mathf.Abs(other.playerSpeed * 2) + "", Mathf.Abs(other.attackSpeed * 2) + "" }, texts.Select(t => t.text));
        Assert.Equal(Against(held.attackDamage, other.attackDamage), texts[0].color);
        Assert.Equal(Against(held.playerSpeed, other.playerSpeed), texts[1].color);
        Assert.Equal(Against(held.attackSpeed, other.attackSpeed), texts[2].color);
        run.Teleport(Run.At(weapon.gameObject) + new Vector2(3, 0));
        Assert.False(texts[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void InteractTakesAWeaponIntoTheHandDroppingTheHeldOneAndSpeedAndSwingFollowIt()
    {
        using var run = new Run(3);
        run.Play();
        // Interact with no weapon nearby picks up nothing.
        run.Do("press Interact", "wait 0.4");
        Assert.Null(Run.Cyrus.GetComponentInChildren<WeaponDamage>());
        var movement = Run.Cyrus.GetComponent<PlayerMovement>();
        var attack = Run.Cyrus.GetComponent<PlayerAttack>();
        // The first pickup has nothing to drop, and the second pedestal's pickup drops the first
        // weapon.
        foreach (var room in new[] { Run.Rooms[0], Run.RoomsWith("WeaponPedestal")[1] })
        {
            var dropped = movement.activeWeapon;
            var stats = run.TakeWeapon(room).GetComponentInChildren<WeaponDamage>();
            Assert.Equal(-1, stats.transform.parent.localScale.x);
            Assert.Equal(9 + stats.playerSpeed, movement.moveSpeed);
            // For example, attackSpeed 7 gives 0.1; attackSpeed 9 would give -0.1, which is raised
            // to the 0.05 floor.
            Assert.Equal(Mathf.Max(0.05f, 0.8f - stats.attackSpeed / 10), attack.totalDuration);
            if (dropped == null) continue;
            // The dropped weapon is unparented, can be picked up again and lies at the weapon
            // holder's position.
            Assert.Null(dropped.transform.parent);
            Assert.True(dropped.GetComponent<BoxCollider2D>().enabled && !dropped.GetComponent<ConstructWeapon>().isHeld);
            Assert.Equal(Run.At(movement.weaponHolder), Run.At(dropped));
        }
    }

    [Fact]
    public void ASwingHitsWithTheWeaponsDamageOnceASwingSometimesCritsAndCountsTheKill()
    {
        using var run = new Run(3);
        run.Play();
        var attack = Run.Cyrus.GetComponent<PlayerAttack>();
        // Without a weapon, Attack reports no swing and no damage window opens.
        Assert.DoesNotContain("swing", run.Do("press Attack"));
        Assert.False(attack.attackDamageEnabled);
        var weapon = run.TakeWeapon(Run.Rooms[0]).GetComponentInChildren<WeaponDamage>();
        run.Teleport(Run.At(Run.RoomsWith("EnemySpawner")[0]) + new Vector2(-3, 0));
        var enemies = Object.FindObjectsOfType<EnemyHealth>();
        // Keeping a single enemy means every popup and hit belongs to it, and 1000 health keeps it
        // alive across many swings.
        foreach (var other in enemies.Skip(1)) Object.Destroy(other.gameObject);
        var enemy = enemies[0];
        enemy.health = 1000;
        // For example, damage 3 gives a crit of 3 + 1 = 4, and damage 20 gives 24.
        float damage = weapon.attackDamage, crit = damage + Mathf.Max(1, damage / 5);
        var seen = new System.Collections.Generic.HashSet<string>();
        while (seen.Count < 2)
        {
            // Fails the loop if damage worth 50 crits has been dealt without both values being
            // seen.
            Assert.True(1000 - enemy.health < 50 * crit, "no crit seen");
            float before = enemy.health;
            // Knockback moves the enemy, so it is placed back in reach before each swing.
            enemy.transform.position = Run.At(Run.Cyrus) + new Vector2(1.5f, 0);
            Assert.Contains("swing", run.Do("press Attack"));
            var status = run.Do("wait 0.1");
            Assert.True(enemy.isImmune && enemy.takingKnockback);
            Assert.True(enemy.transform.position.x > Run.At(Run.Cyrus).x + 1.5f);
            var popup = Object.FindObjectsOfType<DamagePopup>().Last().GetComponent<TMP_Text>();
            bool isCrit = popup.text == crit + "";
            Assert.Contains(popup.text, new[] { damage + "", crit + "" });
            Assert.Contains(isCrit ? "crit" : "hit", status);
            Assert.Equal<Color>(isCrit ? new Color32(229, 55, 53, 255) : new Color32(219, 171, 14, 255), popup.color);
            seen.Add(popup.text);
            // Waiting until the damage window closes and then checking the health drop shows each
            // swing lands exactly one hit.
            run.Until(() => !attack.attackDamageEnabled);
            Assert.Equal(before - float.Parse(popup.text), enemy.health, 3);
            run.Wait(0.5f);
        }
        // Sorted as numbers, the normal value comes before the crit.
        Assert.Equal(new[] { damage + "", crit + "" }, seen.OrderBy(float.Parse));
        enemy.health = 1;
        enemy.transform.position = Run.At(Run.Cyrus) + new Vector2(1.5f, 0);
        run.Do("press Attack", "wait 0.1");
        // One hit at 1 health kills; Unity's == treats the destroyed enemy as null, and the kill
        // counter reads 1.
        Assert.True(enemy == null);
        Assert.Equal(1, RoomManager.enemiesKilled);
    }

    [Fact]
    public void MaterialWeightsFollowTheirCurvesForTheDepth()
    {
        using var run = new Run();
        run.Play();
        var holder = Run.Get<MaterialHolder>("RoomManager");
        // An instantiated handle prefab supplies a MaterialChooser. Weights sets the depth, runs
        // the chooser, and reads positiveMaterials for depths above 10 and negativeMaterials
        // otherwise.
        var chooser = Object.Instantiate(run.Session.Prefabs.Handles[0].prefab).GetComponent<MaterialChooser>();
        float[] Weights(int depth)
        {
            holder.currentDepth = depth;
            chooser.Run();
            var list = depth > 10 ? holder.positiveMaterials : holder.negativeMaterials;
            // The material the chooser applied must be one with a positive weight at that depth.
            Assert.Contains(list, m => m.weight > 0 && m.material == chooser.GetComponent<SpriteRenderer>().material);
            // Weights are rounded to two decimals so the exact curve values can be compared.
            return list.Select(m => (float)Math.Round(m.weight, 2)).ToArray();
        }
        Assert.Equal(new[] { 100, 40, 0.5f, 0.1f, 0, 0, 0, 0 }, Weights(1));
        Assert.Equal(new[] { 77.5f, 45, 17.9f, 14.22f, 7.04f, 2, 0, 0 }, Weights(6));
        Assert.Equal(new[] { 0, 10, 20, 20, 36.91f, 40, 17.76f, 5.21f }, Weights(21));
        // Only index 4 is checked at depth 26.
        Assert.Equal(30, Weights(26)[4]);
    }
}
