/*
 * Shows MaterialHolder's current depth, refreshed every frame from the RoomManager object found at
 * Start.
 */
using UnityEngine;
using TMPro;

public class DepthText : MonoBehaviour
{
    MaterialHolder materialHolder;
    [SerializeField] private TextMeshProUGUI textComponent;
    
    private void Start()
    {
        materialHolder = GameObject.Find("RoomManager").GetComponent<MaterialHolder>();
    }

    private void Update()
    {
        textComponent.text = materialHolder.currentDepth.ToString();
    }
}
