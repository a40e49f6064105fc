/*
 * Records which items the player has found. A tap counts only once per item and only while tapping
 * is enabled. It then adds the found points, removes the item from the to-search list, activates
 * the first child of the in-video object and marks the item tapped. The display manager reads that
 * mark when the item's time runs out.
 */
using UnityEngine;

public class ADS_FindItemInVideo_TapOnObject : MonoBehaviour
{
    /// <summary>
    /// Indexed by item ID, so IDs must be below seven.
    /// </summary>
    public bool[] tappedState = new bool[7];

    public ADS_FindItemInVideo_ToSearchImagesList toSearchImagesList;

    ADS_FindItemInVideo_PointsManager pointsManager;
    ADS_FindItemInVideo_ImageLinker imageLinker;
    ADS_FindItemInVideo_PauseManager pauseManager;

    void Start()
    {
        pointsManager = ADS_FindItemInVideo_PointsManager.sharedInstance;
        imageLinker = ADS_FindItemInVideo_ImageLinker.sharedInstance;
        pauseManager = GetComponent<ADS_FindItemInVideo_PauseManager>();
    }

    public bool IsObjectTapped(int imageItemID)
    {
        return tappedState[imageItemID];
    }

    public void UserTappedOnImageItem(int imageItemID)
    {
        if (!tappedState[imageItemID])
        {
            if (pauseManager.tappingEnabled)
            {
                Debug.Log("Adding points for finding image");

                pointsManager.AddPointsForUserFoundImage();
                toSearchImagesList.RemoveImageAndLeftAlignOthers(imageItemID);
                imageLinker.imageLinks[imageItemID].imageItem.transform.GetChild(0).gameObject.SetActive(true);
                tappedState[imageItemID] = true;
            }
            
        }
	}
}
