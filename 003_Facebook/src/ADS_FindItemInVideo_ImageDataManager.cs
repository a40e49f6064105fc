/*
 * Holds the item data array that the loader writes and the display and setup components read.
 */
using UnityEngine;

public class ADS_FindItemInVideo_ImageDataManager : MonoBehaviour
{
    public ADS_FindItemInVideo_ImageItemData[] imageItemsData;
}
