// Pixel lookups for the image filters (ProfileMainPage's blur).
public static class TextureFilter
{
	/// <summary>
	/// The index in a row-major pixel array of width w and height h of pixel (x, y), with x and y
	/// clamped to the image so a kernel reaching past the border reads the edge pixel.
	/// </summary>
	public static int GetIndex(int x, int y, int w, int h)
	{
		if (x < 0) x = 0;
		if (x > w - 1) x = w - 1;
		if (y < 0) y = 0;
		if (y > h - 1) y = h - 1;
		return y * w + x;
	}
}
