/*
 * Each frame, faces the player left or right by setting the sign of its x scale from the look
 * stick, move axis or mouse, as saved preferences choose, and mirrors the stamina bar to match. It
 * then steps the main camera a fixed distance when the player gets far enough from it, and after
 * each step asks DynamicCulling to refresh active rooms once RoomManager reports the player
 * loaded.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerRotate : MonoBehaviour
{
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private DynamicCulling dynamicCulling;
    [SerializeField] private RoomManager roomManager;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private Transform staminaBar;
    public bool disableRotate;

    void Update()
    {
        //This is placed here because of perceived end game glitch
        var currentScale = transform.localScale;

        // Skipped while the player is dead or the game is paused at time scale zero, so the camera
        // stays put too.
        if (!PlayerHealth.isDead && Time.timeScale != 0)
        {
            if (!disableRotate)
            {
                // A saved MouseDisabled of 1 picks stick or keyboard facing and locks the cursor;
                // any other value, including an unset key, uses the mouse.
                if (PlayerPrefs.GetInt("MouseDisabled") == 1)
                {
                    Cursor.visible = false;                  // hide cursor
                    Cursor.lockState = CursorLockMode.Locked;
                    // With PreciseTurning set to 1 the look stick decides facing, otherwise the
                    // move axis does; zero input keeps the last facing.
                    if(PlayerPrefs.GetInt("PreciseTurning") == 1)
                    {
                        if (playerMovement.lookInput.x > 0)     // Joystick turn right
                        {
                            currentScale.x = 1;
                        }
                        else if (playerMovement.lookInput.x < 0) // Joystick turn left
                        {
                            currentScale.x = -1;
                        }
                    }
                    else
                    {
                        if (playerMovement.moveInput.x > 0)     // Keyboard turn right
                        {
                            currentScale.x = 1;
                        }
                        else if (playerMovement.moveInput.x < 0) // Keyboard turn left
                        {
                            currentScale.x = -1;
                        }
                    }

                    transform.localScale = currentScale;
                    // The stamina bar gets the same scale times its fixed base size, so it flips
                    // along with the player.
                    staminaBar.localScale = currentScale * 0.01363825f;
                }
                else
                {
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;

                    // The cursor's screen position is converted to world space to compare its x
                    // with the player's; an exactly equal x keeps the last facing.
                    Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());

                    if (mousePosition.x > transform.position.x)      // Mouse turn right
                    {
                        currentScale.x = 1;
                    }
                    else if (mousePosition.x < transform.position.x) // Mouse turn left
                    {
                        currentScale.x = -1;
                    }

                    transform.localScale = currentScale;
                    staminaBar.transform.localScale = currentScale * 0.01363825f;
                }
            }
            // Camera Traversal
            UpdateCamera();
        }
    }

    /// <summary>
    /// Moves the camera 23 units sideways or 13 vertically when the player's offset passes 11.95 or
    /// 7.3 on that axis. Example: camera at x = 0, player at x = 12: 12 &gt; 11.95 and the player
    /// is right of the camera, so the camera moves to x = 23 and the new offset is 11. Both axes
    /// are tested in one call, so a diagonal exit moves it on each.
    /// </summary>
    private void UpdateCamera()
    {
        Vector3 relativeCoordinates = new Vector3(Mathf.Abs(mainCamera.transform.position.x - transform.position.x),
                                                  Mathf.Abs(mainCamera.transform.position.y - transform.position.y));

        //Horizontal Traversal
        if (relativeCoordinates.x > 11.95f)
        {
            if (transform.position.x > mainCamera.transform.position.x)
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x + 23, mainCamera.transform.position.y, mainCamera.transform.position.z);
                if(roomManager.loadPlayer)
                {
                    dynamicCulling.CullRooms();
                }
            }
            else
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x - 23, mainCamera.transform.position.y, mainCamera.transform.position.z);
                    if(roomManager.loadPlayer)
                {
                    dynamicCulling.CullRooms();
                }
            }
        }
        //Vertical Traversal
        if(relativeCoordinates.y > 7.3f)
        {
            if (transform.position.y > mainCamera.transform.position.y)
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y + 13, mainCamera.transform.position.z);
                if(roomManager.loadPlayer)
                {
                    dynamicCulling.CullRooms();
                }
            }
            else
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y - 13, mainCamera.transform.position.z);
                if(roomManager.loadPlayer)
                {
                    dynamicCulling.CullRooms();
                }
            }
        }
    }
}
