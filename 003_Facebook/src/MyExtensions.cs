/*
 * Extension helpers that read XML with fallbacks, compare floats, fit UI aspect ratios to a
 * sprite, measure a RectTransform's world-space bounds and build a GameObject's scene path. The
 * XML helpers return the given default instead of throwing on null nodes, missing items or a bad
 * XPath.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public static class MyExtensions
{
    public static string GetNamedItem_Value(this XmlAttributeCollection attributes, string name, string defaultValue = null)
    {
        if (attributes == null)
        {
            return defaultValue;
        }
        XmlNode item = attributes.GetNamedItem(name);
        if (item != null)
        {
            return item.Value;
        }
        return defaultValue;
    }

    public static string SelectSingleNode_InnterText(this XmlNode node, string xpath, string defaultValue = "")
    {
        XmlNode selectedNode = null;
        if(node == null)
        {
            return defaultValue;
        }
        // Any exception from an invalid XPath expression is caught and treated as no match, so
        // callers get defaultValue.
        try
        {
            selectedNode = node.SelectSingleNode(xpath);
        }
        catch
        {
            selectedNode = null;
        }
        if (selectedNode == null)
        {
            return defaultValue;
        }
        return selectedNode.InnerText;
    }

    public static bool AlmostEquals(this float num1, float num2, float precision = 3e-45f)
    {
        return (Mathf.Abs(num1 - num2) <= precision);
    }
    
    
    /// <summary>
    /// Sets the fitter's ratio to the width over the height of the sprite's texture on the same
    /// object, e.g. 1024x512 gives 2.
    /// </summary>
    public static void AdaptAspectRatioFromTexture(this AspectRatioFitter thisAspect)
    {
        Image image = thisAspect.GetComponent<Image>();
        if (image)
        {
            Texture2D tex = image.sprite.texture;
            thisAspect.aspectRatio = ((float)tex.width) / ((float)tex.height);
        } else {
            Debug.Log("WARNING: No image for AspectRatioFitter");
        }
    }
    
    public static Rect GetWorldContourOfBoxes(this RectTransform thisTrans)
    {
        // The start values lie far outside normal coordinates, so the four corners overwrite them.
        // The result is an axis-aligned Rect over the corners, which also covers rotated
        // transforms.
        Vector2 bboxMin = new Vector2(999999f, 999999f);
        Vector2 bboxMax = new Vector2(-999999f, -999999f);
        Vector3[] v = new Vector3[4];
        thisTrans.GetWorldCorners(v);
                
        foreach (Vector3 corner in v)
        {
            bboxMin.x = Mathf.Min(corner.x, bboxMin.x);
            bboxMin.y = Mathf.Min(corner.y, bboxMin.y);
            bboxMax.x = Mathf.Max(corner.x, bboxMax.x);
            bboxMax.y = Mathf.Max(corner.y, bboxMax.y);
        }
        
        return new Rect(bboxMin, bboxMax-bboxMin);
    }
        
    public static string GetHiarchyPath(this GameObject obj)
    {
        // Walks parents up to the root and prepends each name, e.g. Canvas > Panel > Button gives
        // "/Canvas/Panel/Button".
        string name = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            name = "/" + obj.name + name;
        }
        return name;
    }
}
