/*
 * Draws a solid box over this RectTransform with immediate-mode GUI, refilling a 1x1 texture with
 * color on every OnGUI call. By default the box matches the rect scaled by the Canvas scaleFactor
 * and centred on its screen point. A positive size component replaces that width or height in
 * pixels. The static globalDisable stops drawing in every instance.
 */
using UnityEngine;

public class PixelPerfectLine : MonoBehaviour {

    public Vector2 size = new Vector2(-1, 5);
    public Color color = Color.white;


    static public bool globalDisable = false;

    RectTransform thisTrans;

    Canvas canvas;

    Texture2D texture;

    void Start () {
        thisTrans = transform as RectTransform;
        canvas = FindObjectOfType<Canvas>();
        texture = new Texture2D(1, 1);
    }

    void Update () {
    }

    void OnGUI() {
        if (globalDisable)
            return;

        texture.SetPixel(0, 0, color);
        texture.Apply();

        // Changes the box style of the current global skin, so later GUI.Box calls using that skin
        // also draw with this texture and no border.
        GUI.skin.box.normal.background = texture;
        GUI.skin.box.border = new RectOffset(0, 0, 0, 0);

        Vector2 pos = RectTransformUtility.WorldToScreenPoint(null, thisTrans.position);
        Rect position = new Rect(pos, new Vector2(thisTrans.rect.width, thisTrans.rect.height) * canvas.scaleFactor);
        // Centres the box. A size override applied after this keeps the left and bottom screen
        // edges fixed.
        position.position -= position.size / 2f;

        if (size.x > 0)
            position.width = size.x;
        if (size.y > 0)
            position.height = size.y;

        // Screen points have their origin at the bottom left, while GUI rects start at the top
        // left. With Screen.height 1000, y 100 and height 5, the box top lands at 895.
        position.y = Screen.height - position.y - position.height;

        GUI.Box(position, GUIContent.none);

    }

    Rect RoundRect(Rect rec)
    {
        rec.x = Mathf.Round(rec.x);
        rec.y = Mathf.Round(rec.y);
        rec.width = Mathf.Round(rec.width);
        rec.height = Mathf.Round(rec.height);
        return rec;
    }
    
}
