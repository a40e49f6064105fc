/*
 * Copies a texture's pixels into a new ARGB32 texture with mipmaps, applies it, and wraps the
 * whole texture in a sprite pivoted at its centre; the source must be readable.
 */
using UnityEngine;

public class ADS_FindItemInVideo_TextureToSprite : MonoBehaviour
{

    public static Sprite ConvertTextureToSprite(Texture2D texture)
    {
        Color[] pixels = texture.GetPixels(0, 0, texture.width, texture.height);

        Texture2D tex = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, true);
        tex.SetPixels(pixels);
        tex.Apply();

        return Sprite.Create(tex, new Rect(0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
    }

}
