/*
 * Compresses a texture in place at normal quality and wraps the whole texture in a sprite pivoted
 * at its centre.
 */
using UnityEngine;

public class avoid_TextureToSprite : MonoBehaviour {

	public static Sprite ConvertTextureToSprite(Texture2D texture){
		texture.Compress (false);
		return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
    }

}
