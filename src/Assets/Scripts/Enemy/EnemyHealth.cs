/*
 * Tracks an enemy's health and reacts to blade hits. Trigger enter or stay with a Blade-tagged
 * collider calls TakeDamage unless the enemy is immune. TakeDamage starts immunity lasting until
 * PlayerAttack.attackDamageEnabled goes false, so each swing lands at most once. If damage is
 * enabled, it rolls a one-in-ten critical, spawns a coloured popup, plays a sound, knocks the
 * enemy away from the player and subtracts the damage. HealthScale raises starting health by depth
 * and difficulty, and takingKnockback is read by movement scripts.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{

    #region Variables

    private PlayerAttack playerAttack;
    private Rigidbody2D rb;

    [Header("---------- Audio Clips ----------")]
    public AudioClip normal;
    public AudioClip crit;

    [Header("---------- Knockback ----------")]
    public bool takingKnockback;
    public float knockbackCooldown;
    public float knockbackForce;

    [Header("---------- Health ----------")]
    public bool isImmune;
    public float health;
    private float baseHealth;

    [Header("---------- Damage Text ----------")]
    [SerializeField] private GameObject damagePopup;
    Color orangeColor = new Color32(219, 171, 14, 255);
    Color redColor = new Color32(229, 55, 53, 255);

    #endregion

    #region Knockback

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Blade") && !isImmune)
        {
            TakeDamage();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Blade") && !isImmune)
        {
            TakeDamage();
        }
    }

    private void TakeDamage()
    {
        GameObject player = GameObject.Find("Cyrus");
        WeaponDamage weaponDamage = player.GetComponentInChildren<WeaponDamage>();
        playerAttack = player.GetComponent<PlayerAttack>();

        // Immunity is started even when no damage will be dealt; if no swing is active,
        // ImmunityTime clears it again before its first yield.
        StartCoroutine(ImmunityTime());
        // Damage and Attack Direction
        if (playerAttack.attackDamageEnabled) // Can only damage during swing animation
        {
            float damageApplied = weaponDamage.attackDamage;

            GameObject popupObject = Instantiate(damagePopup, transform.position, Quaternion.identity);
            TextMeshPro textComponent = popupObject.GetComponent<TextMeshPro>();
            DamagePopup popupScript = popupObject.GetComponent<DamagePopup>();

            int chance = Random.Range(0, 10);
            if (chance == 0)
            {
                textComponent.color = redColor;
                MusicManager.PlaySFX(crit);
                // A critical adds a fifth of the weapon damage, at least 1: damage 10 becomes 12,
                // and damage 3 becomes 4. It also uses 4/3 of the knockback force.
                damageApplied += Mathf.Max(1, damageApplied / 5);
                popupScript.StartPopup(14);
                Knockback(knockbackForce + knockbackForce / 3);
            } else
            {
                textComponent.color = orangeColor;
                MusicManager.PlaySFX(normal);
                popupScript.StartPopup(10);
                Knockback(knockbackForce);
            }

            health -= damageApplied;
            textComponent.text = damageApplied.ToString();
            if (health <= 0)
            {
                // enemiesKilled is a static counter on RoomManager, incremented once here before
                // the enemy is destroyed.
                RoomManager.enemiesKilled++;
                Destroy(gameObject);
            }
        }
    }

    private IEnumerator ImmunityTime()
    {
        isImmune = true;
        while (playerAttack.attackDamageEnabled) // Waits till attack finishes
        {
            yield return null;
        }
        isImmune = false;
    }

    public void HealthScale(int difficulty, int depth)
    {
        // At depth 1 the depth scaling is skipped, so only the difficulty adjustment applies.
        if (depth == 1)
        {
            HealthDifficultyAdjust(difficulty, depth);
            return;
        }

        baseHealth = health;
        // Only a base health of exactly 10 or 7 is scaled; any other value passes unchanged to the
        // difficulty step. Example: 10 at depth 2 becomes 10 × 1.165² ≈ 13.57.
        if(baseHealth == 10)
        {
            health = baseHealth * Mathf.Pow(1.165f, depth);
        }
        else if(baseHealth == 7)
        {
            health = baseHealth * Mathf.Pow(1.14f, depth);
        }

        HealthDifficultyAdjust(difficulty, depth);
    }

    private void HealthDifficultyAdjust(int difficulty, int depth)
    {
        // Difficulty 2 adds a quarter (12 → 15), 4 leaves health as it is, and 6 removes a quarter
        // (12 → 9); any other value changes nothing.
        if (difficulty == 2)
        {
            health += (health / 4);
        }
        else if (difficulty == 4)
        {
            return;
        }
        else if (difficulty == 6)
        {
            health -= (health / 4);
        }
    }

    private void Knockback(float knockbackForce)
    {
        takingKnockback = true;
        rb = gameObject.GetComponent<Rigidbody2D>(); // Gets rb of the enemy hit
        GameObject player = GameObject.Find("Cyrus");

        // Velocity is zeroed first so the impulse replaces the current motion instead of adding to
        // it.
        rb.linearVelocity = Vector2.zero;

        Vector2 knockbackDirection = (transform.position - player.transform.position).normalized;
        rb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);

        // After knockbackCooldown seconds, KnockbackCooldown clears the flag and stops the body,
        // which lets the AI scripts move the enemy again.
        Invoke("KnockbackCooldown", knockbackCooldown); // Can be moved for stun effect too
    }

    private void KnockbackCooldown()
    {
        takingKnockback = false;
        rb.linearVelocity = Vector2.zero;
    }

    #endregion
}
