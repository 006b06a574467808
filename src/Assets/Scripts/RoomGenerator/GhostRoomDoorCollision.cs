using UnityEngine;

/// <summary>
/// One of four side probes on a ghost room; direction picks which slot it writes.
/// </summary>
public class GhostRoomDoorCollision : MonoBehaviour
{
    // Directional Constants
    [SerializeField] private int direction; // set to 0 = N, 1 = E, 2 = S, or 3 = W
    [SerializeField] private GhostRoom ghostRoom;

    void Start() // Ray detection system for illustration purposes
    {
        // Collider2D on this object that serves as a ray for the ghostRoom detection system to help it choose its next room
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, 0.1f);
        bool hasDoor = false, isRoom = false;
        
        foreach (var hit in hitColliders)
        {
            if (hit.CompareTag("Door"))
            {
                hasDoor = true;
            }
            else if (hit.CompareTag("RoomBoundaries"))
            {
                isRoom = true;
            }
            // Stops scanning once both tags are found.
            if (hasDoor && isRoom)
            {
                break;
            }
        }
        // We need to update the current state of the ghostRoom bool states based on its surrounding environment
        if (hasDoor)
        {
            ghostRoom.neighborsWithDoors[direction] = true;
        }
        if (isRoom)
        {
            ghostRoom.neighborsOccupied[direction] = true;
        }
        
        // Marked state checked and attempt the start of the filtering procedure after we've finished for all 4 cases
        ghostRoom.collisionsChecked[direction] = true;
        ghostRoom.CheckCollisions();
    }
}
