/*
 * Activates rooms within cullingDistance of the camera transform and deactivates the rest when
 * CullRooms is called; GhostRoom adds each placed room to allRooms.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicCulling : MonoBehaviour
{
    public float cullingDistance = 30f;
    public List<GameObject> allRooms = new List<GameObject>();
    [SerializeField] private Transform cameraObject;
    
    public void CullRooms()
    {
        foreach (GameObject room in allRooms)
        {
            // Ensure the object hasn't been destroyed
            if (room == null) continue;

            float distance = 
                Vector3.Distance(cameraObject.position, room.transform.position);
            // Inclusive: a room exactly 30 units away stays active.
            bool shouldBeActive = distance <= cullingDistance;
            
            room.SetActive(shouldBeActive);
        }
    }
}
