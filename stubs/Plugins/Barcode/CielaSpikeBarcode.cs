// Stand-in for CielaSpike's Unity Barcode plug-in (CielaSpike.Unity.Barcode), encoding and decoding through ZXing.Net.
using System;
using UnityEngine;

namespace CielaSpike.Unity.Barcode
{
    public enum BarcodeType { Code128, EAN_13, QR_CODE }

    public class DecodeOptions
    {
        public bool TryHarder { get; set; }
    }

    public class DecodeResult
    {
        public static readonly DecodeResult None = new DecodeResult(false, null);

        public DecodeResult(bool success, string text)
        {
            Success = success;
            Text = text;
        }

        public bool Success { get; private set; }
        public string Text { get; private set; }
    }

    public class EncodeResult
    {
        readonly Color32[] m_Pixels;
        readonly int m_Width, m_Height;
        Texture2D m_Texture;

        internal EncodeResult(Color32[] pixels, int width, int height)
        {
            Success = true;
            m_Pixels = pixels;
            m_Width = width;
            m_Height = height;
        }

        internal EncodeResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public bool Success { get; private set; }
        public string ErrorMessage { get; private set; }

        public Texture2D GetTexture()
        {
            if (!Success) return null;
            if (m_Texture == null)
            {
                m_Texture = new Texture2D(m_Width, m_Height, TextureFormat.RGBA32, false);
                m_Texture.SetPixels32(m_Pixels);
                m_Texture.Apply();
            }
            return m_Texture;
        }
    }

    public interface IBarcodeDecoder
    {
        DecodeOptions Options { get; }
        DecodeResult Decode(Color32[] colors, int width, int height);
    }

    public interface IBarcodeEncoder
    {
        EncodeResult Encode(string content);
        EncodeResult Encode(string content, int width, int height);
    }

    public static class Barcode
    {
        public static IBarcodeDecoder GetDecoder()
        {
            return GetDecoder(new DecodeOptions());
        }

        public static IBarcodeDecoder GetDecoder(DecodeOptions options)
        {
            return new Decoder(options ?? new DecodeOptions());
        }

        public static IBarcodeEncoder GetEncoder(BarcodeType type)
        {
            return new Encoder(type);
        }

        sealed class Decoder : IBarcodeDecoder
        {
            public Decoder(DecodeOptions options) { Options = options; }

            public DecodeOptions Options { get; private set; }

            public DecodeResult Decode(Color32[] colors, int width, int height)
            {
                string text = ZXingBridge.Decode(colors, width, height, Options.TryHarder);
                return text == null ? DecodeResult.None : new DecodeResult(true, text);
            }
        }

        sealed class Encoder : IBarcodeEncoder
        {
            const int DefaultSize = 256;
            readonly BarcodeType m_Type;

            public Encoder(BarcodeType type) { m_Type = type; }

            public EncodeResult Encode(string content)
            {
                return Encode(content, DefaultSize, DefaultSize);
            }

            public EncodeResult Encode(string content, int width, int height)
            {
                ZXing.BarcodeFormat format = m_Type == BarcodeType.Code128 ? ZXing.BarcodeFormat.CODE_128
                    : m_Type == BarcodeType.EAN_13 ? ZXing.BarcodeFormat.EAN_13 : ZXing.BarcodeFormat.QR_CODE;
                try
                {
                    int w, h;
                    Color32[] pixels = ZXingBridge.Encode(content, format, width, height, out w, out h);
                    return new EncodeResult(pixels, w, h);
                }
                catch (Exception e)
                {
                    return new EncodeResult(e.Message);
                }
            }
        }
    }
}

namespace CielaSpike.Unity
{
    // Engine pixels (rows bottom to top) to and from ZXing.Net (rows top to bottom); shared with the NatCam stand-in.
    internal static class ZXingBridge
    {
        public static string Decode(Color32[] colors, int width, int height, bool tryHarder)
        {
            if (colors == null || width <= 0 || height <= 0 || colors.Length < width * height) return null;
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = colors[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    rgba[o] = c.r; rgba[o + 1] = c.g; rgba[o + 2] = c.b; rgba[o + 3] = c.a;
                }
            }
            var source = new ZXing.RGBLuminanceSource(rgba, width, height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32);
            var reader = new ZXing.BarcodeReaderGeneric();
            reader.Options.TryHarder = tryHarder;
            ZXing.Result result = reader.Decode(source);
            return result == null ? null : result.Text;
        }

        public static Color32[] Encode(string content, ZXing.BarcodeFormat format, int width, int height, out int w, out int h)
        {
            var writer = new ZXing.BarcodeWriterPixelData
            {
                Format = format,
                Options = new ZXing.Common.EncodingOptions { Width = width, Height = height }
            };
            ZXing.Rendering.PixelData data = writer.Write(content);
            w = data.Width;
            h = data.Height;
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int o = (y * w + x) * 4; // BGRA
                    pixels[(h - 1 - y) * w + x] = new Color32(data.Pixels[o + 2], data.Pixels[o + 1], data.Pixels[o], data.Pixels[o + 3]);
                }
            }
            return pixels;
        }
    }
}

namespace CielaSpike
{
    // The Thread Ninja plug-in's namespace, which the scripts import without using its members.
    public enum TaskState { Init, Running, Done, Cancelled, Error }
}
