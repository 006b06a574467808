/*
 * While touching a room boundary trigger, finds a child named Map anywhere under that boundary's
 * parent room, spawns an active copy at the boundary's position and destroys the original. It does
 * this at most once per component.
 */
using UnityEngine;

public class MapExpander : MonoBehaviour
{
    bool mapExpanded;

    private void OnTriggerStay2D(Collider2D other)
    {
        if (mapExpanded)
            return;

        if (other.CompareTag("RoomBoundaries"))
        { 
            GameObject room = other.transform.parent.gameObject;
            GameObject map = FindChildRecursive(room.transform, "Map");

            if (map != null)
            {
                GameObject displayMap = Instantiate(map, other.transform.position, Quaternion.identity);
                displayMap.SetActive(true);
                Destroy(map);
                mapExpanded = true;
            }
        }
    }

    /// <summary>
    /// Depth-first search in child order; returns the first match, or null if none.
    /// </summary>
    GameObject FindChildRecursive(Transform parent, string targetName)
    {
        foreach (Transform child in parent)
        {
            if (child.name == targetName)
                return child.gameObject;

            GameObject result = FindChildRecursive(child, targetName);
            if (result != null)
                return result;
        }
        return null;
    }
}
