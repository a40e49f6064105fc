/*
 * Finds a font whose fontNames list contains the name, ignoring case. When none matches, it logs a
 * warning and falls back to the first slot.
 */
using System;
using UnityEngine;

public class FontTable : MonoBehaviour
{
    public Font[] fonts = new Font[3];
    
    public Font GetFontByName(string name)
    {
        foreach(Font ownFont in fonts)
        {
            foreach(string defName in ownFont.fontNames)
            {
                if(defName.ToUpper() == name.ToUpper())
                {
                    return ownFont;
                }
            }
        }
        Debug.Log("WARNING: font '" + name + "' not found");
        return fonts[0];
    }
}
