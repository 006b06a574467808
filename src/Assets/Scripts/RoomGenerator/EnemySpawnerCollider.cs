using UnityEngine;
using System.Collections.Generic;
using System.Collections;

// Since the nested list cannot be seen through the editor, need to convert to editor-viewable object
[System.Serializable]
public class Group
{
    public List<GameObject> spawnPositions;
}

/// <summary>
/// When the player enters, closes the gates and picks a vertical or horizontal layout. It spawns
/// one enemy per spawn position, all of one type per group, and destroys itself once all are dead.
/// </summary>
public class EnemySpawnerCollider : MonoBehaviour
{
    public List<Group> verticalGroup = new List<Group>();
    public List<Group> horizontalGroup = new List<Group>();
    [SerializeField] private BoxCollider2D boxCollider2D;       // Box collider component
    [SerializeField] private GameObject gates;
    private RoomManager roomManagerScript;  // Script that holds global variables for rooms
    private GameObject roomManager; // Object that holds RoomManager object
    private MaterialHolder materialHolder;    // Script that holds materials
    
    // Enemy type chosen for each group
    private List<GameObject> enemyGroup;
    
    public int roomDifficulty;
    public bool playerEntered;
    private List<GameObject> aliveEnemies = new List<GameObject>();
    
    void Start()
    {
        roomManager = GameObject.Find("RoomManager");
        roomManagerScript = roomManager.GetComponent<RoomManager>();
        materialHolder = roomManager.GetComponent<MaterialHolder>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // When player has entered room, close gates and spawn enemies in random positions
        if (other.CompareTag("Player"))
        {   // Set boolean states
            playerEntered = true;
            // Disabled so the room triggers only once.
            boxCollider2D.enabled = false;
            gates.SetActive(true);
            
            RoomArtGenerator roomArtGeneratorScript = gameObject.transform.parent.GetComponent<RoomArtGenerator>();
            roomArtGeneratorScript.SpawnTorches();
            roomArtGeneratorScript.ExpandMap();
            ChooseEnemies();
        }
    }

    // Two possible group layouts: Vertical or Horizontal
    private void ChooseEnemies()
    {
        // The upper bound is exclusive, so this returns 0 or 1 with even odds.
        int rand = Random.Range(0, 2);
        if (rand == 0)
        {
            VerticalGroup();
        }
        else
        {
            HorizontalGroup();
        }
    }

    private void VerticalGroup()
    {
        // enemyGroup[i] is the prefab used for every position in group i.
        enemyGroup = new List<GameObject>(verticalGroup.Count);
        
        // Choose an enemy type for each vertical group
        for (int i = 0; i < verticalGroup.Count; i++)
        {
            // enemies must hold at least one prefab, or the indexing throws.
            int randomIndex = Random.Range(0, roomManagerScript.enemies.Count); // Randomly choose valid enemy types
            enemyGroup.Add(roomManagerScript.enemies[randomIndex]);
        }
        
        for (int i = 0; i < verticalGroup.Count; i++)
        {
            for (int j = 0; j < verticalGroup[i].spawnPositions.Count; j++)
            {
                // Null entries are removed on the first UpdateGates pass, so only spawned enemies
                // keep the loop going.
                aliveEnemies.Add(null);
                GameObject enemySpawnProperties = Instantiate(enemyGroup[i], 
                    verticalGroup[i].spawnPositions[j].transform.position, Quaternion.identity);
                
                // Matches the prefab's name exactly, not the clone's.
                if (enemyGroup[i].name == "Vampire") // Really scuffed script to call for some enemies. Could do dynamically, but need anim functions
                {
                    VampireAI vampyrScript = enemySpawnProperties.GetComponent<VampireAI>();
                    vampyrScript.roomCenter = new Vector2(transform.position.x, transform.position.y);
                    vampyrScript.Run();
                }
                
                // Health scales with this room's difficulty and the current depth.
                enemySpawnProperties.GetComponent<EnemyHealth>().HealthScale(roomDifficulty, materialHolder.currentDepth);
                aliveEnemies.Add(enemySpawnProperties);
            }
        }
        StartCoroutine(UpdateGates());
    }

    private void HorizontalGroup()
    {
        enemyGroup = new List<GameObject>(horizontalGroup.Count);
        
        // Choose an enemy type for each horizontal group
        for (int i = 0; i < horizontalGroup.Count; i++)
        {
            int randomIndex = Random.Range(0, roomManagerScript.enemies.Count); // Randomly choose valid enemy types
            enemyGroup.Add(roomManagerScript.enemies[randomIndex]);
        }
        
        for (int i = 0; i < horizontalGroup.Count; i++)
        {
            for (int j = 0; j < horizontalGroup[i].spawnPositions.Count; j++)
            {
                aliveEnemies.Add(null);
                GameObject enemySpawnProperties = Instantiate(enemyGroup[i], 
                    horizontalGroup[i].spawnPositions[j].transform.position, Quaternion.identity);
                
                if (enemyGroup[i].name == "Vampire") // Really scuffed script to call for some enemies. Could do dynamically, but need anim functions
                {
                    VampireAI vampyrScript = enemySpawnProperties.GetComponent<VampireAI>();
                    vampyrScript.roomCenter = new Vector2(transform.position.x, transform.position.y);
                    vampyrScript.Run();
                }
                
                enemySpawnProperties.GetComponent<EnemyHealth>().HealthScale(roomDifficulty, materialHolder.currentDepth);
                aliveEnemies.Add(enemySpawnProperties);
            }
        }
        StartCoroutine(UpdateGates());
    }

    /// <summary>
    /// Destroyed enemies compare equal to null, so the list empties as they die. With no spawn
    /// positions, the object is destroyed on the first pass.
    /// </summary>
    private IEnumerator UpdateGates()
    {
        while (aliveEnemies.Count > 0)
        {
            // Remove dead enemies from list
            for (int i = aliveEnemies.Count - 1; i >= 0; i--)
            {
                if (aliveEnemies[i] == null)
                {
                    aliveEnemies.RemoveAt(i);
                }
            }
            
            yield return null;
        }
        Destroy(gameObject);
    }
}
