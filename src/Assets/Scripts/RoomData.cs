/*
 * Records which of a room's four sides are open; all four default to false.
 */
using UnityEngine;

public class RoomData : MonoBehaviour
{
  public bool[] openings = new bool[4];
}
