/*
 * Turns data from the TaltanoLinkScript into the game's item content. Start parses the position
 * string into VideoPosition records. Update waits until the first custom texture exists and
 * loading has finished. It then builds one item per record, sets the logo and video path, hands
 * the items to the data manager and starts the display manager, once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ADS_FindItemInVideo_LoadDataFromTALTANO : MonoBehaviour
{
	
    TaltanoLinkScript taltanoLink;
	bool dataFromTALTANOLoaded;
    public ADS_FindItemInVideo_ImageItemData[] imageItemData;

    public MediaPlayerCtrl mediaPlayer;
    public ADS_FindItemInVideo_ImageDataManager imageDataManager;
    public ADS_FindItemInVideo_SetupContent contentSetup;
    public ADS_FindItemInVideo_DisplayManager displayManager;
    public Image companyLogo;
    public bool contentLoaded = false;


    List<VideoPosition> positions = new List<VideoPosition>();
    public void Start()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();


        displayManager = gameObject.GetComponent<ADS_FindItemInVideo_DisplayManager>();

        // Records are separated by '&' and fields by ','; each record needs four integers: x, y,
        // show and hide. For example "10,20,3,8&50,60,12,18" yields two records, while an empty or
        // short record makes int.Parse or the array index throw.
        string[] posl = taltanoLink.stringData.Split('&');
        foreach (string e in posl)
        {
            string[] ee = e.Split(',');
            VideoPosition pos = new VideoPosition()
            {
                x = int.Parse(ee[0]),
                y = int.Parse(ee[1]),
                TimeToShow = int.Parse(ee[2]),
                TimeToHide = int.Parse(ee[3])
            };
            positions.Add(pos);
        }

    }

    public void Update()
    {

        if (!dataFromTALTANOLoaded)
        {
            if (TaltanoDataIsLoaded())
            {
                if (!taltanoLink.IsLoading())
                {
                    dataFromTALTANOLoaded = true;
                }

            }
        }

        if (!contentLoaded)
        {
            if (dataFromTALTANOLoaded)
            {
                imageItemData = new ADS_FindItemInVideo_ImageItemData[positions.Count];

                Debug.Log("Getting the imagedata");
                Debug.Log("Image data length: " + imageItemData.Length);

                for (int i = 0; i < imageItemData.Length; i++)
                {
                    int j = i + 1;
                    Debug.Log(j + " IS THE THING");
                    // Texture 0 is the logo, so item i takes texture i + 1; there must be one
                    // texture per record beyond it.
                    Sprite sprite = ADS_FindItemInVideo_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[i + 1]);
                    imageItemData[i] = new ADS_FindItemInVideo_ImageItemData(i, sprite, positions[i]);
                    Debug.Log(positions[i]);
                }
                Debug.Log("Fetching the logo");
                Sprite logoSprite = ADS_FindItemInVideo_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[0]);
                Debug.Log("Setting video path");
                mediaPlayer.m_strFileName = "file://" + taltanoLink.customVideoPaths[0];
                Debug.Log("Passing data to the ImageDataManager");
                imageDataManager.imageItemsData = imageItemData;
                Debug.Log ("Setting companylogo");
                companyLogo.sprite = logoSprite ;
                // Started only after the data manager is filled, since the display manager
                // re-reads its data here; contentLoaded is what SetupContent polls.
                displayManager.StartDisplayManagerWhenContentIsAvailable();
                contentLoaded = true;
            }

        }

    }

    bool TaltanoDataIsLoaded()
    {
		bool dataLoaded = false;
		if (taltanoLink.CustomTextures [0] != null) {
			dataLoaded = true;
		}
        return dataLoaded;
    }

}
