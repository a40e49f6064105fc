/*
 * Each time the player raises OnResize, multiplies the target's scale on every axis by screen
 * height over width. On 1920 by 1080 that factor is 0.5625, and repeated events compound.
 */
using UnityEngine;

public class ADS_FindItemInVideo_ScaleVideo : MonoBehaviour
{
    public MediaPlayerCtrl m_srcVideo;
    public GameObject objectToScale;

    void Start()
    {
        m_srcVideo.OnResize += OnResize;
    }

    void OnResize()
    {
        float scaleY = (float)Screen.height / (float)Screen.width;
        var newScale = new Vector3(objectToScale.transform.localScale.x * scaleY, objectToScale.transform.localScale.y * scaleY, objectToScale.transform.localScale.z * scaleY);
        objectToScale.transform.localScale = newScale;
    }
}
