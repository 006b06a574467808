/*
 * Picks a sprite material for a weapon part by a weighted random choice that depends on depth. Run
 * takes the positive list past depth 10 and the negative list otherwise. It recomputes each
 * entry's weight from that entry's depth curve with AdjustWeights, and ChooseMaterial then rolls
 * against those weights. The weights are written onto the entries held by MaterialHolder, so every
 * chooser using that list sees the latest values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialChooser : MonoBehaviour
{
    private MaterialHolder materialHolder;
    private List<MaterialData> availableMaterials;

    public void Run()
    {
        materialHolder = GameObject.Find("RoomManager").GetComponent<MaterialHolder>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        if (materialHolder.currentDepth > 10)
        {
            availableMaterials = materialHolder.positiveMaterials;
        }
        else
        {
            availableMaterials = materialHolder.negativeMaterials;
        }

        for (int i = 0; i < availableMaterials.Count; i++)
        {
            availableMaterials[i].weight = AdjustWeights(availableMaterials[i].startValue, availableMaterials[i].endValue, availableMaterials[i].exponentialStart, availableMaterials[i].exponentialEnd,
                availableMaterials[i].fadeOutValue, availableMaterials[i].doesInverse, availableMaterials[i].intervalValue);
            // Entries 2 and 3 get a small floor weight when their curve gives zero, so they can
            // still be picked; the list needs at least four entries for these indices.
            if (availableMaterials[2].weight == 0f)
            {
                availableMaterials[2].weight = 0.5f;
            }
            else if (availableMaterials[3].weight == 0f)
            {
                availableMaterials[3].weight = 0.1f;
            }
        }

        spriteRenderer.material = ChooseMaterial();
    }

    /// <summary>
    /// Maps depth to a weight. It is 0 before exponentialStart, then a squared ease from startValue
    /// to endValue up to exponentialEnd. If doesInverse is set, it eases back toward startValue
    /// over the next intervalValue depths, and it is fadeOutValue after that. Example: start 0, end
    /// 8, range 5 to 15 at depth 10 gives t = 0.25 and a weight of 2.
    /// </summary>
    private float AdjustWeights(int startValue, int endValue, int exponentialStart, int exponentialEnd, int fadeOutValue, bool doesInverse, int intervalValue)
    {
        if (materialHolder.currentDepth < exponentialStart)
        {
            return 0; // Fully zero before the exponential range starts
        }
        else if (materialHolder.currentDepth < exponentialEnd)
        {
            // Normalize the depth to a value between 0 and 1 over the range of exponential growth
            float t = Mathf.Pow(Mathf.InverseLerp(exponentialStart, exponentialEnd, materialHolder.currentDepth), 2);
            return Mathf.Lerp(startValue, endValue, t);
        }
        else if (doesInverse && materialHolder.currentDepth < exponentialEnd + intervalValue)
        {
            // Normalize the depth to a value between 0 and 1 over the range of exponential decay
            float t = Mathf.Pow(Mathf.InverseLerp(exponentialStart + intervalValue, exponentialEnd + intervalValue, materialHolder.currentDepth), 2);
            // Example: range 5 to 15 with interval 10 at depth 18 gives InverseLerp(15, 25, 18) =
            // 0.3, so t = 0.09; at depth 15 t is 0, which meets the growth curve at endValue.
            return Mathf.Lerp(endValue, startValue, t);
        }
        return fadeOutValue; // Fade-out value after the exponential range ends
    }

    private Material ChooseMaterial()
    {
        float totalWeight = 0f;
        foreach (var entry in availableMaterials)
        {
            totalWeight += entry.weight;
        }

        float randomValue = (float)(new System.Random().NextDouble() * totalWeight);
        float cumulativeWeight = 0f;

        foreach (var entry in availableMaterials)
        {
            cumulativeWeight += entry.weight;
            // Because of <=, a roll of exactly 0 returns the first entry even when its weight is
            // 0.
            if (randomValue <= cumulativeWeight)
            {
                return entry.material;
            }
        }

        // Reached when the list is empty.
        return null; // Fallback
    }
}
