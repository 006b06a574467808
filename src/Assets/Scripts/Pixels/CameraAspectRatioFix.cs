using UnityEngine;

/// <summary>
/// Letterboxes or pillarboxes the camera to a 16:9 view centred on the screen.
/// </summary>
public class CameraAspectRatioFix : MonoBehaviour
{
    private void Start()
    {
        // Runs once, so a later change of screen size needs another call to Adjust.
        Adjust();
    }

    public void Adjust()
    {

        Camera camera = GetComponent<Camera>();
        float targetAspect = 16.0f / 9.0f; // 16:9 aspect ratio for the target resolution

        // Get the current screen aspect ratio
        float currentAspect = (float)Screen.width / Screen.height;

        // Scale the camera's viewport to keep the aspect ratio consistent with the target
        float windowAspect = currentAspect / targetAspect;

        // Adjust the camera's viewport size if the aspect ratio is off
        if (windowAspect < 1.0f)  // Screen is too tall
        {
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = windowAspect;
            rect.x = 0;
            // At 1920x1200 the aspect is 1.6 and windowAspect 0.9, so the view is 0.9 high with
            // 0.05 bars above and below.
            rect.y = (1.0f - windowAspect) / 2.0f;
            camera.rect = rect;
        }
        else  // Screen is too wide
        {
            float inverseAspect = 1.0f / windowAspect;
            Rect rect = camera.rect;
            rect.width = inverseAspect;
            rect.height = 1.0f;
            // At 2560x1080, windowAspect is about 1.333, so the view is 0.75 wide and starts at
            // 0.125.
            rect.x = (1.0f - inverseAspect) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
        }
    }
}
