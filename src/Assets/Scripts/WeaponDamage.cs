/*
 * Computes a weapon's damage, attack speed and player-speed stats, and applies them to the player
 * while the weapon is held. ConstructWeapon calls Run once both materials are chosen. Run finds
 * the weapon root, its handle, the player object and the player's components. UpdateStats then
 * adds the handle material, hilt type, blade material and BladeDamage bonuses to the inspector
 * starting values. Each frame, Update fills the stats window texts once it can find them. It then
 * either pushes the stats into PlayerMovement and PlayerAttack when held, or colors each text by
 * comparing it with the weapon the player carries.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDamage : MonoBehaviour
{
    private SpriteRenderer bladeMaterial;
    private SpriteRenderer handleMaterial;
    private ConstructWeapon constructWeapon;
    private PlayerAttack playerAttack;
    private PlayerMovement playerMovement;
    private BladeDamage bladeDamage;
    private GameObject player;
    private TextMeshPro damageText;
    private TextMeshPro playerSpeedText;
    private TextMeshPro attackSpeedText;
    /// <summary>
    /// Text colors: green when this weapon's value is higher than the carried weapon's, red when
    /// lower, blue when equal.
    /// </summary>
    private Color green = new Color32(0, 145, 34, 255);
    private Color red = new Color32(198, 44, 63, 255);
    private Color blue = new Color32(50, 76, 91, 255);
    /// <summary>
    /// Set once the texts have been filled, so they are written only on the first successful frame.
    /// </summary>
    private bool changedWeaponStats = false;
    [Header("Weapon Stats")]
    public float attackDamage;
    public float attackSpeed;
    public float playerSpeed;

    /// <summary>
    /// Reused for the handle, then the blade. The blade switch overwrites them, but a blade
    /// material that matches no case keeps the handle's values.
    /// </summary>
    private float materialAttackDamageModifier;
    private float materialPlayerSpeedModifier;

    public void Run()
    {
        // Expects the blade to be a direct child of the ConstructWeapon object, as its Start
        // arranges.
        GameObject weaponHandle = this.gameObject.transform.parent.gameObject;
        constructWeapon = weaponHandle.GetComponent<ConstructWeapon>();
        handleMaterial = constructWeapon.handle.GetComponentInChildren<SpriteRenderer>();
        bladeMaterial = this.gameObject.GetComponent<SpriteRenderer>();
        bladeDamage = this.gameObject.GetComponent<BladeDamage>();
        player = GameObject.Find("Cyrus");
        playerAttack = player.GetComponent<PlayerAttack>();
        playerMovement = player.GetComponent<PlayerMovement>();

        UpdateStats();
    }

    private void UpdateStats()
    {
        // Unity appends " (Instance)" to the name of a renderer's own material copy, so the suffix
        // is removed before matching asset names.
        switch (handleMaterial.material.name.Replace(" (Instance)", ""))
        {
            case "Rusty":
                materialAttackDamageModifier = 0;
                materialPlayerSpeedModifier = 0;
                break;
            case "PigIron":
                materialAttackDamageModifier = 1;
                materialPlayerSpeedModifier = 0;
                break;
            case "Bone":
                materialAttackDamageModifier = 2;
                materialPlayerSpeedModifier = 1;
                break;
            case "Bronze":
                materialAttackDamageModifier = 3;
                materialPlayerSpeedModifier = -1;
                break;
            case "Steel":
                materialAttackDamageModifier = 5;
                materialPlayerSpeedModifier = -1;
                break;
            case "Cobalt":
                materialAttackDamageModifier = 8;
                materialPlayerSpeedModifier = 1;
                break;
            case "Peridot":
                materialAttackDamageModifier = 16;
                materialPlayerSpeedModifier = 0.5f;
                break;
            case "Mithril":
                materialAttackDamageModifier = 40;
                materialPlayerSpeedModifier = 3;
                break;
        }

        // The hilt type adds base stats on top of the handle material. Example: type 2 with a
        // Steel handle adds 6+5 = 11 damage, no attack speed and -1-2.5 = -3.5 player speed.
        switch (constructWeapon.chosenHilt)
        {
            case 0:
                attackDamage += 1+materialAttackDamageModifier;
                attackSpeed += 3;
                playerSpeed += materialPlayerSpeedModifier - 0.5f;
                break;
            case 1:
                attackDamage += materialAttackDamageModifier;
                attackSpeed += 7;
                playerSpeed += materialPlayerSpeedModifier;
                break;
            case 2:
                attackDamage += 6+materialAttackDamageModifier;
                playerSpeed += materialPlayerSpeedModifier-2.5f;
                break;
            case 3:
                attackDamage += 3+materialAttackDamageModifier;
                attackSpeed += 4;
                playerSpeed += materialPlayerSpeedModifier-1.5f;
                break;
        }

        switch (bladeMaterial.material.name.Replace(" (Instance)", ""))
        {
            case "Rusty":
                materialAttackDamageModifier = 0;
                materialPlayerSpeedModifier = 0;
                break;
            case "PigIron":
                materialAttackDamageModifier = 2;
                materialPlayerSpeedModifier = 0;
                break;
            case "Bone":
                materialAttackDamageModifier = 2;
                materialPlayerSpeedModifier = 0.5f;
                break;
            case "Bronze":
                materialAttackDamageModifier = 4;
                materialPlayerSpeedModifier = -1;
                break;
            case "Steel":
                materialAttackDamageModifier = 7;
                materialPlayerSpeedModifier = 0;
                break;
            case "Cobalt":
                materialAttackDamageModifier = 14;
                materialPlayerSpeedModifier = 1.5f;
                break;
            case "Peridot":
                materialAttackDamageModifier = 28;
                materialPlayerSpeedModifier = 0.5f;
                break;
            case "Mithril":
                materialAttackDamageModifier = 62;
                materialPlayerSpeedModifier = 2;
                break;
        }

        // The blade material bonuses and the blade prefab's own BladeDamage values complete the
        // totals.
        attackDamage += (bladeDamage.attackDamage + materialAttackDamageModifier);
        attackSpeed += (bladeDamage.attackSpeed);
        playerSpeed += (materialPlayerSpeedModifier + bladeDamage.playerSpeed);
    }

    private void Update()
    {
        if (changedWeaponStats == false)
        {
            // Looked up every frame until the texts are found; they sit under the weapon root's
            // StatsBackground.
            damageText = transform.parent.Find("StatsBackground/DamageText").GetComponent<TextMeshPro>();
            playerSpeedText = transform.parent.Find("StatsBackground/PlayerSpeedText").GetComponent<TextMeshPro>();
            attackSpeedText = transform.parent.Find("StatsBackground/AttackSpeedText").GetComponent<TextMeshPro>();
            if (damageText != null && playerSpeedText != null)
            {
                damageText.text = attackDamage + "";
                // Speeds are shown doubled and as absolute values, so a playerSpeed of -3.5
                // displays as 7.
                playerSpeedText.text = Mathf.Abs(playerSpeed * 2f) + "";
                attackSpeedText.text = Mathf.Abs(attackSpeed * 2f) + "";
                changedWeaponStats = true;
            }
        }
        if (constructWeapon.isHeld == true)
        {
            // Move speed is a base of 9 plus playerSpeed. Attack duration drops by 0.1 per point
            // of attackSpeed, so 7 gives 0.1, and it is floored at 0.05, so 8 or more gives 0.05.
            playerMovement.moveSpeed = 9+playerSpeed;
            playerAttack.totalDuration = Mathf.Max(0.05f, 0.8f - (attackSpeed / 10));
        }
        else
        {
            // The first WeaponDamage on the player or its children counts as the carried weapon;
            // if there is none, the text colors are left unchanged.
            WeaponDamage heldWeapon = player.transform.GetComponentInChildren<WeaponDamage>();
            if (heldWeapon != null)
            {
                if (heldWeapon.attackDamage < attackDamage)
                {
                    damageText.color = green;
                }
                else if (heldWeapon.attackDamage > attackDamage)
                {
                    damageText.color = red;
                }
                else
                {
                    damageText.color = blue;
                }

                // As with damage, a higher player speed or attack speed counts as better and shows
                // green.
                if (heldWeapon.playerSpeed < playerSpeed)
                {
                    playerSpeedText.color = green;
                }
                else if (heldWeapon.playerSpeed > playerSpeed)
                {
                    playerSpeedText.color = red;
                }
                else
                {
                    playerSpeedText.color = blue;
                }

                if (heldWeapon.attackSpeed < attackSpeed)
                {
                    attackSpeedText.color = green;
                }
                else if (heldWeapon.attackSpeed > attackSpeed)
                {
                    attackSpeedText.color = red;
                }
                else
                {
                    attackSpeedText.color = blue;
                }
            }
        }
    }
}
