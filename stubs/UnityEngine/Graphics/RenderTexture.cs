// Stand-in for UnityEngine's RenderTexture, Graphics and GL (Unity engine is not available here): a render texture holds pixels that only these calls draw into.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class RenderTexture : Texture
	{
		int w, h;
		Color32[] pixels = new Color32[0];

		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>
		/// Unity does not resize a render texture that is already created; here a new size just
		/// drops the pixels.
		/// </summary>
		public override int width { get { return w; } set { w = value; pixels = new Color32[0]; } }
		public override int height { get { return h; } set { h = value; pixels = new Color32[0]; } }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public int antiAliasing { get; set; } = 1;

		internal override Color32[] PixelData
		{
			get
			{
				if (pixels.Length != w * h) pixels = new Color32[Math.Max(0, w * h)];
				return pixels;
			}
		}

		public bool Create() { return PixelData != null; }

		public void Release() { pixels = new Color32[0]; }
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

		// Draws into the active render texture; the rect is in the coordinates set by GL.LoadPixelMatrix (pixels by default).
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null || texture == null) return;
			int w = rt.width, h = rt.height;
			float x0 = GL.ToPixelX(screenRect.xMin, w), x1 = GL.ToPixelX(screenRect.xMax, w);
			float y0 = GL.ToPixelY(screenRect.yMin, h), y1 = GL.ToPixelY(screenRect.yMax, h);
			int px = (int)Math.Round(Math.Min(x0, x1)), py = (int)Math.Round(Math.Min(y0, y1));
			texture.DrawInto(rt.PixelData, w, h, px, py, (int)Math.Round(Math.Max(x0, x1)) - px, (int)Math.Round(Math.Max(y0, y1)) - py);
		}

	}

	public static class GL
	{
		static bool hasMatrix;
		static float left, right, bottom, top;

		internal static void ResetState() { hasMatrix = false; }

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
			hasMatrix = true;
			GL.left = left; GL.right = right; GL.bottom = bottom; GL.top = top;
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			RenderTexture rt = RenderTexture.active;
			// With no active render texture Unity clears the screen; here nothing happens.
			if (!clearColor || rt == null) return;
			Color32[] p = rt.PixelData;
			Color32 c = backgroundColor;
			for (int i = 0; i < p.Length; i++) p[i] = c;
		}

		internal static float ToPixelX(float x, int w) { return hasMatrix && right != left ? (x - left) / (right - left) * w : x; }

		internal static float ToPixelY(float y, int h) { return hasMatrix && top != bottom ? (y - bottom) / (top - bottom) * h : y; }
	}
}
