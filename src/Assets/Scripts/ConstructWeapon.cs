/*
 * Builds a randomly rolled weapon when it spawns. Start picks a hilt type by weight and spawns the
 * matching handle plus a random blade from that hilt's list in MaterialHolder. It shifts both by
 * the handle's offsets, sizes the hitbox to the blade's reach and parents both under this object.
 * It then runs MaterialChooser on handle and blade before WeaponDamage, because WeaponDamage reads
 * the materials they set. The trigger callbacks show the stats window while the player touches a
 * weapon whose isHeld is false.
 */
using UnityEngine;

public class ConstructWeapon : MonoBehaviour
{
    private MaterialHolder materialHolder;
    [SerializeField] GameObject statsWindow;
    [SerializeField] GameObject hitbox;
    
    GameObject blade;
    /// <summary>
    /// Relative odds for hilt types 0 to 3 out of a total of 85, so type 0 comes up about 30 times
    /// in 85. The index order must match the cases in Start and the handleObjects entries.
    /// </summary>
    private readonly int[] weights = { 30, 25, 20, 10 };
    public GameObject handle;
    float length;
    public bool isHeld;
    /// <summary>
    /// Index of the rolled hilt type; WeaponDamage switches on it to add per-hilt stats.
    /// </summary>
    public int chosenHilt;

    /// <summary>
    /// Returns an index with probability in proportion to its weight. With {30,25,20,10}, a roll of
    /// 50 in [0,85) passes 30, then falls under 55, so 1 is returned. The fallback is reached only
    /// when no running sum exceeds the roll, as with all-zero weights.
    /// </summary>
    private int GetWeightedRandom(int[] weights)
    {
        int totalWeight = 0;
        foreach (int weight in weights)
        {
            totalWeight += weight;
        }

        int randomValue = Random.Range(0, totalWeight);
        int cumulativeWeight = 0;

        for (int i = 0; i < weights.Length; i++)
        {
            cumulativeWeight += weights[i];
            if (randomValue < cumulativeWeight)
            {
                return i;
            }
        }

        return 0; // Fallback in case something goes wrong
    }

    private void Start()
    {
        BoxCollider2D hitboxComponent = hitbox.GetComponent<BoxCollider2D>();
        materialHolder = GameObject.Find("RoomManager").GetComponent<MaterialHolder>();
        int randomPick = GetWeightedRandom(weights);
        chosenHilt = randomPick;

        handle = Instantiate(materialHolder.handleObjects[randomPick].prefab, transform.position, Quaternion.identity);
        int n;
        BladeDamage damage;
        // Each case draws a blade from its own list and moves handle and blade by the same handle
        // offset so they stay aligned. It then adds a fixed base reach for that hilt type to the
        // blade's own length.
        switch (randomPick)
        {
            case 0:
                n = Random.Range(0, materialHolder.lHiltObjects.Count);
                blade = Instantiate(materialHolder.lHiltObjects[n], transform.position, Quaternion.identity);
                handle.transform.position += new Vector3(materialHolder.handleObjects[0].xOffset, materialHolder.handleObjects[0].yOffset, 0f);
                blade.transform.position += new Vector3(materialHolder.handleObjects[0].xOffset, materialHolder.handleObjects[0].yOffset, 0f);
                damage = blade.GetComponent<BladeDamage>();
                length = 0.75f + damage.length;
                break;
            case 1:
                n = Random.Range(0, materialHolder.sHiltObjects.Count);
                blade = Instantiate(materialHolder.sHiltObjects[n], transform.position, Quaternion.identity);
                handle.transform.position += new Vector3(materialHolder.handleObjects[1].xOffset, materialHolder.handleObjects[1].yOffset, 0f);
                blade.transform.position += new Vector3(materialHolder.handleObjects[1].xOffset, materialHolder.handleObjects[1].yOffset, 0f);
                damage = blade.GetComponent<BladeDamage>();
                length = 0.49f + damage.length;
                break;
            case 2:
                n = Random.Range(0, materialHolder.lShaftObjects.Count);
                blade = Instantiate(materialHolder.lShaftObjects[n], transform.position, Quaternion.identity);
                handle.transform.position += new Vector3(materialHolder.handleObjects[2].xOffset, materialHolder.handleObjects[2].yOffset, 0f);
                blade.transform.position += new Vector3(materialHolder.handleObjects[2].xOffset, materialHolder.handleObjects[2].yOffset, 0f);
                damage = blade.GetComponent<BladeDamage>();
                length = 2.04f + damage.length;
                break;
            case 3:
                n = Random.Range(0, materialHolder.sShaftObjects.Count);
                blade = Instantiate(materialHolder.sShaftObjects[n], transform.position, Quaternion.identity);
                handle.transform.position += new Vector3(materialHolder.handleObjects[3].xOffset, materialHolder.handleObjects[3].yOffset, 0f);
                blade.transform.position += new Vector3(materialHolder.handleObjects[3].xOffset, materialHolder.handleObjects[3].yOffset, 0f);
                damage = blade.GetComponent<BladeDamage>();
                length = 1.37f + damage.length;
                break;
        }

        // Adjust the hitbox size and position dynamically
        hitboxComponent.size = new Vector2(length + 0.5f, 0.5f);
        // Example: a type 0 hilt with a blade length of 1.25 gives length 2.0, so the box is 2.5
        // by 0.5 with offset (0.5, 0).
        hitboxComponent.offset = new Vector2((length / 2f) - 0.5f, 0f); // Set the offset to the center of the blade's length

        // Parenting comes after positioning, so the world positions set above are kept;
        // WeaponDamage later reaches this object through the blade's parent.
        handle.transform.parent = this.transform;
        blade.transform.parent = this.transform;
        // Materials must be assigned before WeaponDamage.Run, which switches on the handle and
        // blade material names.
        handle.GetComponentInChildren<MaterialChooser>().Run();
        blade.GetComponent<MaterialChooser>().Run();
        blade.GetComponent<WeaponDamage>().Run();
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && isHeld == false)
        {
            statsWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Leaving hides the window whether or not the weapon is held.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            statsWindow.SetActive(false);
        }
    }
}
