// Stand-in for UnityEngine's Screen, Resolution and SleepTimeout (Unity engine is not available here).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static Screen() { DeviceState.EnsureInit(); }

        internal static void ResetState()
        {
            sleepTimeout = SleepTimeout.SystemSetting;
            fullScreen = true;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
        }

        public static int width { get { return DeviceState.screenWidth; } }
        public static int height { get { return DeviceState.screenHeight; } }
        public static float dpi { get { return DeviceState.dpi; } }

        public static Resolution currentResolution
        {
            // Fixed at 60 here; Unity reports the display's real rate.
            get { return new Resolution { width = DeviceState.screenWidth, height = DeviceState.screenHeight, refreshRate = 60 }; }
        }

        /// <summary>
        /// Unity lists all supported modes; here only the current one.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        /// <summary>
        /// The whole screen here; Unity excludes notches and rounded corners on devices that have
        /// them.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        // Turning between portrait and landscape swaps width and height, as the device does.
        // AutoRotation keeps the current orientation (the host can turn the device).
        public static ScreenOrientation orientation
        {
            get { return DeviceState.orientation; }
            set
            {
                if (value == ScreenOrientation.AutoRotation || value == ScreenOrientation.Unknown) return;
                DeviceState.SetOrientation(value);
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            DeviceState.screenWidth = width;
            DeviceState.screenHeight = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // preferredRefreshRate is ignored here, unlike Unity.
            SetResolution(width, height, fullscreen);
        }
    }
}
