// Stand-in for UnityEngine's WebCamTexture and WebCamDevice (Unity engine is not available here): cameras and their picture are what the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		internal string deviceName;
		internal bool frontFacing;

		public string name { get { return deviceName; } }
		public bool isFrontFacing { get { return frontFacing; } }
	}

	public sealed class WebCamTexture : Texture
	{
		internal static readonly List<WebCamDevice> hostDevices = new List<WebCamDevice>();
		internal static Texture2D hostFrame;

		bool playing, started;

		public static WebCamDevice[] devices { get { return hostDevices.ToArray(); } }

		public WebCamTexture(string deviceName) : this(deviceName, 0, 0) { }

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
		{
			this.deviceName = string.IsNullOrEmpty(deviceName) && hostDevices.Count > 0 ? hostDevices[0].name : deviceName;
		}

		public string deviceName { get; set; }
		public bool isPlaying { get { return playing; } }
		public int videoRotationAngle { get { return 0; } }

		// Unity reports 16x16 until the camera has delivered its first frame.
		bool HasFrame { get { return started && hostFrame != null; } }
		public override int width { get { return HasFrame ? hostFrame.width : 16; } set { } }
		public override int height { get { return HasFrame ? hostFrame.height : 16; } set { } }
		internal override Color32[] PixelData { get { return HasFrame ? hostFrame.PixelData : new Color32[16 * 16]; } }

		// Plays when the host has that camera and the app holds the camera permission.
		public void Play()
		{
			bool known = false;
			foreach (WebCamDevice d in hostDevices) known |= d.name == deviceName;
			if (!known || !DeviceState.cameraPermission)
			{
				Debug.LogError("WebCamTexture: cannot start camera '" + deviceName + "'");
				return;
			}
			playing = true;
			started = true;
		}

		public void Pause() { playing = false; }
		public void Stop() { playing = false; }

		public Color[] GetPixels()
		{
			Color32[] p = PixelData;
			Color[] c = new Color[p.Length];
			for (int i = 0; i < p.Length; i++) c[i] = p[i];
			return c;
		}

		public Color32[] GetPixels32() { return GetPixels32(null); }

		public Color32[] GetPixels32(Color32[] colors)
		{
			Color32[] p = PixelData;
			if (colors == null || colors.Length < p.Length) colors = new Color32[p.Length];
			p.CopyTo(colors, 0);
			return colors;
		}
	}
}
