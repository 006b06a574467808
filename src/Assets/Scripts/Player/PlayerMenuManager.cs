/*
 * Routes the Escape, ControllerBack and Map input actions to the pause, options and map panels,
 * and pauses or resumes game time. All handlers share the flags isPaused, pauseOpen, optionsOpen
 * and mapOpen, and these decide what each input does. The map and pause menus exclude each other,
 * Escape from options closes everything and resumes, and ControllerBack steps from options back to
 * pause or closes pause. Button focus is set through SelectButton one frame after a panel opens.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class PlayerMenuManager : MonoBehaviour
{
    #region Variables

    // Input
    private InputSystem_Actions inputActions;
    private InputAction escape;
    private InputAction back;
    private InputAction map;

    private RoomManager roomManager;

    [Header("Menus")]
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject optionsMenu;
    [SerializeField] private GameObject mapMenu;
    [SerializeField] private GameObject cyrusIcon;
    [SerializeField] private GameObject defaultButton;
    [SerializeField] private GameObject defaultButtonOptions;

    bool isPaused = false;
    bool mapOpen = false;
    bool pauseOpen = false;
    bool optionsOpen = false;

    #endregion

    #region Methods

    private void Awake()
    {
        inputActions = new InputSystem_Actions();
        roomManager = GameObject.Find("RoomManager").GetComponent<RoomManager>();
    }

    private void OnEnable()
    {
        escape = inputActions.Player.Escape;
        escape.Enable();
        escape.performed += Pause;

        back = inputActions.Player.ControllerBack;
        back.Enable();
        back.performed += ControllerBack;

        map = inputActions.Player.Map;
        map.Enable();
        map.performed += Map;
    }

    private void OnDisable()
    {
        escape?.Disable();
        escape.performed -= Pause;

        back?.Disable();
        back.performed -= ControllerBack;

        map?.Disable();
        map.performed -= Map;
    }

    private void ControllerBack(InputAction.CallbackContext context)
    {
        // Back does nothing unless the pause menu is logically open. pauseOpen stays true while
        // options are showing, so Options toggles back to the pause panel.
        if (!pauseOpen) return;
        if (optionsOpen)
        {
            Options();
        }
        else
        {
            ExitPauseMenu();
        }
    }

    public void ExitPauseMenu()
    {
        isPaused = false;
        pauseOpen = false;
        pauseMenu.SetActive(false);
        Time.timeScale = 1f; // Resume Game
    }

    private void Pause(InputAction.CallbackContext context)
    {
        // Escape toggles pause only when roomManager.loadPlayer is set, the player is alive, and
        // neither the map nor options is open.
        if (roomManager.loadPlayer && !PlayerHealth.isDead && !mapOpen && !optionsOpen)
        {
            isPaused = !isPaused;
            pauseOpen = isPaused;
            pauseMenu.SetActive(isPaused);
            if (isPaused)
            {
                StartCoroutine(SelectButton(defaultButton));
            }
            Time.timeScale = isPaused ? 0f : 1f; // Pause or Resume Game
        } else if(optionsOpen)
        { // When pressed escape in options menu
            // Escape from options closes them and resumes time without showing the pause panel
            // again, because Options had already hidden it; isPaused flips from true to false
            // here.
            isPaused = !isPaused;
            pauseOpen = isPaused;
            optionsOpen = !optionsOpen;
            optionsMenu.SetActive(false);
            Time.timeScale = 1f; // Resume Game
        }
    } // On Escape

    public void Options()
    {
        optionsOpen = !optionsOpen;

        optionsMenu.SetActive(optionsOpen);
        pauseMenu.SetActive(!optionsOpen);

        if (optionsOpen)
        {
            StartCoroutine(SelectButton(defaultButtonOptions));
        }
        else
        {
            StartCoroutine(SelectButton(defaultButton));
        }
    } // On Options

    private void Map(InputAction.CallbackContext context)
    {
        // The mapOpen check lets the map close even when loadPlayer is false. Opening the map
        // changes isPaused but never changes timeScale.
        if (roomManager.loadPlayer || mapOpen)
        {
            if (!PlayerHealth.isDead && !pauseOpen)
            {
                isPaused = !isPaused;
                mapOpen = isPaused;
                mapMenu.SetActive(isPaused);
                cyrusIcon.SetActive(isPaused);
            }
        }
    } // On Map

    private IEnumerator SelectButton(GameObject button)
    {
        // The selection is set a frame after the panel is activated, and it is cleared first so
        // the given button is selected afresh.
        yield return null; // Wait 1 frame
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(button);
    }
    #endregion
}
