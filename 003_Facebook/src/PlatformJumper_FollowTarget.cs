/*
 * Keeps this object at x = 0 and at the highest y the target has ever reached plus
 * y_positionOffset. The view therefore climbs with the target but never moves down when it falls,
 * and z is left unchanged.
 */
using UnityEngine;

/// <summary>
/// Camera Y-axis follower.
/// Positions the camera. Is used to isolate the camera in the gameplay. 
/// Makes it possible to disable the direct connection to the main player. 
/// Makes it feel more smooth and game-designer friendly.
/// Used by main camera in game.
/// </summary>

public class PlatformJumper_FollowTarget : MonoBehaviour {

    public float y_positionOffset = 50;
    public Transform target;
    private float maxHeightOfTarget;
    
	void Start () {
        maxHeightOfTarget = target.position.y;
        CenterCameraOnTarget();
    }
	
	void Update () {
        float currentHeightOfTarget = target.position.y;

        if (currentHeightOfTarget > maxHeightOfTarget)
        {
            maxHeightOfTarget = currentHeightOfTarget;
        }

        CenterCameraOnTarget();
    }

    private void CenterCameraOnTarget()
    {
        transform.position = new Vector3(0, maxHeightOfTarget + y_positionOffset, transform.position.z);
    }
}
