/*
 * Dresses one room cell when RoomManager tells it what kind of room it is. In Start it adds itself
 * to RoomManager's queue. RoomManager later calls exactly one room method on it, such as EnemyRoom
 * or StaircaseRoom. Each room method lays a random floor through SpawnFloor, which also asks
 * RoomManager to unlock the next art step. Most room methods then add a child prefab and record a
 * colour string. ExpandMap and SpawnTorches read that state afterwards to place a map marker and
 * keep the matching torch set.
 */
using UnityEngine;

public class RoomArtGenerator : MonoBehaviour
{
  private RoomManager roomManager;

  [Header("Torches")]
  public GameObject torchFlames;
  public GameObject pinkTorchFlames;
  public GameObject yellowTorchFlames;
  public GameObject greenTorchFlames;

  [Header("Map")]
  public GameObject mapWalls;
  public GameObject expanders;
  private NonSpawnerCollider nonSpawnerScript;

  [SerializeField]
  private GameObject enemyRoomColor;
  private string color;

  private void Start()
  {
    roomManager =
      GameObject.Find("RoomManager").GetComponent<RoomManager>();
    // Generators are dressed in the order they register here, and RoomManager compares the
    // remaining queue length with its room picks.
    roomManager.roomArtGenerators.Add(gameObject);
  }

  public void EnemyRoom()
  {
    SpawnFloor();

    // Random.Range with ints excludes the upper bound, so the index always falls inside the list;
    // an empty list would make indexing throw.
    int randomIndex =
      Random.Range(0, roomManager.enemySpawnPoints.Count);
    Instantiate(roomManager.enemySpawnPoints[randomIndex],
      transform.position, Quaternion.identity, transform);
    color = "Red";
  }

  public void HealthRoom()
  {
    SpawnFloor();

    GameObject room =
      Instantiate(roomManager.healthPedestal,
        transform.position, Quaternion.identity, transform);

    // Kept so ExpandMap can use this pedestal's own map colour instead of the enemy-room colour.
    nonSpawnerScript = room.GetComponent<NonSpawnerCollider>();

    color = "Pink";
  }

  public void WeaponRoom()
  {
    SpawnFloor();

    GameObject room =
      Instantiate(roomManager.pedestal,
        transform.position, Quaternion.identity, transform);

    nonSpawnerScript = room.GetComponent<NonSpawnerCollider>();

    color = "Yellow";
  }

  public void FirstWeaponRoom()
  {
    SpawnFloor();

    GameObject room =
      Instantiate(roomManager.pedestal,
        transform.position, Quaternion.identity, transform);

    nonSpawnerScript = room.GetComponent<NonSpawnerCollider>();

    // Same as WeaponRoom except that the pedestal's Blockades coroutine is started, and it runs on
    // this generator rather than on the pedestal.
    StartCoroutine(nonSpawnerScript.Blockades());

    color = "Yellow";
  }

  public void StaircaseRoom()
  {
    SpawnFloor();

    GameObject room =
      Instantiate(roomManager.staircase,
        transform.position, Quaternion.identity, transform);

    nonSpawnerScript = room.GetComponent<NonSpawnerCollider>();

    color = "Green";
  }

  /// <summary>
  /// Sets no colour, so a later SpawnTorches call changes nothing here; the default flames are lit
  /// directly and the map expands at once.
  /// </summary>
  public void SpawnEmptyRoom()
  {
    SpawnFloor();
    ExpandMap();
    torchFlames.SetActive(true);
  }

  public void SpawnFloor()
  {
    int randomIndex = Random.Range(0, roomManager.enemyRoomPrefabs.Count);

    Instantiate(roomManager.enemyRoomPrefabs[randomIndex],
      transform.position, Quaternion.identity, transform);

    // Every room method goes through here, so every dressing schedules RoomManager's 0.25 s
    // art-lock release.
    roomManager.ResetActiveArtPlacement();
  }

  public void ExpandMap()
  {
    // EnemyRoom and SpawnEmptyRoom never assign nonSpawnerScript, so those rooms fall back to
    // enemyRoomColor.
    if (nonSpawnerScript != null)
    {
      Instantiate(nonSpawnerScript.mapColor,
        transform.position, Quaternion.identity);
    }
    else
    {
      Instantiate(enemyRoomColor,
        transform.position, Quaternion.identity);
    }
    
    var newRoom =
      Instantiate(mapWalls, transform.position, Quaternion.identity);
    
    newRoom.SetActive(true);

    // The template is copied and then destroyed, so only the activated copy stays in the scene.
    Destroy(mapWalls);
    expanders.SetActive(true);
  }

  public void SpawnTorches()
  {
    // Exact, case-sensitive string match; when color is null, all four flame objects are left
    // untouched.
    if (color == "Red")
    {
      torchFlames.SetActive(true);
      Destroy(pinkTorchFlames);
      Destroy(greenTorchFlames);
      Destroy(yellowTorchFlames);
    }
    else if (color == "Green")
    {
      greenTorchFlames.SetActive(true);
      Destroy(pinkTorchFlames);
      Destroy(torchFlames);
      Destroy(yellowTorchFlames);
    }
    else if (color == "Yellow")
    {
      yellowTorchFlames.SetActive(true);
      Destroy(torchFlames);
      Destroy(greenTorchFlames);
      Destroy(pinkTorchFlames);
    }
    else if (color == "Pink")
    {
      pinkTorchFlames.SetActive(true);
      Destroy(greenTorchFlames);
      Destroy(torchFlames);
      Destroy(yellowTorchFlames);
    }
  }
}
