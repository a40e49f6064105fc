/*
 * Prepares the item content and brings the video to a playable state. Update polls the loader
 * until content is loaded, then creates content and loads the file once
 * StartCreatingContentAndStartVideo has been called. It creates content again once the video
 * reports a width, because placement depends on the video size. Meanwhile it keeps calling Play
 * until the player reaches READY, and after tap-to-start it schedules the playing flags three
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADS_FindItemInVideo_SetupContent : MonoBehaviour
{

    public MediaPlayerCtrl mediaPlayer;

    ADS_FindItemInVideo_ImageItemData[] imageItemsData;
    ADS_FindItemInVideo_ImageLinker imageLinker;
    ADS_FindItemInVideo_LoadDataFromTALTANO dataFromTALTANO;


    /// <summary>
    /// Set by SetTapToStartTappedToTrue and checked before the playing flags are scheduled.
    /// </summary>
    public bool tapToStartTapped;

    bool videoDimensionsReceived;
    bool contentCreated;
    bool videoPlayerIsDoneLoading;
    bool isPlayingVideo;
    bool retrievedImageData;

    float widthOfScreen = 1024f;
    float heightOfScreen = 576.6213f;

    bool playingVideoIsCalled;
    bool invokedPlayingVideo;

    void Start()
    {
        imageLinker = ADS_FindItemInVideo_ImageLinker.sharedInstance;
        dataFromTALTANO = gameObject.GetComponent<ADS_FindItemInVideo_LoadDataFromTALTANO>();
        CheckForImageData();
    }

    public void StartCreatingContentAndStartVideo()
    {
        playingVideoIsCalled = true;
    }

    public void CheckForImageData()
    { 
        retrievedImageData = dataFromTALTANO.contentLoaded;
    }

	void Update ()
    {

        if (!retrievedImageData)
        {
            CheckForImageData();
        }

        if (retrievedImageData && playingVideoIsCalled)
        {
            CreateContent();
            mediaPlayer.Load(mediaPlayer.m_strFileName);
            playingVideoIsCalled = false;
        }
		
        // A non-zero width is taken as the sign that the video dimensions are available for
        // positioning.
        if (!contentCreated && !videoDimensionsReceived)
        {
            if (mediaPlayer.GetVideoWidth() != 0)
            {
                videoDimensionsReceived = true;
            }
        }

        if (!contentCreated && videoDimensionsReceived)
        {
            CreateContent();
            contentCreated = true;
        }

        // Play is repeated every frame below READY until SetPlayingVideoToTrue sets the playing
        // flags.
        if (!videoPlayerIsDoneLoading && !isPlayingVideo)
        {
            if(mediaPlayer.GetCurrentState() < MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
            {
                Debug.Log("Calling play");
                mediaPlayer.Play();
            }
        }

        // invokedPlayingVideo keeps the three-second Invoke from being scheduled again on later
        // frames.
        if(!invokedPlayingVideo && !isPlayingVideo && mediaPlayer.GetCurrentState() >= MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
        {
            if (tapToStartTapped)
            {
                Debug.Log("SETUPCONTENT SetPlayingVideoToTrue = true");
                Invoke("SetPlayingVideoToTrue", 3.0f);
                invokedPlayingVideo = true;
            }
        } 
	}

    public void SetTapToStartTappedToTrue()
    {
        tapToStartTapped = true;
    }

    public void SetPlayingVideoToTrue()
    {
        isPlayingVideo = true;
        videoPlayerIsDoneLoading = true;
    }

    /// <summary>
    /// For each item, looks up its link by itemID, puts the item's sprite on the to-search object,
    /// then scales and places the in-video object.
    /// </summary>
    public void CreateContent()
    {
        imageItemsData = RetrieveImageItemData();

        for (int i = 0; i < imageItemsData.Length; i++)
        {
            ADS_FindItemInVideo_ImageLinker.ImageLink link = imageLinker.GetImageLink(imageItemsData[i].itemID);
            GameObject toFindImage = link.toSearchImageItem;
            GameObject imageToFind = link.imageItem;

            toFindImage.GetComponent<Image>().sprite = imageItemsData[i].imageToFind;
            ScaleRecttransform(imageToFind.GetComponent<RectTransform>(), imageItemsData[i].x_scale, imageItemsData[i].y_scale);

            SetPositionOfRectTransform(imageToFind.GetComponent<RectTransform>(), imageItemsData[i].x_Position, imageItemsData[i].y_Position);
            
        }
    }

    public ADS_FindItemInVideo_ImageItemData[] RetrieveImageItemData()
    {
        return GetComponent<ADS_FindItemInVideo_ImageDataManager>().imageItemsData;
    }

    public void ScaleRecttransform(RectTransform rectToScale, float scale_x, float scale_y)
    {
        rectToScale.localScale = new Vector2(scale_x, scale_y);
    }

    /// <summary>
    /// Converts a position given in percent of the video into a screen anchor. It shifts by the
    /// black-bar fraction on the axis that has bars, then flips y because UI anchors count from the
    /// bottom.
    /// </summary>
    public void SetPositionOfRectTransform(RectTransform rectToPosition, float pos_x, float pos_y)
    {

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        float screenAspect = (float)screenHeight / (float)screenWidth;

        float videoWidth = mediaPlayer.GetVideoWidth();
        float videoHeight = mediaPlayer.GetVideoHeight();

        float videoAspect = (float)videoWidth / (float)videoHeight;

        float blackAreaPercentageVertical = 0;
        float blackAreaPercentageHorizontal = 0;

        float returnedX = 0;
        float returnedY = 0;

        // Compares video width over height with screen height over width and records a one-side
        // bar fraction for at most one axis.
        if (videoAspect > screenAspect)
        {
            float zoomedInScreenHeight = screenHeight / videoAspect;
            float blackPixels = screenWidth - zoomedInScreenHeight;
            float blackPixelsToOneSide = blackPixels / 2;
            float percentageBlackPixels = blackPixelsToOneSide / screenWidth;
            blackAreaPercentageHorizontal = percentageBlackPixels;
        }
        else if (videoAspect < screenAspect)
        {
            float zoomedInScreenWidth = screenWidth * videoAspect;
            float blackPixels = screenHeight - zoomedInScreenWidth;
            float blackPixelsToOneSide = blackPixels / 2;

            float percentageBlackPixels = blackPixelsToOneSide / screenHeight;
            blackAreaPercentageVertical = percentageBlackPixels;
        }
        else if (videoAspect == screenAspect)
        {
            Debug.Log("No Black");
        }

        if (blackAreaPercentageHorizontal > 0)
        {
            // The position is squeezed into the span between the bars and shifted past one bar:
            // with a bar of 0.1 and pos_y 50, 0.5 * 0.8 + 0.1 = 0.5, which flips to 0.5.
            float areaToFillUp = 1 - ((blackAreaPercentageHorizontal) * 2);

            float imagePosInRelationToVideo = ((pos_y) / 100) * areaToFillUp;

            imagePosInRelationToVideo += blackAreaPercentageHorizontal;

            returnedY = imagePosInRelationToVideo;

            returnedX = (pos_x) / 100;

            returnedY = 1 - returnedY;
        }
        else if (blackAreaPercentageVertical > 0)
        {
            float areaToFillUp = 1 - ((blackAreaPercentageVertical) * 2);

            float imagePosInRelationToVideo = ((pos_x) / 100) * areaToFillUp;

            imagePosInRelationToVideo += blackAreaPercentageVertical;

            returnedX = imagePosInRelationToVideo;

            returnedY = (pos_y) / 100;

            returnedY = 1 - returnedY;
        }
        else
        {
            // Without bars, position 25, 40 becomes anchor (0.25, 0.6).
            returnedX = (pos_x) / 100;
            returnedY = (pos_y) / 100;

            returnedY = 1 - returnedY;
        }

        // Min and max anchors are equal and the offset is zero, so the object's pivot sits exactly
        // on that point.
        rectToPosition.anchorMin = new Vector2(returnedX, returnedY);
        rectToPosition.anchorMax = rectToPosition.anchorMin;
        rectToPosition.anchoredPosition = Vector2.zero;

    }
}
