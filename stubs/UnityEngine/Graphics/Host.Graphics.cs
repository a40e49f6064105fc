// The host's part for the graphics, audio and physics stand-ins (not a Unity API): cameras of the device, and collisions for tests to send.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Host
	{
		[ModuleInitializer]
		internal static void InitGraphics()
		{
			ResetHooks += ResetGraphics;
			FrameHooks += AudioSource.Advance;
		}

		static void ResetGraphics()
		{
			RenderTexture.active = null;
			GL.ResetState();
			GUI.ResetState();
			Physics.ResetState();
			AudioSource.ResetAll();
			WebCamTexture.hostDevices.Clear();
			WebCamTexture.hostFrame = null;
		}

		// Adds a camera to WebCamTexture.devices.
		public static void AddWebCamDevice(string name, bool isFrontFacing)
		{
			WebCamTexture.hostDevices.Add(new WebCamDevice { deviceName = name, frontFacing = isFrontFacing });
		}

		// The picture every playing WebCamTexture shows (its size becomes the camera's size).
		public static Texture2D WebCamFrame
		{
			get { return WebCamTexture.hostFrame; }
			set { WebCamTexture.hostFrame = value; }
		}

		// The Collision that OnCollisionEnter and friends receive when the object hits `collider`.
		public static Collision MakeCollision(Collider collider) { return new Collision(collider); }

		// The Collision2D that OnCollisionEnter2D and friends receive when the object hits `collider`.
		public static Collision2D MakeCollision2D(Collider2D collider) { return new Collision2D(collider); }
	}
}
