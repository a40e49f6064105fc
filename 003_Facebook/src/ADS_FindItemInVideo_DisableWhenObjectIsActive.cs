/*
 * Each frame, hides one object while another is active in the hierarchy and shows it again
 * otherwise, unless ignoreSettingActive leaves it as it was.
 */
using UnityEngine;

public class ADS_FindItemInVideo_DisableWhenObjectIsActive : MonoBehaviour
{
    public GameObject objectToCheck;
    public GameObject objectToHide;
    public bool ignoreSettingActive = false;

    private void Update()
    {
        if (objectToCheck.activeInHierarchy)
        {
            objectToHide.SetActive(false);
        }
        else
        {
            if (!ignoreSettingActive)
            {
                objectToHide.SetActive(true);
            }
        }
    }
}
