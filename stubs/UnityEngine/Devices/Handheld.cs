// Stand-in for UnityEngine's Handheld (Unity engine is not available here): vibrations are counted for the host.
namespace UnityEngine
{
    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0,
        InversedLarge = 1,
        Small = 2,
        InversedSmall = 3
    }

    public static class Handheld
    {
        static AndroidActivityIndicatorStyle s_Style = AndroidActivityIndicatorStyle.DontShow;

        static Handheld() { DeviceState.EnsureInit(); }

        public static void Vibrate()
        {
            DeviceState.vibrations++;
        }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { s_Style = style; }
        public static int GetActivityIndicatorStyle() { return (int)s_Style; }

        // Shows only when a style other than DontShow was set, as on Android.
        public static void StartActivityIndicator() { DeviceState.activityIndicator = s_Style != AndroidActivityIndicatorStyle.DontShow; }
        public static void StopActivityIndicator() { DeviceState.activityIndicator = false; }

        internal static void ResetState() { s_Style = AndroidActivityIndicatorStyle.DontShow; }
    }
}
