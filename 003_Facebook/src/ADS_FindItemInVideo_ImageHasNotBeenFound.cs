/*
 * Handles an item whose display window ended without a tap. While tapping is enabled, it activates
 * the first child of that item's to-search object and adds the not-found points; when tapping is
 * disabled, it does nothing.
 */
using UnityEngine;

public class ADS_FindItemInVideo_ImageHasNotBeenFound : MonoBehaviour {

    ADS_FindItemInVideo_PointsManager pointsManager;
    ADS_FindItemInVideo_PauseManager pauseManager;
    ADS_FindItemInVideo_ImageLinker imageLinker;

    public void Start() {
        pointsManager = ADS_FindItemInVideo_PointsManager.sharedInstance;
        pauseManager = GetComponent<ADS_FindItemInVideo_PauseManager>();
        imageLinker = GetComponent<ADS_FindItemInVideo_ImageLinker>();
    }

    public void ImageHasNotBeenFound(int imageItemIndex)
    {
        if (pauseManager.tappingEnabled)
        {
            imageLinker.imageLinks[imageItemIndex].toSearchImageItem.transform.GetChild(0).gameObject.SetActive(true);
            pointsManager.AddPointsForNotFindingImage();
        }
		
    }
}
