/*
 * Tints the attached Image, Renderer material and Text, whichever exist, with a theme colour read
 * from an attribute of overallinterface.rootnode. The shorthand tags 1, 2 and 3 stand for
 * PrimaryColor, SecondaryColor and TertiaryColor. Nothing changes if rootnode is null or the
 * attribute is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadThemeColor : MonoBehaviour
{

    public string colorTag;

    public bool forcealpha;
    public float forcedAlpha = 1;

    void Start()
    {

        if (colorTag == "1") { colorTag = "PrimaryColor"; }
        if (colorTag == "2") { colorTag = "SecondaryColor"; }
        if (colorTag == "3") { colorTag = "TertiaryColor"; }

        // world couldn't be created
        if (overallinterface.rootnode == null)
        {
            return;
        }

        string colorToUse = overallinterface.rootnode.Attributes.GetNamedItem_Value(colorTag);
        if (colorToUse != null)
        {
            Color theColor = overallinterface.DeductColor(colorToUse);
            if (forcealpha)
            {
                // forcedAlpha replaces only the alpha and keeps the theme's RGB.
                theColor.a = forcedAlpha;
            }

            if (GetComponent<Image>()) GetComponent<Image>().color = theColor;
            if (GetComponent<Renderer>()) GetComponent<Renderer>().material.color = theColor;
            if (GetComponent<Text>()) GetComponent<Text>().color = theColor;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
