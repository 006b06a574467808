/*
 * Controls a vampire that stays idle until Run is called, then wanders between random points near
 * roomCenter and periodically turns into a bat. FixedUpdate picks a target within 10 units
 * horizontally and from 4 below to 5 above the centre. It moves toward that target unless
 * knockback is active and picks a new one on arrival. Update counts batTimer down and pushes it
 * back 0.75 s once per immunity window. When the timer expires, SpawnBat hides the sprite and
 * collider, spawns the bat prefab, and restores both only after that object is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;

public class VampireAI : MonoBehaviour
{
    #region Variables

    // References
    [SerializeField] private GameObject bat;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private BoxCollider2D boxCollider2D;
    [SerializeField] private EnemyHealth enemyHealth;
    private float moveSpeed = 5f;

    // Default
    private bool active;
    private bool batActive;
    private bool movingToPosition;

    // Behavior
    public Vector2 roomCenter;
    private Vector3 targetPosition;
    public float batTimer;
    private bool addingTime = false;

    #endregion

    #region Methods
    public void Run()
    {
        active = true; // Important that this happens first
        ResetBatTimer();
    }

    private void FixedUpdate()
    {
        if (active == false) { return; }

        // Movement
        if (movingToPosition == false && batActive == false)
        {
            movingToPosition = true;
            // z is copied from the current position so MoveTowards moves only in the x-y plane.
            targetPosition = new Vector3(Random.Range(roomCenter.x - 10f, roomCenter.x + 10f), Random.Range(roomCenter.y - 4f, roomCenter.y + 5f), transform.position.z);
        }

        if (movingToPosition == true && batActive == false && enemyHealth.takingKnockback == false)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                movingToPosition = false;
            }
        }
    }

    private void Update()
    {
        // While a bat is out, the timer is frozen; it was already reset with a new random value
        // when the bat launched.
        if (active == false || batActive == true) { return; }

        if (enemyHealth.isImmune == true && addingTime == false) // When attacked the vampire irritated later in attack time
        {
            AddTime(0.75f);
        }
        else if (enemyHealth.isImmune == false)
        {
            addingTime = false;
        }

        batTimer -= Time.deltaTime;

        if (batTimer <= 0)
        {
            StartCoroutine(SpawnBat());
            ResetBatTimer();
        }
    }

    private IEnumerator SpawnBat()
    {
        batActive = true;
        spriteRenderer.enabled = false;
        boxCollider2D.enabled = false;
        GameObject batObject = Instantiate(bat, transform.position, Quaternion.identity); // Spawn in bat
        // Destroyed objects compare equal to null in Unity, so this loop ends when BatAI destroys
        // the bat after it gets home.
        while (batObject != null) // Wait until the bat returns
        {
            yield return null;
        }
        batActive = false;
        spriteRenderer.enabled = true;
        boxCollider2D.enabled = true;
    }

    public void AddTime(float time) // Adds time when shot by player
    {
        addingTime = true;
        batTimer += time;
    }

    private void ResetBatTimer() // Sets a random bat timer
    {
        batTimer = Random.Range(6f, 9f); // Min and Max Bat time
    }
    #endregion
}
