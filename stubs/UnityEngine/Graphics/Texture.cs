// Stand-in for UnityEngine's Texture, Texture2D and their enums (Unity engine is not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum FilterMode { Point = 0, Bilinear = 1 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public Vector2 texelSize { get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); } }

		// Pixels of the image, bottom row first as Unity orders them; null for textures holding no pixels.
		internal virtual Color32[] PixelData { get { return null; } }

		internal Color32 Sample(int x, int y)
		{
			Color32[] p = PixelData;
			int w = width, h = height;
			if (p == null || w <= 0 || h <= 0) return new Color32(0, 0, 0, 255);
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			else
			{
				x = x < 0 ? 0 : (x >= w ? w - 1 : x);
				y = y < 0 ? 0 : (y >= h ? h - 1 : y);
			}
			return p[y * w + x];
		}

		internal Color SampleBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(Sample(x0, y0), Sample(x0 + 1, y0), tx);
			Color b = Color.Lerp(Sample(x0, y0 + 1), Sample(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}

		// Copies this texture's pixels scaled into the block (dx, dy, dw, dh) of a pixel array.
		internal void DrawInto(Color32[] dst, int dstW, int dstH, int dx, int dy, int dw, int dh)
		{
			if (dw <= 0 || dh <= 0) return;
			for (int y = Math.Max(0, dy); y < Math.Min(dstH, dy + dh); y++)
				for (int x = Math.Max(0, dx); x < Math.Min(dstW, dx + dw); x++)
				{
					float u = (x - dx + 0.5f) / dw, v = (y - dy + 0.5f) / dh;
					dst[y * dstW + x] = filterMode == FilterMode.Point
						? Sample((int)(u * width), (int)(v * height))
						: (Color32)SampleBilinear(u, v);
				}
		}
	}

	public sealed class Texture2D : Texture
	{
		int w, h;
		Color32[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			format = textureFormat;
			Allocate(width, height);
		}

		public override int width { get { return w; } set { throw new Exception("Texture2D width is read-only"); } }
		public override int height { get { return h; } set { throw new Exception("Texture2D height is read-only"); } }
		internal override Color32[] PixelData { get { return pixels; } }

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color32[])pixels.Clone();
			return copy;
		}

		bool HasAlpha { get { return format != TextureFormat.RGB24; } }

		void Allocate(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			pixels = new Color32[w * h];
			if (!HasAlpha)
				for (int i = 0; i < pixels.Length; i++) pixels[i].a = 255;
		}

		Color32 Store(Color32 c)
		{
			if (!HasAlpha) c.a = 255;
			return c;
		}

		public Color GetPixel(int x, int y) { return Sample(x, y); }

		public Color GetPixelBilinear(float u, float v) { return SampleBilinear(u, v); }

		public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

		// Mipmaps are not kept here: level 0 is the image itself.
		public Color[] GetPixels(int miplevel) { CheckMip(miplevel); return GetPixels(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * w + x + i];
			return result;
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public Color32[] GetPixels32(int miplevel) { CheckMip(miplevel); return GetPixels32(); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = Store(color);
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

		public void SetPixels(Color[] colors, int miplevel) { CheckMip(miplevel); SetPixels(colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
		}

		public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, w, h, colors); }

		public void SetPixels32(Color32[] colors, int miplevel) { CheckMip(miplevel); SetPixels32(colors); }

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
		}

		/// <summary>
		/// Unity keeps the mip chain and reads or writes any level; here every level but 0 throws.
		/// </summary>
		static void CheckMip(int miplevel)
		{
			if (miplevel != 0) throw new ArgumentException("Only mip level 0 is kept by this stand-in");
		}

		void CheckBlock(int x, int y, int bw, int bh)
		{
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + bw + "," + bh + ") for a " + w + "x" + h + " texture");
		}

		// Unity leaves the contents undefined after a resize; here they start cleared.
		public bool Resize(int width, int height) { Allocate(width, height); return true; }

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			Allocate(width, height);
			return true;
		}

		public void Apply() { }

		/// <summary>
		/// makeNoLongerReadable is ignored, so the pixels stay readable, where Unity refuses later
		/// reads.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		/// <summary>
		/// Unity compresses the pixels and switches format to a compressed one; here pixels and
		/// format stay as they are.
		/// </summary>
		public void Compress(bool highQuality) { }

		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		// Reads from the active RenderTexture; the screen itself is never drawn here, so it reads black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture rt = RenderTexture.active;
			int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
			for (int j = 0; j < sh; j++)
				for (int i = 0; i < sw; i++)
				{
					int x = destX + i, y = destY + j;
					if (x < 0 || y < 0 || x >= w || y >= h) continue;
					int rx = sx + i, ry = sy + j;
					Color32 c = new Color32(0, 0, 0, 255);
					if (rt != null && rx >= 0 && ry >= 0 && rx < rt.width && ry < rt.height)
						c = rt.PixelData[ry * rt.width + rx];
					pixels[y * w + x] = Store(c);
				}
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }

		/// <summary>
		/// Any image the decoder reads is taken, as RGB24 unless it is a PNG, where Unity loads
		/// only PNG and JPG; markNonReadable is ignored.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (img == null || img.Data == null) return false;
			bool png = data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Allocate(img.Width, img.Height);
			for (int y = 0; y < h; y++)
			{
				int src = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, src += 4)
					pixels[y * w + x] = Store(new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]));
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = HasAlpha;
			var comp = alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
			using (var ms = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(alpha), w, h, comp, ms);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG() { return EncodeToJPG(75); }

		public byte[] EncodeToJPG(int quality)
		{
			using (var ms = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(false), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Math.Clamp(quality, 1, 100));
				return ms.ToArray();
			}
		}

		byte[] TopDownBytes(bool alpha)
		{
			int n = alpha ? 4 : 3;
			byte[] b = new byte[w * h * n];
			int k = 0;
			for (int y = h - 1; y >= 0; y--)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					b[k++] = c.r; b[k++] = c.g; b[k++] = c.b;
					if (alpha) b[k++] = c.a;
				}
			return b;
		}
	}
}
