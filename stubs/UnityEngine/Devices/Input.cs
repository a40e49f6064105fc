// Stand-in for UnityEngine's Input (Unity engine is not available here): returns what the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Gyroscope s_Gyro = new Gyroscope();
        static Compass s_Compass = new Compass();
        static LocationService s_Location = new LocationService();

        static Input() { DeviceState.EnsureInit(); }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool compensateSensors { get; set; } = true;

        internal static void ResetState()
        {
            s_Gyro = new Gyroscope();
            s_Compass = new Compass();
            s_Location = new LocationService();
            multiTouchEnabled = true;
            simulateMouseWithTouches = true;
            compensateSensors = true;
        }

        public static int touchCount { get { return Touches().Length; } }
        public static Touch[] touches { get { return (Touch[])Touches().Clone(); } }
        /// <summary>
        /// Always true here; Unity reports false on devices with no touch screen, such as most
        /// desktops.
        /// </summary>
        public static bool touchSupported { get { return true; } }

        static Touch[] Touches()
        {
            Touch[] t = DeviceState.touches;
            if (!multiTouchEnabled && t.Length > 1) return new Touch[] { t[0] };
            return t;
        }

        public static Touch GetTouch(int index)
        {
            Touch[] t = Touches();
            if (index < 0 || index >= t.Length) throw new ArgumentException("Index out of bounds.");
            return t[index];
        }

        public static Vector3 mousePosition { get { return DeviceState.mousePosition; } }
        /// <summary>
        /// Always false here, whereas Unity reports true when a mouse is attached; mouse buttons
        /// and position still come from the host.
        /// </summary>
        public static bool mousePresent { get { return false; } }

        public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }

        static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }

        public static bool GetKey(KeyCode key) { return DeviceState.held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return DeviceState.down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return DeviceState.up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        public static bool anyKey { get { return DeviceState.held.Count > 0; } }
        public static bool anyKeyDown { get { return DeviceState.down.Count > 0; } }
        public static string inputString { get { return DeviceState.inputString; } }

        // Unity's key names: "a", "1", "up", "space", "left shift", "[1]", "enter", "mouse 0"...
        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1)
            {
                char c = n[0];
                if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
                if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
                if (c >= ' ' && c < (char)127) return (KeyCode)c;
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
            if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
            if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "delete": return KeyCode.Delete;
                case "insert": return KeyCode.Insert;
                case "home": return KeyCode.Home;
                case "end": return KeyCode.End;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "left cmd": return KeyCode.LeftCommand;
                case "right cmd": return KeyCode.RightCommand;
            }
            // Unity knows more key names, such as "caps lock" or keypad "[+]"; in this stub those
            // throw this exception.
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // The default Input Manager's virtual buttons and axes, from keys (no smoothing).
        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                // Unity's default buttons also answer to joystick buttons; here only keyboard and
                // mouse keys count.
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
            }
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }

        public static bool GetButton(string buttonName) { foreach (KeyCode k in ButtonKeys(buttonName)) if (GetKey(k)) return true; return false; }
        public static bool GetButtonDown(string buttonName) { foreach (KeyCode k in ButtonKeys(buttonName)) if (GetKeyDown(k)) return true; return false; }
        public static bool GetButtonUp(string buttonName) { foreach (KeyCode k in ButtonKeys(buttonName)) if (GetKeyUp(k)) return true; return false; }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            float v;
            if (DeviceState.axes.TryGetValue(axisName, out v)) return v;
            switch (axisName)
            {
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                // These are always 0 here unless the host sets them, whereas Unity reports mouse
                // motion and wheel scroll each frame.
                case "Mouse X":
                case "Mouse Y":
                case "Mouse ScrollWheel":
                    return 0f;
            }
            // In Unity every default Input Manager entry, buttons such as "Jump" or "Fire1"
            // included, can be read as an axis; this stub throws for those names unless the host
            // has set them.
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float KeyAxis(KeyCode pos, KeyCode altPos, KeyCode neg, KeyCode altNeg)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(altPos)) v += 1f;
            if (GetKey(neg) || GetKey(altNeg)) v -= 1f;
            return v;
        }

        public static Vector3 acceleration { get { return DeviceState.acceleration; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceState.deviceOrientation; } }

        public static Gyroscope gyro { get { return s_Gyro; } }
        public static Compass compass { get { return s_Compass; } }
        public static LocationService location { get { return s_Location; } }

        public static void ResetInputAxes()
        {
            DeviceState.held.Clear();
            DeviceState.down.Clear();
            DeviceState.up.Clear();
            DeviceState.axes.Clear();
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum TouchType
    {
        Direct = 0,
        Indirect = 1,
        Stylus = 2
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
    }

    public class Gyroscope
    {
        internal Quaternion m_Attitude = Quaternion.identity;
        internal Vector3 m_RotationRate;
        internal Vector3 m_Gravity = new Vector3(0f, 0f, -1f);
        internal Vector3 m_UserAcceleration;

        internal Gyroscope() { }

        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 0.0167f;
        public Quaternion attitude { get { return m_Attitude; } }
        public Vector3 rotationRate { get { return m_RotationRate; } }
        /// <summary>
        /// Unity removes the estimated drift from this value; the stub returns rotationRate
        /// unchanged.
        /// </summary>
        public Vector3 rotationRateUnbiased { get { return m_RotationRate; } }
        public Vector3 gravity { get { return m_Gravity; } }
        public Vector3 userAcceleration { get { return m_UserAcceleration; } }
    }

    public class Compass
    {
        internal float m_MagneticHeading;
        internal float m_TrueHeading;
        internal float m_HeadingAccuracy = 5f;
        internal Vector3 m_RawVector;
        internal double m_Timestamp;

        internal Compass() { }

        public bool enabled { get; set; }
        // Headings are 0 until the compass is enabled; trueHeading also needs the location service running.
        public float magneticHeading { get { return enabled ? m_MagneticHeading : 0f; } }
        public float trueHeading { get { return enabled && Input.location.status == LocationServiceStatus.Running ? m_TrueHeading : 0f; } }
        public float headingAccuracy { get { return enabled ? m_HeadingAccuracy : 0f; } }
        public Vector3 rawVector { get { return enabled ? m_RawVector : Vector3.zero; } }
        public double timestamp { get { return m_Timestamp; } }
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3
    }

    public struct LocationInfo
    {
        internal float m_Latitude;
        internal float m_Longitude;
        internal float m_Altitude;
        internal float m_HorizontalAccuracy;
        internal float m_VerticalAccuracy;
        internal double m_Timestamp;

        public float latitude { get { return m_Latitude; } }
        public float longitude { get { return m_Longitude; } }
        public float altitude { get { return m_Altitude; } }
        public float horizontalAccuracy { get { return m_HorizontalAccuracy; } }
        public float verticalAccuracy { get { return m_VerticalAccuracy; } }
        public double timestamp { get { return m_Timestamp; } }
    }

    public class LocationService
    {
        // Frames the service spends in Initializing after Start (about one second at 30 fps).
        internal const int StartupFrames = 30;

        internal bool m_EnabledByUser = true;
        internal LocationInfo m_Data;
        LocationServiceStatus m_Status = LocationServiceStatus.Stopped;
        int m_FramesToRun;

        internal LocationService() { }

        public float desiredAccuracyInMeters { get; private set; } = 10f;
        public float updateDistanceInMeters { get; private set; } = 10f;

        public bool isEnabledByUser { get { return m_EnabledByUser; } }
        public LocationServiceStatus status { get { return m_Status; } }

        public LocationInfo lastData
        {
            get
            {
                if (m_Status != LocationServiceStatus.Running)
                    Debug.Log("Location service updates are not enabled. Check LocationService.status before querying last location.");
                return m_Data;
            }
        }

        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            this.desiredAccuracyInMeters = desiredAccuracyInMeters;
            this.updateDistanceInMeters = updateDistanceInMeters;
            if (m_Status == LocationServiceStatus.Running || m_Status == LocationServiceStatus.Initializing) return;
            if (!m_EnabledByUser)
            {
                m_Status = LocationServiceStatus.Failed;
                return;
            }
            m_Status = LocationServiceStatus.Initializing;
            m_FramesToRun = StartupFrames;
        }

        public void Stop() { m_Status = LocationServiceStatus.Stopped; }

        internal void Advance()
        {
            if (m_Status != LocationServiceStatus.Initializing) return;
            if (!m_EnabledByUser) m_Status = LocationServiceStatus.Failed;
            else if (--m_FramesToRun <= 0) m_Status = LocationServiceStatus.Running;
        }

        internal void UserDisabled()
        {
            m_EnabledByUser = false;
            if (m_Status != LocationServiceStatus.Stopped) m_Status = LocationServiceStatus.Failed;
        }
    }
}
