/*
 * Marks one place where a neighbouring room could go; it queues itself with RoomManager on Start.
 * RoomManager later calls CheckAndSpawn, which either discards the point because a room already
 * overlaps it or spawns a ghost room carrying RoomManager's keep-expanding flag.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
  public GameObject ghostRoom;
  private RoomManager roomManager;
  public bool isOccupied;

  private void Start()
  {
    roomManager =
      GameObject.Find("RoomManager").GetComponent<RoomManager>();
    roomManager.spawnPoints.Add(gameObject);
  }

  public void CheckAndSpawn(bool filterType)
  {
    if (isOccupied)
    {
      Destroy(gameObject);
      // Releases RoomManager's placement lock immediately, since no ghost room is spawned to
      // release it later.
      roomManager.activeRoomPlacement = false;
      return;
    }

    var room =
      Instantiate(ghostRoom, transform.position, Quaternion.identity);

    room.GetComponent<GhostRoom>().filterType = filterType;

    Destroy(gameObject);
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    if (other.CompareTag("RoomBoundaries"))
    {
      // Any overlap with a "RoomBoundaries" trigger marks the point occupied; it is never cleared.
      isOccupied = true;
    }
  }
}
