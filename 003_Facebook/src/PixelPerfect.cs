/*
 * Sizes a RectTransform to span the wanted number of screen pixels on each enabled axis, dividing
 * by the first Canvas found's scaleFactor. It then snaps the position to whole units. A value of
 * -1 leaves that axis untouched. Update re-fetches both components through Start and reapplies the
 * sizing every frame.
 */
using UnityEngine;

/* pixel perfect transformation */
public class PixelPerfect : MonoBehaviour {
    public int desireedX = -1; /* potentially worthless, -1 = off */
    public int desireedY = -1; /* potentially worthless, -1 = off */

    RectTransform thisRect;

    Canvas canvas;


    void Start() {
        thisRect = GetComponent<RectTransform>();
        canvas = FindObjectOfType<Canvas>();

        TheAction();

    }
	
    void Update () {
        Start();
        TheAction();
    }

    void TheAction()
    {
        Vector2 sizeDelta = thisRect.sizeDelta;
        if (desireedX != -1)
            sizeDelta.x = (float)desireedX / canvas.scaleFactor;
        if (desireedY != -1)
            sizeDelta.y = (float)desireedY / canvas.scaleFactor;

        thisRect.sizeDelta = sizeDelta;

        int sizeX, sizeY;
        sizeX = Mathf.RoundToInt(thisRect.sizeDelta.x);
        sizeY = Mathf.RoundToInt(thisRect.sizeDelta.y);

        Vector3 pos = transform.position;

        // Odd rounded sizes get a half-unit offset. For example, desireedX 90 at scaleFactor 2
        // gives width 45, so x 100.3 becomes 100.5.
        if (desireedX != -1)
            pos.x = Mathf.Round(pos.x) + (sizeX % 2 != 0 ? 0.5f : 0);
        if (desireedY != -1)
            pos.y = Mathf.Round(pos.y) + (sizeY % 2 != 0 ? 0.5f : 0);

        transform.position = pos;
    }
}
