/*
 * On Awake, uses BrandData.AvatarMask to choose between "avatar" and "avatar2" under this object's
 * parent. Without the mask it hides "avatar" and destroys this object; with the mask it hides
 * "avatar2".
 */
using UnityEngine;

public class removeavatarmask : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        GameObject t = Helper.FindInChildren(this.gameObject.transform.parent.gameObject, "avatar");
        GameObject t2 = Helper.FindInChildren(this.gameObject.transform.parent.gameObject, "avatar2");
        if (!BrandData.AvatarMask)
        {
            t.SetActive(false);
            Destroy(this.gameObject);
        }
        else
        {
            t2.SetActive(false);
        }
    }
}
