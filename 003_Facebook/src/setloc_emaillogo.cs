/*
 * On start, if bufferme holds the key named m_playerprefsname, deletes it and overrides this
 * Image's sprite with myimage, so the swap happens once per stored key.
 */
using UnityEngine;
using UnityEngine.UI;

public class setloc_emaillogo : MonoBehaviour
{
    public Sprite myimage;
    public string m_playerprefsname = string.Empty;
    // Use this for initialization
    void Start ()
    {
        if (bufferme.HasKey(m_playerprefsname))
        {
                bufferme.DeleteKey(m_playerprefsname);
                Image t = gameObject.GetComponent<Image>();
                t.overrideSprite = myimage;
        }
    }
}
