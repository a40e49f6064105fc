/*
 * Shows a star rating by mapping a 0–5 value to one of the stars sprites and assigning it to
 * whichever of the Image and SpriteRenderer is set.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ratingscript : MonoBehaviour
{
    public Image ratingImage;
    public SpriteRenderer ratingSpriteRender;

    public Sprite[] stars = new Sprite[21];

    void Reset()
    {
    }
    void Awake()
    {
    }

    public void SetStars(float valueon5Scale)
    {
        // With 21 sprites, an input of 3.5 gives 3.5 / 5 × 20 = 14. Convert.ToInt16 rounds to the
        // nearest integer, and Min clamps values above 5 to the last sprite.
        int t = Convert.ToInt16(valueon5Scale / 5.0f * (float)(stars.Length - 1));
        t = Math.Min(t, stars.Length - 1);
        if (ratingImage)
        {
            ratingImage.sprite = stars[t];
        }
        if (ratingSpriteRender)
        {
            ratingSpriteRender.sprite = stars[t];
        }
    }
}
