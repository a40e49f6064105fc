/*
 * Keeps a static reference to itself, set in Awake so that Start methods elsewhere can read it. It
 * also holds an array pairing each item's in-video object with its to-search object, indexed by
 * item ID.
 */
using UnityEngine;

public class ADS_FindItemInVideo_ImageLinker : MonoBehaviour
{
    public static ADS_FindItemInVideo_ImageLinker sharedInstance;

    public ImageLink[] imageLinks;

    public void Awake()
    {
        sharedInstance = this;
    }

    public ImageLink GetImageLink(int id)
    {
        return imageLinks[id];
    }

    [System.Serializable]
    public class ImageLink
    {
        public GameObject imageItem;
        public GameObject toSearchImageItem;
        public ImageLink (GameObject imageItem, GameObject toSearchImageItem)
        {
            this.imageItem = imageItem;
            this.toSearchImageItem = toSearchImageItem;
        }
    }
}
