/*
 * Deals a bat's damage at most once: the first trigger contact with a Player-tagged collider while
 * the hitbox is on subtracts damage from PlayerHealth, shakes the main camera, then disables the
 * hitbox.
 */
using UnityEngine;

public class BatDamage : MonoBehaviour
{

    #region Variables

    public float damage;
    public CircleCollider2D hitbox;

    #endregion

    #region Methods

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && hitbox.enabled == true)
        {
            other.GetComponent<PlayerHealth>().health -= damage;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>().CallCameraShake(0.15f, 0.2f);
            hitbox.enabled = false;
        }
    }

    #endregion
}
