/*
 * Once in Awake, sets local y to orthographicSize + YpaddingOnTopOfCamera; for example, 5 + 2
 * gives 7.
 */
using UnityEngine;

public class PlatformJumper_PositionOnTopOfCamera : MonoBehaviour
{
    public Camera mainGameCamera;
    public float YpaddingOnTopOfCamera = 2;

    void Awake()
    {
        float cameraSize = mainGameCamera.orthographicSize * 2;
        transform.localPosition = new Vector3(0, ((cameraSize) / 2) + YpaddingOnTopOfCamera);
    }
}
