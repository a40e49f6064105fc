/*
 * Drives the timed appearance of the findable images over the playing video. Each frame after
 * StartDisplayManagerWhenContentIsAvailable, it reads the player's seek position and shows or
 * hides each item's linked in-video object against that item's show and hide times. When an item's
 * hide time passes, it checks the tap state, reports untapped items to the not-found handler and
 * marks the item processed so it is never touched again.
 */
using UnityEngine;

public class ADS_FindItemInVideo_DisplayManager : MonoBehaviour
{
    
    float currentPlayingTime;
    public MediaPlayerCtrl mediaPlayer;
    int currentImageItemToShow;

    ADS_FindItemInVideo_ImageItemData[] imageItemsData;
    /// <summary>
    /// One flag per item, set once its hide time has passed. The loop indexes this array,
    /// imageLinks and the data array with the same i, so there may be no more data items than seven
    /// or than links.
    /// </summary>
    bool[] processedImages = new bool[7];

    ADS_FindItemInVideo_ImageLinker imageLinker;
    ADS_FindItemInVideo_TapOnObject tapOnObject;
    ADS_FindItemInVideo_ImageHasNotBeenFound imageHasNotBeenFoundHandler;
    ADS_FindItemInVideo_ImageLinker.ImageLink[] imageLinks;

    public bool startDisplayManager = false;

    void Start () {
        imageItemsData = RetrieveImageItemData();
        imageLinker = ADS_FindItemInVideo_ImageLinker.sharedInstance;
        imageLinks = imageLinker.imageLinks;

        tapOnObject = GetComponent<ADS_FindItemInVideo_TapOnObject>();

        imageHasNotBeenFoundHandler = GetComponent<ADS_FindItemInVideo_ImageHasNotBeenFound>();
    }

    /// <summary>
    /// Re-reads the data because the loader fills the data manager after Start has run; only after
    /// that is the per-frame loop enabled.
    /// </summary>
    public void StartDisplayManagerWhenContentIsAvailable()
    {
        imageItemsData = RetrieveImageItemData();

        startDisplayManager = true;
    }
	
	void Update () {
		if(startDisplayManager)
        {
            currentPlayingTime = mediaPlayer.GetSeekPosition();

            for(int i=0; i< imageItemsData.Length; i++)
            {
                if(!processedImages[i])
                {
                    if (PlaytimeIsBehindStartTimeOfImageItem(imageItemsData[i]))
                    {
                        ShowImageItem(imageLinks[i].imageItem);
                    }
                    else
                    {
                        HideImageItem(imageLinks[i].imageItem);
                    }

                    // Example: with show 5 and hide 9, the item is hidden at position 3, shown at
                    // 6, and at 9 hidden and finalised whether or not it was tapped.
                    if (PlaytimeIsBehindEndTimeOfImageItem(imageItemsData[i]))
                    {
                        HideImageItem(imageLinks[i].imageItem);

                        if(!tapOnObject.IsObjectTapped(i))
                        {
                            imageHasNotBeenFoundHandler.ImageHasNotBeenFound(i);
                            Debug.Log("Image has not been found " + i);
                        }
                        
                        processedImages[i] = true;
                    }
                }
              
            }
        }
	}

    void HideImageItem(GameObject imageItem) 
    {
        imageItem.SetActive(false);
    }

    void ShowImageItem(GameObject imageItem)
    {
        imageItem.SetActive(true);
    }

    bool PlaytimeIsBehindStartTimeOfImageItem(ADS_FindItemInVideo_ImageItemData imageItemData)
    {
        if (currentPlayingTime >= imageItemData.timeToShow)
        {
            return true;
        }
        return false;
    }

    bool PlaytimeIsBehindEndTimeOfImageItem(ADS_FindItemInVideo_ImageItemData imageItemData)
    {
        if(currentPlayingTime >= imageItemData.timeToHide)
        {
            return true;
        }
        return false;
    }

    public ADS_FindItemInVideo_ImageItemData[] RetrieveImageItemData()
    {
        return GetComponent<ADS_FindItemInVideo_ImageDataManager>().imageItemsData;
    }
}
