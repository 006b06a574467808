using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NonSpawnerCollider : MonoBehaviour
{
    public GameObject mapColor;
    [SerializeField] private GameObject POI;             // Parent GameObject for Point Of Interest
    [SerializeField] private BoxCollider2D boxCollider2D;   // Collider for Points of other interest
    [SerializeField] private GameObject blockades;
    private GameObject weapon;  // For some strange reason, you can't compare other.name == "Weapon"(weird compare tag issue).. Catch is to make another GameObject variable.
    public bool playerEntered;
    
    /// <summary>
    /// Runs once: the collider is disabled and the point of interest is revealed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerEntered = true;
            boxCollider2D.enabled = false;
            POI.SetActive(true);
            
            RoomArtGenerator roomArtGeneratorScript = gameObject.transform.parent.GetComponent<RoomArtGenerator>();
            roomArtGeneratorScript.SpawnTorches();
            roomArtGeneratorScript.ExpandMap();
        }
    }

    /// <summary>
    /// Blockades stay until POI has no direct child named "Weapon", checked every frame. A
    /// picked-up weapon is reparented to the player, which ends the loop.
    /// </summary>
    public IEnumerator Blockades()
    {
        blockades.SetActive(true);
        Transform pedestal = POI.GetComponent<Transform>();
        while (true)
        {
            weapon = pedestal.Find("Weapon")?.gameObject;
            if (weapon == null)
            {
                Destroy(blockades);
                break;
            }
            yield return null;
        }
    }
}
