/*
 * Rewrites the label every frame with RoomManager's static enemy kill count.
 */
using TMPro;
using UnityEngine;

public class EnemiesKilled : MonoBehaviour
{
  [SerializeField]
  private TextMeshProUGUI text;

  void Update()
  {
    text.text = string.Format("Enemies Killed: {0}",
      RoomManager.enemiesKilled);
  }
}
