// Stand-in for the device's input and sensor state that Unity reads from the phone (set by Host).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class DeviceState
    {
        // Keys/mouse buttons held, and those that went down/up for the current frame only.
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        // Taps: released at the end of the frame that saw them down.
        public static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static string inputString = "";
        public static Vector3 acceleration;
        public static DeviceOrientation deviceOrientation;

        public static int screenWidth;
        public static int screenHeight;
        public static float dpi;
        public static ScreenOrientation orientation;

        public static int vibrations;
        public static bool activityIndicator;
        public static bool cameraPermission;
        public static string deviceUniqueIdentifier;
        public static string deviceModel;
        public static string deviceName;
        public static string operatingSystem;
        public static bool supportsGyroscope;
        public static bool supportsLocationService;
        public static bool supportsAccelerometer;
        public static bool supportsVibration;

        public static float keyboardHeight;

        static DeviceState()
        {
            Reset();
            Host.ResetHooks += Reset;
            Host.FrameHooks += EndFrame;
        }

        // Runs the static constructor, which subscribes to the host's reset and frame hooks.
        public static void EnsureInit() { }

        public static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            releaseAfterFrame.Clear();
            axes.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            inputString = "";
            acceleration = new Vector3(0f, 0f, -1f);
            deviceOrientation = DeviceOrientation.Portrait;
            // Screen size and dpi start at these fixed values and change only through the host,
            // whereas Unity reads them from the device.
            screenWidth = 1080;
            screenHeight = 1920;
            dpi = 420f;
            orientation = ScreenOrientation.Portrait;
            vibrations = 0;
            activityIndicator = false;
            cameraPermission = true;
            deviceUniqueIdentifier = null;
            // Device model, name and OS are fixed strings here until the host sets them, whereas
            // Unity reports the real device's values.
            deviceModel = "Generic Android Phone";
            deviceName = "<unknown>";
            operatingSystem = "Android OS 13 / API-33";
            supportsGyroscope = true;
            supportsLocationService = true;
            supportsAccelerometer = true;
            supportsVibration = true;
            keyboardHeight = 0.4f;
            Input.ResetState();
            Screen.ResetState();
            TouchScreenKeyboard.ResetState();
            Handheld.ResetState();
        }

        // Called once per frame after Update: "down"/"up" last one frame.
        static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in releaseAfterFrame)
            {
                held.Remove(k);
                up.Add(k);
            }
            releaseAfterFrame.Clear();
            inputString = "";
            Input.location.Advance();
        }

        public static void SetOrientation(ScreenOrientation value)
        {
            bool wasPortrait = orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
            bool isPortrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
            if (wasPortrait != isPortrait)
            {
                int w = screenWidth;
                screenWidth = screenHeight;
                screenHeight = w;
            }
            orientation = value;
        }

        public static void Press(KeyCode key)
        {
            if (!held.Contains(key)) down.Add(key);
            held.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }
    }
}
