/*
 * Shows RoomManager's static play time as whole minutes and seconds, refreshed every frame.
 */
using TMPro;
using UnityEngine;

public class TimePlayed : MonoBehaviour
{
  [SerializeField]
  private TextMeshProUGUI text;

  private void Update()
  {
    // Rounded, not truncated: 125.6 s becomes 126, giving "2m 6s".
    int totalSeconds = Mathf.RoundToInt(RoomManager.timePlayed);

    int minutes = totalSeconds / 60;
    int seconds = totalSeconds % 60;

    text.text = string.Format("Time Played: {0}m {1}s", minutes, seconds);
  }
}
