/*
 * Each frame sets the x scale to the rendered width of the text: the tk2d mesh bounds if target1
 * is set, otherwise the TextMesh renderer bounds. When neither is set, the width is positive
 * infinity.
 */
using UnityEngine;

public class ScaleToText : MonoBehaviour
{
	public tk2dTextMesh target1;

    public TextMesh target2;

    private float GetTheWidth()
    {
        if (target1)
        {
            var bounds = target1.GetFontMesh().bounds;
            var size = bounds.size;
            return size.x;
        }
        else if (target2)
        {
            return target2.GetComponent<Renderer>().bounds.size.x;
        }
        return float.PositiveInfinity;
    }
	
	void Start ()
	{
        var scale = transform.localScale;
        scale.x = GetTheWidth();
        transform.localScale = scale;
	}

    private void Update()
    {
        var scale = transform.localScale;
        scale.x = GetTheWidth();
        transform.localScale = scale;
    }
}
