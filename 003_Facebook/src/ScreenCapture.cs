// Grabs pixels of the active render target (RenderTexture.active, or the screen) into a new texture; DrawCanvasOnGui copies its canvas camera's image with it each frame.
using UnityEngine;

public static class ScreenCapture
{
	/// <summary>
	/// A new texture of rect's size holding the pixels of rect read from the active render
	/// target, written at (destX, destY).
	/// </summary>
	public static Texture2D Capture(Rect rect, int destX, int destY)
	{
		Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		texture.ReadPixels(rect, destX, destY);
		texture.Apply();
		return texture;
	}
}
