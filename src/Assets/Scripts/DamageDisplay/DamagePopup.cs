/*
 * Animates a floating damage number. Update raises the object from its spawn point by moveDistance
 * over duration. The GrowAndMove coroutine, started by StartPopup, grows the text's font from 1 to
 * the given size over growDuration, then fades alpha from 1 to 0 over duration and destroys the
 * object. The rise and the fade run on separate clocks, so the fade ends growDuration after the
 * rise stops.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DamagePopup : MonoBehaviour
{

    #region Variables

    public float duration = 1f;
    public float growDuration = 0.2f;
    public float moveDistance = 1f;

    public TextMeshPro damageText;

    private float currentTime = 0;
    private float sizeIncreaseTime = 0;
    private Vector3 startPosition;

    #endregion

    #region Methods

    private void Start()
    {
        startPosition = transform.position;
    }

    private void Update()
    {
        if (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            transform.position = startPosition + Vector3.up * Mathf.Lerp(0, moveDistance, currentTime/duration);
        }
    }

    public void StartPopup(int size)
    {
        StartCoroutine(GrowAndMove(size));
    }

    private IEnumerator GrowAndMove(int size)
    {
        damageText.fontSize = 1;
        while (sizeIncreaseTime < growDuration)
        {
            sizeIncreaseTime += Time.deltaTime;
            // The int cast truncates, so with size 10 the font steps through whole sizes; Lerp
            // clamps t, so the last frame lands exactly on size.
            damageText.fontSize = (int)Mathf.Lerp(1, size, sizeIncreaseTime / growDuration);
            yield return null;
        }
        float fadeTime = 0;
        while (fadeTime < duration)
        {
            fadeTime += Time.deltaTime;
            float alpha = Mathf.Lerp(1f, 0f, fadeTime / duration);
            damageText.color = new Color(damageText.color.r, damageText.color.g, damageText.color.b, alpha);
            yield return null;
        }
        Destroy(gameObject);
    }
    #endregion
}
