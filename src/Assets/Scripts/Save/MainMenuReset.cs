/*
 * Created by ReturnToMainMenu; on Awake it restores normal time, destroys the persisted run
 * objects by name, then destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuReset : MonoBehaviour
{
  private void Awake()
  {
    Time.timeScale = 1;
    Destroy(GameObject.Find("RoomManager"));
    Destroy(GameObject.Find("Cyrus"));
    Destroy(GameObject.Find("GameCamera"));
    Destroy(gameObject);
  }
}
