/*
 * Copies the health of the object named "Cyrus" into the slider's value each frame; the Slider
 * clamps that value to its own min and max.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    #region Variables

    public Slider slider;
    private PlayerHealth playerHealth;

    #endregion

    #region Methods

    private void Start()
    {
        playerHealth = GameObject.Find("Cyrus").GetComponent<PlayerHealth>();
    }

    private void Update()
    {
        slider.value = playerHealth.health;
    }

    #endregion
}
