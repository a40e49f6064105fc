/*
 * Adds the wrong-tap points while tapping is enabled; the points and pause managers both come from
 * this same object, not from the shared instance.
 */
using UnityEngine;

public class ADS_FindItemInVideo_TappedWrong : MonoBehaviour
{
    ADS_FindItemInVideo_PointsManager pointsManager;
    ADS_FindItemInVideo_PauseManager pauseManager;

    private void Start()
    {
        pointsManager = GetComponent<ADS_FindItemInVideo_PointsManager>();
        pauseManager = GetComponent<ADS_FindItemInVideo_PauseManager>();
    }

    public void UserTappedWrong()
    {
        if (pauseManager.tappingEnabled)
        {
            Debug.Log("User pressed wrong");
            pointsManager.AddPointsForUserTappingWrong();
        }
    }
}
