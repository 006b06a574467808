/*
 * Plays the player-damage sound and jitters the camera's local position by up to magnitude on each
 * axis for duration seconds, then puts it back. A shake requested while another is running still
 * plays the sound, but the shake itself is dropped because Shake exits when isShaking is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public bool isShaking = false;
    public AudioClip playerDamage;

    public void CallCameraShake(float duration, float magnitude)
    {
        MusicManager.PlaySFX(playerDamage);
        StartCoroutine(Shake(duration, magnitude));
    }
    private IEnumerator Shake(float duration, float magnitude)
    {
        if (isShaking)
        {
            yield break;
        }

        isShaking = true;

        Vector3 originalPos = transform.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            if (PlayerHealth.isDead == true)
            {
                yield break;
            }
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = originalPos + new Vector3(x, y, 0f);

            elapsed += Time.deltaTime;

            yield return null;
        }
        // Restoring the saved position keeps repeated shakes from drifting the camera.
        transform.localPosition = originalPos;

        isShaking = false;
    }
}
