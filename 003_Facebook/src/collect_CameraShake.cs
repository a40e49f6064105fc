/*
 * Shakes the assigned camera around its starting position for duration seconds with random offsets
 * up to magnitude, then puts it back exactly.
 */
using UnityEngine;
using System.Collections;

public class collect_CameraShake : MonoBehaviour
{
    public Camera mainGameCamera;
    public float duration = 3f;
    public float magnitude = 0.5f;

    public void StartCameraShake()
    {
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        Vector3 originalCamPos = mainGameCamera.transform.position;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper stays at 1 for the first 75 percent of the duration, then falls linearly
            // to 0. Example: with 3 seconds, full shake lasts until 2.25 s and is at half strength
            // at 2.625 s.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            mainGameCamera.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        mainGameCamera.transform.position = originalCamPos;
    }
}
