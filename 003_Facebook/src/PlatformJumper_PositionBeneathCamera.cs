/*
 * Once in Awake, sets local y to minus (orthographicSize + padding); for example, size 5 with
 * padding 2 gives -7.
 */
using UnityEngine;

public class PlatformJumper_PositionBeneathCamera : MonoBehaviour
{
    public Camera mainGameCamera;
    public float YpaddingBeneathCamera = 2;

    void Awake()
    {
        float cameraSize = mainGameCamera.orthographicSize * 2;

        transform.localPosition = new Vector3(0, -1 * (((cameraSize) / 2) + YpaddingBeneathCamera) );
    }
}
