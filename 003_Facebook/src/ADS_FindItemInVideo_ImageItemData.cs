/*
 * Serializable record for one findable item: its sprite, its position in percent of the video, its
 * show and hide times, and its scale.
 */
using UnityEngine;

[System.Serializable]
public class ADS_FindItemInVideo_ImageItemData
{
    public int itemID;
    public Sprite imageToFind;
    public float x_Position;
    public float y_Position;
    public int timeToShow;
    public int timeToHide;
    public float x_scale;
    public float y_scale;

    /// <summary>
    /// Copies the parsed VideoPosition fields and fixes the scale at 1 on both axes; itemID later
    /// indexes the ImageLinker's links.
    /// </summary>
    public ADS_FindItemInVideo_ImageItemData(int itemID, Sprite imageToFind, VideoPosition imageItemData)
    {
        this.itemID = itemID;
        this.imageToFind = imageToFind;
        this.x_Position = imageItemData.x;
        this.y_Position = imageItemData.y;
        this.timeToShow = imageItemData.TimeToShow;
        this.timeToHide = imageItemData.TimeToHide;
        x_scale = 1.0f;
        y_scale = 1.0f;
    }

}
