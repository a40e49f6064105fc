// Stand-in for the NatCam camera plug-in (NatCamU.Core, NatCamU.Extended): the camera shows the frame the host supplies; barcode detection runs ZXing.Net on it.
using System;
using UnityEngine;
using UnityEngine.UI;
using NatCamU.Extended;

namespace NatCamU.Core
{
    public enum Facing { Rear = 0, Front = 1 }

    public delegate void BarcodeCallback(Barcode barcode);

    public static class NatCam
    {
        static BarcodeCallback s_BarcodeCallback;
        static bool s_DetectOnce;
        static Texture2D s_LastScanned;
        static int s_LastScannedVersion = -1;

        static NatCam()
        {
            Host.ResetHooks += () =>
            {
                IsPlaying = false;
                s_BarcodeCallback = null;
                s_LastScanned = null;
                s_LastScannedVersion = -1;
            };
            Host.FrameHooks += Scan;
        }

        public static bool IsPlaying { get; private set; }
        public static Facing Facing { get; private set; }

        // The preview shows the host's camera frame.
        public static Texture Preview
        {
            get { return PluginHost.CameraFrame; }
        }

        /// <summary>
        /// In this stub, Play only records the facing and sets IsPlaying; no device camera is
        /// started, unlike NatCam.
        /// </summary>
        public static void Play(Facing facing)
        {
            Facing = facing;
            IsPlaying = true;
        }

        public static void Pause()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// The format argument is ignored in this stub, so any code ZXing decodes reaches the
        /// callback, and Scan always reports it as ALL; NatCam reports the format it actually
        /// detected.
        /// </summary>
        public static void DetectBarcode(BarcodeCallback callback, BarcodeFormat format = BarcodeFormat.ALL, bool detectOnce = true)
        {
            s_BarcodeCallback = callback;
            s_DetectOnce = detectOnce;
            s_LastScanned = null;
        }

        // Once per frame while playing, a new camera frame is scanned; a found code goes to the callback.
        static void Scan()
        {
            Texture2D frame = PluginHost.CameraFrame;
            if (!IsPlaying || s_BarcodeCallback == null || frame == null) return;
            if (ReferenceEquals(frame, s_LastScanned) && s_LastScannedVersion == PluginHost.CameraFrameVersion) return;
            s_LastScanned = frame;
            s_LastScannedVersion = PluginHost.CameraFrameVersion;
            string text = CielaSpike.Unity.ZXingBridge.Decode(frame.GetPixels32(), frame.width, frame.height, true);
            if (text == null) return;
            BarcodeCallback callback = s_BarcodeCallback;
            if (s_DetectOnce) s_BarcodeCallback = null;
            callback(new Barcode(text, BarcodeFormat.ALL));
        }
    }

    public class NatCamBehaviour : MonoBehaviour
    {
        public RawImage preview;
        public Facing facing = Facing.Rear;

        public virtual void Start()
        {
            NatCam.Play(facing);
            if (preview != null) preview.texture = NatCam.Preview;
        }

        // -1 switches to the other camera; 0 is the rear one, 1 the front one.
        public virtual void SwitchCamera(int camera = -1)
        {
            facing = camera == -1 ? (facing == Facing.Rear ? Facing.Front : Facing.Rear) : (Facing)Mathf.Clamp(camera, 0, 1);
            if (NatCam.IsPlaying) NatCam.Play(facing);
        }
    }
}

namespace NatCamU.Extended
{
    public enum BarcodeFormat { QR = 1, EAN_13 = 2, EAN_8 = 4, DATA_MATRIX = 8, PDF_417 = 16, CODE_128 = 32, CODE_93 = 64, CODE_39 = 128, ALL = 255 }

    public struct Barcode
    {
        public readonly string data;
        public readonly BarcodeFormat format;

        public Barcode(string data, BarcodeFormat format)
        {
            this.data = data;
            this.format = format;
        }

        public override string ToString() { return "(" + format + ", " + data + ")"; }
    }
}
