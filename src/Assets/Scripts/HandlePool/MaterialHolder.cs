/*
 * Holds inspector-edited data: lists of MaterialData entries for positive and negative materials,
 * HandleObjectData entries pairing a prefab with an x and y offset, four plain GameObject lists,
 * and currentDepth starting at 1. None of these classes has behaviour; [System.Serializable] lets
 * Unity show and save the two data classes inside the lists.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class MaterialData
{
    public Material material;
    public float weight;
    public int startValue;
    public int endValue;
    public bool doesInverse;
    public int exponentialStart;
    public int exponentialEnd;
    public int fadeOutValue;
    public int intervalValue;
}

[System.Serializable]
public class HandleObjectData
{
    public GameObject prefab;
    public float xOffset;
    public float yOffset;
}

public class MaterialHolder : MonoBehaviour
{
    public int currentDepth = 1;
    public List<MaterialData> positiveMaterials = new();
    public List<MaterialData> negativeMaterials = new();
    public List<HandleObjectData> handleObjects = new();
    public List<GameObject> lHiltObjects = new();
    public List<GameObject> sHiltObjects = new();
    public List<GameObject> lShaftObjects = new();
    public List<GameObject> sShaftObjects = new();
}
