/*
 * Places this bounds object just outside the left or right edge of the view, at a fixed local y of
 * 125. The view width is 2 * orthographicSize * aspect, and half the x scale is added so that an
 * object whose width equals its scale touches the edge. For example, size 5, aspect 0.5 and scale
 * 1 give x = -3 or 3.
 */
using UnityEngine;

public class PlatformJumper_PositionBoundsOnEdgeOfScreen : MonoBehaviour
{
    public enum Direction
    {
        left,
        right
    }

    public Direction boundsPosition;
    public Camera mainGameCamera;

    void Start()
    {
        float cameraSize = mainGameCamera.orthographicSize * 2;
        float width = cameraSize * mainGameCamera.aspect;

        //set position of bounds on the left or right of the camera
        if (boundsPosition == Direction.left)
        {          
            transform.localPosition = new Vector3(((width / 2) * -1) - transform.localScale.x / 2, 125, 0);
        }
        else
        {
            transform.localPosition = new Vector3((width / 2) + transform.localScale.x / 2, 125, 0);
        }
    }
}
