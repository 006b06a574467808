/*
 * Keeps one persistent manager that fades the loading screen and rebuilds the dungeon. On Awake it
 * locates the player and the loading UI by name and runs FadeIn. FadeIn pins the player at
 * (-3,0,0) until RoomManager sets loadPlayer, then fades the screen out. LoadNewDungeon fades to
 * black and shows the compiling text. It then starts FadeIn alongside ResetVariables, which raises
 * depth and difficulty, clears RoomManager's picks and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SingletonManager : MonoBehaviour
{
  [SerializeField]
  private RoomManager roomManager;

  [SerializeField]
  private MaterialHolder materialHolder;

  [SerializeField]
  private DynamicCulling dynamicCulling;

  private Image loadingScreen;
  private GameObject player;
  private GameObject compilingText;
  private static SingletonManager instance;

  private bool currentDepthReset;

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
      DontDestroyOnLoad(gameObject);
    }
    else
    {
      // Destroy is deferred to the end of the frame, so the rest of Awake still runs on the
      // duplicate.
      Destroy(gameObject);
    }

    // Relies on objects named "Cyrus" and "GameCamera", with the given Canvas children, existing
    // when Awake runs.
    player = GameObject.Find("Cyrus");

    GameObject camera = GameObject.Find("GameCamera");

    loadingScreen =
      camera.transform.Find("Canvas/LoadingScreen").GetComponent<Image>();

    compilingText =
      camera.transform.Find("Canvas/Compiling").gameObject;

    StartCoroutine(FadeIn());
  }

  public void LoadNewDungeon()
  {
    dynamicCulling.allRooms.Clear();
    StartCoroutine(FadeOut());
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

    compilingText.SetActive(true);

    StartCoroutine(FadeIn());
    // Both start in the same frame; FadeIn's one-second wait spans the scene reload that
    // ResetVariables triggers.
    StartCoroutine(ResetVariables());
  }

  private IEnumerator FadeIn()
  {
    float duration = 1f;
    Color color = loadingScreen.color;
    color.a = 0;

    yield return new WaitForSeconds(1);

    // Cleared only after the wait; the loop below holds the player until RoomManager sets it true
    // once every room is dressed.
    roomManager.loadPlayer = false;

    while (roomManager.loadPlayer == false)
    {
      player.transform.position = new Vector3(-3, 0, 0);
      yield return null;
    }

    // The player regains staircase interaction only after the dungeon has finished loading.
    player.GetComponent<PlayerMovement>().staircaseInteraction = true;

    compilingText.SetActive(false);

    float elapsedTime = 0;
    while (elapsedTime < duration)
    {
      elapsedTime += Time.deltaTime;
      color.a = Mathf.Lerp(1, 0, elapsedTime / duration);
      loadingScreen.color = color;
      yield return null;
    }

    color.a = 0;
    loadingScreen.color = color;
  }

  private IEnumerator ResetVariables()
  {
    ResetCurrentDepth();
    roomManager.currentRooms = 0;
    roomManager.staircaseRoomPick = -1;
    roomManager.weaponRoomPick = -1;
    roomManager.healthRoomPick = -1;
 
    roomManager.hasStaircaseRoom = false;
    roomManager.hasWeaponRoom = false;
    roomManager.hasHealthRoom = false;

    // Placement restarts half a second after the reload request, with changePlacingRooms cleared
    // so the end-of-placement switch can fire again.
    StartCoroutine(ResetRoomManagerPlacement());

    SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    yield return new WaitForSeconds(1);
    // currentDepthReset blocks a second depth increment within this one-second window.
    currentDepthReset = false;
  }

  public void ReturnToMainMenu()
  {
    MusicManager.SwitchToMusic("Lobby");
    SceneManager.LoadScene(0);
    // AddComponent runs Awake immediately, so the persisted objects are destroyed within this
    // call.
    new GameObject("Resetter").AddComponent<MainMenuReset>();
  }

  private void ResetCurrentDepth()
  {
    if (currentDepthReset) 
    {
      return;      
    }
    else
    {
      currentDepthReset = true;
    }

    // Below depth 15, complexity rises at depths 2, 5, 8, 11 and 14 (depth % 3 == 2). From 15 on
    // it rises at 18, 22, 26 and so on (depth % 4 == 2).
    materialHolder.currentDepth++;

    if (materialHolder.currentDepth < 15)
    {
      if (materialHolder.currentDepth % 3 == 2)
      {
        roomManager.dungeonComplexity++;
      }
    }
    else
    {
      if (materialHolder.currentDepth % 4 == 2)
      {
        roomManager.dungeonComplexity++;
      }
    }
    
  }

  private IEnumerator ResetRoomManagerPlacement()
  {
    yield return new WaitForSeconds(0.5f);
    roomManager.placingRooms = true;
    roomManager.changePlacingRooms = false;
  }
}
