/*
 * Watches player health and acts the first time it reaches zero or below. It sets the static
 * isDead flag, freezes game time and zooms the camera named "GameCamera" onto the death spot.
 * Because timeScale is 0, the zoom runs on unscaled time. When the zoom completes, the death
 * screen is shown and mainMenuButton gets UI focus a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerHealth : MonoBehaviour
{
    #region Variables

    public float health;
    public static bool isDead;

    private Camera mainCamera;

    public float zoomAmount;
    public float zoomSpeed;
    private Vector3 deathPosition;

    [SerializeField] private GameObject DeathScreen;
    [SerializeField] private GameObject mainMenuButton;
    #endregion

    #region Methods

    private void Awake()
    {
        // isDead is static and read by other scripts, so it is cleared here for each new player
        // instance.
        isDead = false;
        mainCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
    }

    private void Update()
    {
        if (health <= 0 && !isDead)
        {
            isDead = true;
            Time.timeScale = 0;
            deathPosition = transform.position;
            StartCoroutine(ZoomIn());
        }
    }

    private IEnumerator ZoomIn()
    {
        float initialSize = mainCamera.orthographicSize;
        Vector3 initialPosition = mainCamera.transform.position;
        Vector3 targetPosition = deathPosition;
        targetPosition.z = initialPosition.z;
        while (mainCamera.orthographicSize > initialSize - zoomAmount)
        {
            mainCamera.orthographicSize -= zoomSpeed * Time.unscaledDeltaTime;
            // Position follows zoom progress: with zoomAmount 2, shrinking the size by 1 moves the
            // camera halfway to the death spot.
            mainCamera.transform.position = Vector3.Lerp(initialPosition, targetPosition, (initialSize - mainCamera.orthographicSize) / zoomAmount);
            yield return null;
        }
        mainCamera.orthographicSize = initialSize - zoomAmount;
        mainCamera.transform.position = targetPosition;

        DeathScreen.SetActive(true);
        StartCoroutine(SelectButton());
    }

    private IEnumerator SelectButton()
    {
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(mainMenuButton);
    }

    #endregion
}
