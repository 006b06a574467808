/*
 * Drives dungeon generation from Update in two phases guarded by lock flags. During placement it
 * removes destroyed spawn points and takes the first one. It then tells that spawn point whether
 * more rooms may still be added, judged against dungeonComplexity. activeRoomPlacement then blocks
 * further steps until a delayed reset or SpawnPoint clears it. Once no spawn points remain, it
 * dequeues one RoomArtGenerator per unlock and assigns it a start, empty, staircase, weapon,
 * health or enemy room. When that queue is empty it sets loadPlayer, culls rooms and switches to
 * game music.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
  public List<GameObject> spawnPoints = new List<GameObject>();
  public List<GameObject> roomArtGenerators = new List<GameObject>();
  public List<GameObject> enemyRoomPrefabs;
  public List<GameObject> enemies;
  public List<GameObject> enemySpawnPoints = new List<GameObject>();

  private SpawnPoint spawnPointScript;

  [SerializeField]
  private DynamicCulling dynamicCulling;

  [Header("Player Stats")]
  public static int enemiesKilled;
  public static float timePlayed;

  [Header("Complexity")]
  public int dungeonComplexity;

  [Header("Room Art")]
  public bool activeArtPlacement;
  public bool hasWeaponRoom;
  public bool hasHealthRoom;
  public bool hasStaircaseRoom;
  private bool hasStartRoom;
  public int weaponRoomPick = -1;
  public int staircaseRoomPick = -1;
  public int healthRoomPick = -1;

  [Header("Specific Room Art")]
  public GameObject staircase;
  public GameObject pedestal;
  public GameObject healthPedestal;
  
  [Header("Room Placement")]
  public bool placingRooms = true;
  public int currentRooms;
  private int projectedRooms;
  public bool loadPlayer;

  public bool changePlacingRooms;
  public bool currentRoomType = true;
  public bool activeRoomPlacement;

  private void Start()
  {
    timePlayed = 0;
    enemiesKilled = 0;
  }

  private void Update()
  {
    if (!PlayerHealth.isDead)
    {
      timePlayed += Time.deltaTime;
    }

    if (placingRooms && !activeRoomPlacement && spawnPoints.Count > 0)
    {
      // Walking backwards keeps RemoveAt from skipping entries; Unity's equality makes destroyed
      // spawn points compare equal to null.
      for (int i = spawnPoints.Count - 1; i >= 0; i--)
      {
        if (spawnPoints[i] == null)
        {
          spawnPoints.RemoveAt(i);
        }
      }

      if (spawnPoints.Count == 0)
      {
        return;
      }
      
      activeRoomPlacement = true;
      // Projects the total as built rooms plus unoccupied spawn points. For example, 5 built and 3
      // free with complexity 8 gives 8 >= 8, so CheckAndSpawn(false).
      projectedRooms = currentRooms;

      for (int i = 0; i < spawnPoints.Count; i++)
      {
        spawnPointScript = spawnPoints[i].GetComponent<SpawnPoint>();

        if (!spawnPointScript.isOccupied)
        {
          projectedRooms++;
        }
      }

      // Only the first spawn point is acted on per pass, and it is removed below whatever
      // CheckAndSpawn does.
      spawnPointScript = spawnPoints[0].GetComponent<SpawnPoint>();

      if (projectedRooms >= dungeonComplexity)
      {
        spawnPointScript.CheckAndSpawn(false);
      }
      else
      {
        spawnPointScript.CheckAndSpawn(true);
      }

      spawnPoints.RemoveAt(0);
    }
    else if (spawnPoints.Count == 0 && !changePlacingRooms)
    {
      // changePlacingRooms makes this switch happen only once, until SingletonManager clears the
      // flag for the next dungeon.
      changePlacingRooms = true;
      placingRooms = false;
    }

    if (!placingRooms)
    {

      if (roomArtGenerators.Count > 0 && !activeArtPlacement)
      {
        activeArtPlacement = true;
        RoomArtGenerator generatorScript =
          roomArtGenerators[0].GetComponent<RoomArtGenerator>();
        MaterialHolder materialScript =
          gameObject.GetComponent<MaterialHolder>();

        // hasStartRoom is private and never reset here, so only the very first generator this
        // manager handles becomes the first weapon room.
        if (!hasStartRoom)
        {
          hasStartRoom = true;
          generatorScript.FirstWeaponRoom();
        }
        else if (roomArtGenerators.Count == currentRooms)
        {
          generatorScript.SpawnEmptyRoom();
        }
        else
        {
          // Picks are drawn once per dungeon, with -1 meaning not drawn. They come from
          // 1..currentRooms-1, so three distinct picks need currentRooms >= 4. With currentRooms 6
          // the candidates are {1,2,3,4,5}.
          if (weaponRoomPick == -1 || staircaseRoomPick == -1 ||
            (healthRoomPick == -1 && materialScript.currentDepth > 2))
          {
            List<int> numbers = new List<int>();
            for (int i = 1; i < currentRooms; i++)
            {
              numbers.Add(i);
            }

            if (materialScript.currentDepth > 2)
            {
              staircaseRoomPick = numbers[Random.Range(0, numbers.Count)];
              numbers.Remove(staircaseRoomPick);

              weaponRoomPick = numbers[Random.Range(0, numbers.Count)];
              numbers.Remove(weaponRoomPick);

              healthRoomPick = numbers[Random.Range(0, numbers.Count)];
            }
            else
            {
              staircaseRoomPick = numbers[Random.Range(0, numbers.Count)];
              numbers.Remove(staircaseRoomPick);

              weaponRoomPick = numbers[Random.Range(0, numbers.Count)];

              // With -1 the health branch can never match, because the list length is never -1.
              healthRoomPick = -1;
            }
          }

          // A pick is hit when the remaining queue length equals it, and each pass removes one
          // entry. The checks run in order, so the staircase wins if two picks ever coincided.
          if (roomArtGenerators.Count == staircaseRoomPick && !hasStaircaseRoom)
          {
            hasStaircaseRoom = true;
            generatorScript.StaircaseRoom();
          }
          else if (roomArtGenerators.Count == weaponRoomPick && !hasWeaponRoom)
          {
            hasWeaponRoom = true;
            generatorScript.WeaponRoom();
          }
          else if 
            (roomArtGenerators.Count == healthRoomPick && 
            !hasHealthRoom && materialScript.currentDepth > 2)
          {
            hasHealthRoom = true;
            generatorScript.HealthRoom();
          }
          else
          {
            generatorScript.EnemyRoom();
          }
        }

        // Removing the dressed generator shortens the queue by one, which moves the next
        // length-versus-pick comparison.
        roomArtGenerators.RemoveAt(0);
      }

      // Runs every frame while the queue stays empty outside placement, so culling and the music
      // request repeat each frame.
      if (roomArtGenerators.Count == 0)
      {
        loadPlayer = true;

        dynamicCulling.CullRooms();
        MusicManager.SwitchToMusic("Game");
      }
    }
  }

  public void ResetActiveRoomPlacement()
  {
    // Clears the placement lock after 0.25 s, so spawn points are processed at most about four per
    // second.
    Invoke(nameof(ResetRoomPlacement), 0.25f);
  }

  private void ResetRoomPlacement()
  {
    activeRoomPlacement = false;
  }

  public void ResetActiveArtPlacement()
  {
    Invoke(nameof(ResetArtPlacement), 0.25f);
  }

  private void ResetArtPlacement()
  {
    activeArtPlacement = false;
  }
}
