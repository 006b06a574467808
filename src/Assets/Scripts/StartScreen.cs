/*
 * Runs the title screen: play starts a fade to black and loads the next scene, Options toggles the
 * options panel, and Quit exits the application. A controller back action, bound while this
 * component is enabled, closes the options panel when it is open. Each toggle moves UI selection
 * to the back or play button a frame later so gamepad navigation has a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class StartScreen : MonoBehaviour
{
  private InputSystem_Actions inputActions;
  private InputAction back;

  [SerializeField]
  private Image loadingScreen;

  [SerializeField]
  private GameObject backButton;

  [SerializeField]
  private GameObject playButton;

  [SerializeField]
  private GameObject optionsMenu;
  private bool optionsOpen;

  private void Awake()
  {
    inputActions = new InputSystem_Actions();
  }

  private void OnEnable()
  {
    back = inputActions.Player.ControllerBack;
    back.Enable();
    // Bound in OnEnable and unbound in OnDisable so the handler is not added twice across enable
    // cycles.
    back.performed += ControllerBack;
  }

  private void OnDisable()
  {
    back?.Disable();
    back.performed -= ControllerBack;
  }

  private void ControllerBack(InputAction.CallbackContext context)
  {
    if (optionsOpen)
    {
      Options();
    }
  }

  public void StartGame()
  {
    loadingScreen.enabled = true;
    // Music stops before the fade so silence covers the transition.
    MusicManager.SwitchToMusic("Stop");
    StartCoroutine(FadeOut());
  }

  public void Quit()
  {
    Application.Quit();
  }

  public void Options()
  {
    // The same method opens and closes the panel, which lets ControllerBack reuse it to close.
    optionsOpen = !optionsOpen;
    optionsMenu.SetActive(optionsOpen);

    if (optionsOpen)
    {
      StartCoroutine(SelectButton(backButton));
    }
    else
    {
      StartCoroutine(SelectButton(playButton));
    }
  }

  private IEnumerator SelectButton(GameObject button)
  {
    // Waits one frame after the panel toggles, then clears and sets the selection so the chosen
    // button is selected afresh.
    yield return null;
    EventSystem.current.SetSelectedGameObject(null);
    EventSystem.current.SetSelectedGameObject(button);
  }

  private IEnumerator FadeOut()
  {
    float duration = 1f;
    float elapsedTime = 0;
    Color color = loadingScreen.color;
    color.a = 0;
    loadingScreen.color = color;

    while (elapsedTime < duration)
    {
      elapsedTime += Time.deltaTime;
      color.a = Mathf.Lerp(0, 1, elapsedTime / duration);
      loadingScreen.color = color;
      yield return null;
    }
    color.a = 1;
    loadingScreen.color = color;

    // Loads the scene after this one in build order, so the build list must place the game scene
    // directly after the title scene.
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
  }
}
