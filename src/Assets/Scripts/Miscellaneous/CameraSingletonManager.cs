/*
 * Keeps one camera object alive across scene loads: the first instance persists, and any later
 * copy destroys itself in Awake.
 */
using UnityEngine;

public class CameraSingletonManager : MonoBehaviour
{
    // Instance of objects
    private static CameraSingletonManager instance;
    
    // Singleton Design Pattern
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
