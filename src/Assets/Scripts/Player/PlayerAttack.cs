using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;

public class PlayerAttack : MonoBehaviour
{
    #region ~ Attack Wiki

    // 1. Right Click Input
    // 2. 1/2 PI Radians of Attack
    // 3. Knockback on first contact

    #endregion

    #region Variables

    // Input
    private InputSystem_Actions inputActions;
    private InputAction attack;

    [Header("---------- Audio Clips ----------")]
    public AudioClip swing;

    // Scripts
    [Header("---------- Scripts ----------")]
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private PlayerRotate playerRotate;

    // Attack Animation
    [Header("---------- Weapon Variables ----------")]
    public float maxSpeedDuration = 0.2f;
    public float totalDuration = 0.5f;
    public float exponentialSpeed = 2;
    public int attackDegrees;
    private bool isAttacking;

    // Damage
    public bool attackDamageEnabled;

    #endregion

    private void Awake()
    {
        inputActions = new InputSystem_Actions();
    }

    private void OnEnable()
    {
        attack = inputActions.Player.Attack;
        attack.Enable();

        attack.performed += _ => StartCoroutine(Attack());
    }

    private void OnDisable()
    {
        attack.Disable();
    }

    private IEnumerator Attack()
    {
        // Presses during a swing or its return are dropped, not queued.
        if (playerMovement.activeWeapon == null || isAttacking) // Do nothing if no weapon is there or is already attacking
        {
            yield break;
        }

        isAttacking = true;
        playerRotate.disableRotate = true; // Disables mouse rotations
        // EnemyHealth only deals damage and keeps an enemy immune while this flag is true, so the
        // damage window is the swing phase only.
        attackDamageEnabled = true; // Allows for damage dealt to the enemy

        Transform weaponTransform = playerMovement.activeWeapon.transform;
        MusicManager.PlaySFX(swing);

        // The sign follows facing: localScale.x 1 swings to −attackDegrees, and −1 swings to
        // +attackDegrees.
        float targetRotation = attackDegrees * -transform.localScale.x; // Swing based on the direction of player. Should be pi/2

        // Swing Attack
        float elapsedTime = 0f;
        while (elapsedTime < totalDuration) // Total swing time
        {
            elapsedTime += Time.deltaTime;

            // Fast acceleration and deceleration
            float halfCurve;
            // With 0.2 and exponent 2, 0.1 s gives 0.25 of the angle. From 0.2 s to totalDuration
            // the blade holds at full angle.
            if (elapsedTime < maxSpeedDuration)
            {
                halfCurve = Mathf.Pow(elapsedTime / maxSpeedDuration, exponentialSpeed); // Fast Acceleration
            } else
            {
                halfCurve = 1; // Fast Deceleration
            }

            float swingRotation = Mathf.LerpAngle(0, targetRotation, halfCurve);
            // Sets absolute world rotation, not an offset from the current one.
            weaponTransform.rotation = Quaternion.Euler(0, 0, swingRotation);

            yield return null;
        }
        // Snaps to the exact end angle, since the last frame rarely lands on it.
        weaponTransform.rotation = Quaternion.Euler(0, 0, targetRotation);

        // Revert the Position
        attackDamageEnabled = false; // Deletes the damage window

        elapsedTime = 0f;
        // The return takes 60% of totalDuration: 0.3 s at the default 0.5.
        while (elapsedTime < totalDuration * 0.6f) // Return to Neutral
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / (totalDuration * 0.6f);
            float revertRotation = Mathf.LerpAngle(targetRotation, 0f, t);
            weaponTransform.rotation = Quaternion.Euler(0, 0, revertRotation);
            yield return null;
        }
        weaponTransform.rotation = Quaternion.Euler(0, 0, 0);

        // Rotation and new attacks resume only after the return, 0.8 s per attack by default.
        playerRotate.disableRotate = false; // Reenable Rotation
        isAttacking = false; // Reenable Attacks
    }
}
