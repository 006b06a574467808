/*
 * Drives one sludge projectile. Start aims it at the object named "Cyrus" at speed spitSpeed and
 * attaches a line prefab as a child, rotated to the flight direction. Kill removes the line and
 * the projectile when the spit touches the player (after damaging them and shaking the camera),
 * when it touches a Wall-tagged collider, after 5 seconds, or once the creator given to SetCreator
 * no longer exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SludgeSpitDamage : MonoBehaviour
{
    #region Variables

    // References
    private GameObject player;
    private Rigidbody2D rb;
    [SerializeField] private GameObject linePrefab;
    private GameObject line;
    private GameObject creator;

    // Spit Variables
    public float damage;
    public float spitSpeed;

    #endregion

    #region Methods

    [System.Obsolete]
    void Start()
    {
        player = GameObject.Find("Cyrus");
        rb = GetComponent<Rigidbody2D>();
        
        // Movement
        Vector2 direction = (player.transform.position - transform.position).normalized;
        // Velocity is set only once, so the spit flies straight toward the player's position at
        // spawn time and does not home.
        rb.velocity = direction * spitSpeed;

        // Line Movement
        line = Instantiate(linePrefab, transform.position, Quaternion.identity, transform);
        Vector2 velocity = rb.velocity.normalized;
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        line.transform.rotation = Quaternion.Euler(0, 0, angle);

        StartCoroutine(DeathTimer());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerHealth>().health -= damage;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>().CallCameraShake(0.15f, 0.2f);
            Kill();
        }

        if (other.CompareTag("Wall"))
        {
            Kill();
        }
    }

    private IEnumerator DeathTimer()
    {
        yield return new WaitForSeconds(5f); // Wait for 5 seconds
        Kill();
    }

    private void Kill()
    {
        Destroy(line);
        Destroy(gameObject);
    }
    
    public void SetCreator(GameObject slime)
    {
        creator = slime;
    }

    private void Update()
    {
        // Unity's overloaded null check is also true for a destroyed object, so the spit
        // disappears once the sludge that fired it is destroyed.
        if (creator == null)
        {
            Kill();
        }
    }
    #endregion
}
