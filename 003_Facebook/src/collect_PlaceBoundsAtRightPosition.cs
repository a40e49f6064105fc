using UnityEngine;

public class collect_PlaceBoundsAtRightPosition : MonoBehaviour
{
    public enum BoundsPosition
    {
        left,
        right
    }

    public BoundsPosition position;
    public Camera mainGameCamera;

    void Start()
    {
        PlaceBoundsOnPosition();
    }

    void PlaceBoundsOnPosition()
    {
        // first calculate the height of the camera
        float height = mainGameCamera.orthographicSize * 2;

        // with the height calculate the width using the aspect ratio
        float width = height * mainGameCamera.aspect;

        // calculate the left position of the camera by getting the half screen width then decreasing 
        // it by half of the width the current bounds object is using

        float halfScreen = width / 2 + transform.localScale.x / 2;

        halfScreen *= -1f;

        // if we currently need to position it on the right then make it inverted of the left
        if (position == BoundsPosition.right)
        {
            halfScreen *= -1;
        }

        transform.localPosition = new Vector2(halfScreen, 0f);
    }
}
