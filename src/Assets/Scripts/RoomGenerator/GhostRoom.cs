using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A placeholder cell that waits for its four side probes, then picks a prefab that fits the
/// neighbouring doors, places it and destroys itself.
/// </summary>
public class GhostRoom : MonoBehaviour
{
    [SerializeField] private GameObject[] Rooms, EndRooms, Hallways;
    [SerializeField] private GameObject blockedHallwayFixer;    // Tetris factory fallback model
    RoomManager roomManager;
    DynamicCulling dynamicCulling;
    public List<GameObject> validRooms = new List<GameObject>();
    /// <summary>
    /// Indexed 0 = N, 1 = E, 2 = S, 3 = W, and filled in by GhostRoomDoorCollision.
    /// </summary>
    public bool[] neighborsOccupied = new bool[4];
    public bool[] neighborsWithDoors = new bool[4];
    public bool[] collisionsChecked = new bool[4];
    public bool currentRoomType = true;
    public bool filterType = true;

    void Start() // Class to choose what room we place after detecting conditions of its surrounding neighbors
    {
        GameObject roomManagerObject = GameObject.Find("RoomManager");
        roomManager = roomManagerObject.GetComponent<RoomManager>();
        dynamicCulling = roomManagerObject.GetComponent<DynamicCulling>();
    }

    public void CheckCollisions()
    {
        // Since we call the ray overlap function 4 times (one for each cardinal direction),
        // once all 4 bool states have been updated, we can safely decide our state and begin filtering procedue
        if (collisionsChecked[0] && collisionsChecked[1] && collisionsChecked[2] && collisionsChecked[3])
        {
            // Find out what current room type the ghost room is using the way it is instantiated through dungeon gen
            if (transform.position.x % 2 == 0)
            {
                if (transform.position.y % 2 == 0) // Even(2), Even(2)
                {
                    currentRoomType = true;         // room
                }
                else
                {
                    currentRoomType = false;        // hallway
                }
            }
            else if (transform.position.y % 2 == 0) // Odd(2), Even(2)
            {
                currentRoomType = false;            // hallway
            }
            else                                    // Odd(2), Odd(2)
            {
                currentRoomType = true;             // room
            }

            BeginFilter();
        }
    }

    private void BeginFilter()
    {
        // If no rooms are placed
        if(roomManager.currentRooms == 0)
            StandardFilter(EndRooms);
        // Check what room type the ghost room is, and allow filtering of certain room type
        else if (currentRoomType && filterType)
            StandardFilter(Rooms);
        else if (!currentRoomType)
            HallwayFilter();
        else
            EndFilter();
    }

    /// <summary>
    /// First keeps prefabs that have an opening wherever a neighbour has a door. Then drops any
    /// that open toward an occupied neighbour with no door there.
    /// </summary>
    private void StandardFilter(GameObject[] list) // Populates list w/ valid rooms
    {
        // Fill validRoom List with rooms that match base (explicit defined) door requirements
        // Explicitly: If there must be a door on an open side, and the potential room in the filter doesnt' have it.
        foreach (GameObject potentialRoom in list)
        {
            RoomData potentialRoomStates = potentialRoom.GetComponent<RoomData>();
            bool matches = true;
            for (int i = 0; i < 4; i++)
            {
                if (neighborsWithDoors[i] && !potentialRoomStates.openings[i])
                {
                    matches = false;
                    break;
                }
            }
            // Adding a room with all valid base conditions
            if (matches)
            {
                validRooms.Add(potentialRoom);
            }
        }

        // ***Reverse iteration for removal of items while also iterating (safe)***
        // Remove Rooms Beyond Boundry conditions on current filtered validRooms list
        for (int i = validRooms.Count - 1; i >= 0; i--)
        {
            RoomData potentialRoomStates = validRooms[i].GetComponent<RoomData>();
            bool isBeyondBoundary = false;

            for (int j = 0; j < 4; j++)
            {
                // compare current position against ghost room's known neighbors and relative position
                if (potentialRoomStates.openings[j] && neighborsOccupied[j] && !neighborsWithDoors[j])
                {
                    isBeyondBoundary = true;
                    break;
                }
            }

            if (isBeyondBoundary)
            {
                validRooms.RemoveAt(i);
            }
        }

        if (validRooms.Count > 0)
        {
            // choose a random room from expanded list & filtered list
            GameObject room = validRooms[Random.Range(0, validRooms.Count)];
            // currentRooms counts rooms and end rooms, but not hallways or the fallback piece.
            roomManager.currentRooms++;
            PlaceRooms(room);
        }
        else // If validRoom List is empty, we need to use this failsafe 'end room'
        {
            EndFilter();
        }
    }

    /// <summary>
    /// Exact match: all four openings must equal neighborsWithDoors. If no end room matches,
    /// validRooms is empty and the indexing throws.
    /// </summary>
    private void EndFilter()
    {
        foreach (GameObject endRoom in EndRooms) // Use exact filter
        {
            RoomData potentialRoomStates = endRoom.GetComponent<RoomData>();
            bool matches = true;
            for (int i = 0; i < 4; i++)
            {
                if (potentialRoomStates.openings[i] != neighborsWithDoors[i])
                {
                    matches = false;
                    break;
                }
            }
            // Adding a room with all End Filter valid conditions
            if (matches)
            {
                validRooms.Add(endRoom);
            }
        }
        GameObject room = validRooms[Random.Range(0, validRooms.Count)];
        roomManager.currentRooms++;
        PlaceRooms(room);
    }

    private void HallwayFilter()
    {
        // Fill validRooms list with hallway pieces that match the base conditions
        // Explicitly: If there must be a door on an open side, and the potential room in the filter doesnt' have it.
        foreach (GameObject hallway in Hallways)
        {
            RoomData hallwayRoomData = hallway.GetComponent<RoomData>();
            bool matches = true;
            for (int i = 0; i < 4; i++)
            {
                // if this side has a door, then does the hallway piece have it?
                if (neighborsWithDoors[i] && !hallwayRoomData.openings[i])
                {
                    matches = false;
                    break;
                }
            }
            // Adding a room with all valid base conditions
            if (matches)
            {
                validRooms.Add(hallway);
            }
        }

        // Remove Rooms Beyond Boundry conditions on current filtered validRooms list
        for (int i = validRooms.Count - 1; i >= 0; i--)
        {
            RoomData hallwayRoomData = validRooms[i].GetComponent<RoomData>();
            bool isBeyondBoundary = false;
            // Iterate through the 4 cardinal directions and check if there's a side with valid occupancy (room placed but no door on ghostRoom)
            for (int j = 0; j < 4; j++)
            {
                if (hallwayRoomData.openings[j] && neighborsOccupied[j] && !neighborsWithDoors[j])
                {
                    isBeyondBoundary = true;
                    break;
                }
            }
            // Remove current hallway if there is space we can't place it in
            if (isBeyondBoundary)
            {
                validRooms.RemoveAt(i);
            }
        }
        if (validRooms.Count == 0) // If all hallways fail the filtering
        {
            // Used when no hallway fits. It is not counted in currentRooms.
            PlaceRooms(blockedHallwayFixer);
            return;
        }
        GameObject chosenHallway = validRooms[Random.Range(0, validRooms.Count)];
        PlaceRooms(chosenHallway);
    }
    
    void PlaceRooms(GameObject prefab)
    {
        GameObject instance = Instantiate(prefab, transform.position, Quaternion.identity);
        // Registered so DynamicCulling can toggle it later.
        dynamicCulling.allRooms.Add(instance);
        // Destroy is deferred, so this cell still exists for the rest of the frame.
        roomManager.ResetActiveRoomPlacement();
        Destroy(gameObject);
    }
}
