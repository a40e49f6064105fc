using UnityEngine;

public class Whackem_TextureToSprite : MonoBehaviour
{
    public static Sprite ConvertTextureToSprite(Texture2D texture)
    {
        //Compress the incomming texture to Make the executable less CPU intensive
        texture.Compress(false);
        //Create our Image using the Sprite Class, passing in our Texture
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
