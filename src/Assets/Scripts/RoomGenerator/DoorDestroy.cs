/*
 * Removes this door object on the first frame after RoomManager reports that room placement has
 * finished.
 */
using UnityEngine;

public class DoorDestroy : MonoBehaviour
{
    RoomManager roomManager;
    
    void Start()
    {
        roomManager = GameObject.Find("RoomManager").GetComponent<RoomManager>();
    }
    void Update()
    {
        if(!roomManager.placingRooms)
            Destroy(gameObject);
    }
}
