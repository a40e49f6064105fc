using UnityEngine;

public class avoid_PlaceBoundsAtRightPosition : MonoBehaviour {

    public enum BoundsPosition
    {
        left = 0,
        right = 1
    }
    public BoundsPosition position;

    public Camera mainGameCamera;

    // Use this for initialization
    void Start()
    {
        PlaceBoundsOnPosition();
    }

    void PlaceBoundsOnPosition()
    {

        float boundsHeight = mainGameCamera.orthographicSize * 2;
        float boundsWidth = boundsHeight * mainGameCamera.aspect;
        float placementPosition = (boundsWidth / 2 + transform.localScale.x / 2) * -1; //First we complement the with of the boundswidth, and then by half the width of the bounds itself.
        if ((int)position == (int)BoundsPosition.right)
        {
            placementPosition *= -1;
        }

        transform.localPosition = new Vector2(placementPosition, 0f);
    }

}
