// Stand-in for UnityEngine's WWW (Unity engine is not available here): real HTTP through WebTransfer, file:// and jar:file:// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebTransfer m_Transfer;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		// A request with post data is a POST, else a GET.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Transfer = new WebTransfer(url, postData != null ? "POST" : "GET", postData, headers);
			m_Transfer.Start();
		}

		public override bool keepWaiting { get { return !m_Transfer.IsDone; } }

		public string url { get { return m_Transfer.Url; } }
		public bool isDone { get { return m_Transfer.IsDone; } }
		public float progress { get { return m_Transfer.DownloadProgress; } }
		public int bytesDownloaded { get { return (int)m_Transfer.BytesDownloaded; } }
		/// <summary>
		/// The priority is only stored, and nothing in this stub reads it; in Unity it sets the
		/// priority of the thread that decompresses an asset bundle.
		/// </summary>
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

		public string error
		{
			get { m_Transfer.WaitIfLocal(); return m_Transfer.IsDone || m_Transfer.Finished ? m_Transfer.Error : null; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return Ready() ? m_Transfer.ResponseHeaders : new Dictionary<string, string>(); }
		}

		public byte[] bytes
		{
			get { return Ready() ? m_Transfer.Data : new byte[0]; }
		}

		public string text
		{
			get { return Ready() ? WebTransfer.DecodeText(m_Transfer.Data, m_Transfer.ResponseHeaders) : string.Empty; }
		}

		public Texture2D texture { get { return MakeTexture(false); } }
		public Texture2D textureNonReadable { get { return MakeTexture(true); } }

		// Data of a remote request read before it is done is empty, as Unity reports.
		bool Ready()
		{
			m_Transfer.WaitIfLocal();
			if (m_Transfer.IsDone || m_Transfer.Finished) return true;
			Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
			return false;
		}

		Texture2D MakeTexture(bool markNonReadable)
		{
			Texture2D tex = new Texture2D(2, 2);
			byte[] data = bytes;
			if (data.Length > 0) tex.LoadImage(data, markNonReadable);
			return tex;
		}

		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }

		// The clip carries the length read from the file's header (WAV, MP3, Ogg Vorbis); no samples are decoded.
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			int samples, channels, frequency;
			AudioHeader.Read(bytes, out samples, out channels, out frequency);
			string name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url.Split('?')[0]));
			return AudioClip.Create(name, samples, channels, frequency, stream);
		}

		public void Dispose() { m_Transfer.Abort(); }

		// Spaces become '+'; reserved, control and non-ASCII bytes become %xx.
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.Length == 0) return string.Empty;
			const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (string.IsNullOrEmpty(s)) return s;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int hex;
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && int.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out hex))
				{
					bytes.Add((byte)hex);
					i += 2;
				}
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}

	// Reads the sample count, channels and rate from audio file headers.
	internal static class AudioHeader
	{
		public static void Read(byte[] d, out int samples, out int channels, out int frequency)
		{
			samples = 44100; channels = 1; frequency = 44100;
			if (d == null || d.Length < 12) { samples = 1; return; }
			if (Tag(d, 0, "RIFF") && Tag(d, 8, "WAVE")) ReadWav(d, ref samples, ref channels, ref frequency);
			else if (Tag(d, 0, "OggS")) ReadOgg(d, ref samples, ref channels, ref frequency);
			else ReadMp3(d, ref samples, ref channels, ref frequency);
		}

		static bool Tag(byte[] d, int at, string tag)
		{
			if (at + tag.Length > d.Length) return false;
			for (int i = 0; i < tag.Length; i++) if (d[at + i] != tag[i]) return false;
			return true;
		}

		static int U16(byte[] d, int at) { return d[at] | d[at + 1] << 8; }
		static int U32(byte[] d, int at) { return d[at] | d[at + 1] << 8 | d[at + 2] << 16 | d[at + 3] << 24; }

		static void ReadWav(byte[] d, ref int samples, ref int channels, ref int frequency)
		{
			int bits = 16;
			for (int at = 12; at + 8 <= d.Length;)
			{
				int size = U32(d, at + 4);
				if (Tag(d, at, "fmt ") && at + 24 <= d.Length)
				{
					channels = Math.Max(1, U16(d, at + 10));
					frequency = Math.Max(1, U32(d, at + 12));
					bits = Math.Max(8, U16(d, at + 22));
				}
				else if (Tag(d, at, "data"))
				{
					int len = Math.Min(size < 0 ? int.MaxValue : size, d.Length - at - 8);
					samples = Math.Max(1, len / (channels * bits / 8));
					return;
				}
				if (size < 0) return;
				at += 8 + size + (size & 1);
			}
		}

		// Vorbis: rate and channels from the identification header, length from the last page's granule position.
		static void ReadOgg(byte[] d, ref int samples, ref int channels, ref int frequency)
		{
			for (int i = 0; i + 16 <= d.Length && i < 512; i++)
				if (d[i] == 1 && Tag(d, i + 1, "vorbis")) { channels = Math.Max(1, (int)d[i + 11]); frequency = Math.Max(1, U32(d, i + 12)); break; }
			for (int i = d.Length - 14; i >= 0; i--)
			{
				if (!Tag(d, i, "OggS")) continue;
				long granule = (uint)U32(d, i + 6) | (long)U32(d, i + 10) << 32;
				if (granule > 0) samples = (int)Math.Min(granule, int.MaxValue);
				return;
			}
		}

		// MP3: the first frame header gives rate, channels and bit rate; the length is the data size over the bit rate.
		static void ReadMp3(byte[] d, ref int samples, ref int channels, ref int frequency)
		{
			int at = 0;
			if (Tag(d, 0, "ID3") && d.Length > 10)
				at = 10 + ((d[6] & 0x7f) << 21 | (d[7] & 0x7f) << 14 | (d[8] & 0x7f) << 7 | (d[9] & 0x7f));
			int[] rates = { 44100, 48000, 32000 };
			int[] kbps1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
			int[] kbps2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
			for (; at + 4 <= d.Length; at++)
			{
				if (d[at] != 0xFF || (d[at + 1] & 0xE6) != 0xE2) continue;
				int version = (d[at + 1] >> 3) & 3;
				int bitIndex = d[at + 2] >> 4, rateIndex = (d[at + 2] >> 2) & 3;
				if (version == 1 || bitIndex == 0 || bitIndex == 15 || rateIndex == 3) continue;
				int rate = rates[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
				int kbps = version == 3 ? kbps1[bitIndex] : kbps2[bitIndex];
				frequency = rate;
				channels = (d[at + 3] >> 6) == 3 ? 1 : 2;
				double seconds = (d.Length - at) * 8.0 / (kbps * 1000.0);
				samples = Math.Max(1, (int)(seconds * rate));
				return;
			}
			samples = 1;
		}
	}
}
