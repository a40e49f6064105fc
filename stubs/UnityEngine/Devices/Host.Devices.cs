// The host's part for device state (no Unity counterpart): what the phone's screen, keys, touches and sensors report.
// All of it returns to defaults on Host.Reset (through Host.ResetHooks).
namespace UnityEngine
{
    public static partial class Host
    {
        // Screen (default 1080 x 1920 portrait, 420 dpi).
        public static void SetScreen(int width, int height)
        {
            DeviceState.screenWidth = width;
            DeviceState.screenHeight = height;
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            SetScreen(width, height);
            DeviceState.dpi = dpi;
        }

        // Turns the device: sets Input.deviceOrientation, and Screen.orientation (swapping width/height)
        // when the screen may auto-rotate to it.
        public static void SetDeviceOrientation(DeviceOrientation orientation)
        {
            DeviceState.deviceOrientation = orientation;
            ScreenOrientation screen;
            bool allowed;
            switch (orientation)
            {
                case DeviceOrientation.Portrait: screen = ScreenOrientation.Portrait; allowed = Screen.autorotateToPortrait; break;
                case DeviceOrientation.PortraitUpsideDown: screen = ScreenOrientation.PortraitUpsideDown; allowed = Screen.autorotateToPortraitUpsideDown; break;
                case DeviceOrientation.LandscapeLeft: screen = ScreenOrientation.LandscapeLeft; allowed = Screen.autorotateToLandscapeLeft; break;
                case DeviceOrientation.LandscapeRight: screen = ScreenOrientation.LandscapeRight; allowed = Screen.autorotateToLandscapeRight; break;
                default: return;
            }
            if (allowed) DeviceState.SetOrientation(screen);
        }

        // Touches reported from the next frame on, until changed. With Input.simulateMouseWithTouches
        // the first touch also drives the mouse (position, button 0 down on Began, up on Ended/Canceled).
        public static void SetTouches(params Touch[] touches)
        {
            DeviceState.touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (!Input.simulateMouseWithTouches || DeviceState.touches.Length == 0) return;
            Touch t = DeviceState.touches[0];
            DeviceState.mousePosition = t.position;
            if (t.phase == TouchPhase.Began) DeviceState.Press(KeyCode.Mouse0);
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) DeviceState.Release(KeyCode.Mouse0);
        }

        public static void ClearTouches() { DeviceState.touches = new Touch[0]; }

        public static Touch[] Touches { get { return (Touch[])DeviceState.touches.Clone(); } }

        public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            return new Touch { fingerId = fingerId, position = position, rawPosition = position, phase = phase, tapCount = 1, pressure = 1f, maximumPossiblePressure = 1f };
        }

        // Mouse: position only; button held or released (Down/Up last one frame); a click is down
        // for the next frame and up the frame after.
        public static void SetMousePosition(Vector3 position) { DeviceState.mousePosition = position; }

        public static void SetMouse(Vector3 position, bool leftButtonDown)
        {
            DeviceState.mousePosition = position;
            if (leftButtonDown) DeviceState.Press(KeyCode.Mouse0);
            else DeviceState.Release(KeyCode.Mouse0);
        }

        public static void MouseDown(Vector3 position, int button = 0)
        {
            DeviceState.mousePosition = position;
            DeviceState.Press(KeyCode.Mouse0 + button);
        }

        public static void MouseUp(Vector3 position, int button = 0)
        {
            DeviceState.mousePosition = position;
            DeviceState.Release(KeyCode.Mouse0 + button);
        }

        public static void Click(Vector3 position, int button = 0)
        {
            MouseDown(position, button);
            DeviceState.releaseAfterFrame.Add(KeyCode.Mouse0 + button);
        }

        // Keys: PressKey is a tap (GetKeyDown/GetKey for the next frame, GetKeyUp the frame after);
        // HoldKey/ReleaseKey keep a key down until released.
        public static void PressKey(KeyCode key)
        {
            DeviceState.Press(key);
            DeviceState.releaseAfterFrame.Add(key);
        }

        public static void HoldKey(KeyCode key) { DeviceState.Press(key); }
        public static void ReleaseKey(KeyCode key) { DeviceState.Release(key); }

        // Overrides a named axis (e.g. "Horizontal"); null returns it to the keys.
        public static void SetAxis(string axisName, float? value)
        {
            if (value.HasValue) DeviceState.axes[axisName] = value.Value;
            else DeviceState.axes.Remove(axisName);
        }

        // Characters typed: Input.inputString for the next frame.
        public static void TypeText(string text) { DeviceState.inputString += text; }

        // Sensors.
        public static void SetAcceleration(Vector3 acceleration) { DeviceState.acceleration = acceleration; }

        public static void SetGyro(Quaternion attitude) { Input.gyro.m_Attitude = attitude; }

        public static void SetGyro(Quaternion attitude, Vector3 rotationRate, Vector3 gravity, Vector3 userAcceleration)
        {
            Gyroscope g = Input.gyro;
            g.m_Attitude = attitude;
            g.m_RotationRate = rotationRate;
            g.m_Gravity = gravity;
            g.m_UserAcceleration = userAcceleration;
        }

        public static void SetCompass(float trueHeading) { SetCompass(trueHeading, trueHeading); }

        public static void SetCompass(float trueHeading, float magneticHeading)
        {
            Compass c = Input.compass;
            c.m_TrueHeading = trueHeading;
            c.m_MagneticHeading = magneticHeading;
            c.m_Timestamp = UnixNow();
        }

        // Location: the service starts (Initializing) and runs after about a second of frames
        // when the user allows location; otherwise it fails.
        public static void SetLocation(float latitude, float longitude) { SetLocation(latitude, longitude, 0f, 5f); }

        public static void SetLocation(float latitude, float longitude, float altitude, float horizontalAccuracy)
        {
            LocationInfo info = new LocationInfo();
            info.m_Latitude = latitude;
            info.m_Longitude = longitude;
            info.m_Altitude = altitude;
            info.m_HorizontalAccuracy = horizontalAccuracy;
            info.m_VerticalAccuracy = horizontalAccuracy;
            info.m_Timestamp = UnixNow();
            Input.location.m_Data = info;
        }

        public static bool LocationEnabledByUser
        {
            get { return Input.location.m_EnabledByUser; }
            set
            {
                if (value) Input.location.m_EnabledByUser = true;
                else Input.location.UserDisabled();
            }
        }

        // Device facts.
        public static void SetDeviceInfo(string deviceModel, string operatingSystem, string deviceUniqueIdentifier)
        {
            if (deviceModel != null) DeviceState.deviceModel = deviceModel;
            if (operatingSystem != null) DeviceState.operatingSystem = operatingSystem;
            DeviceState.deviceUniqueIdentifier = deviceUniqueIdentifier;
        }

        public static bool SupportsGyroscope { get { return DeviceState.supportsGyroscope; } set { DeviceState.supportsGyroscope = value; } }
        public static bool SupportsLocationService { get { return DeviceState.supportsLocationService; } set { DeviceState.supportsLocationService = value; } }
        public static bool CameraPermission { get { return DeviceState.cameraPermission; } set { DeviceState.cameraPermission = value; } }

        // What the app did to the device.
        public static int Vibrations { get { return DeviceState.vibrations; } }
        public static bool ActivityIndicatorShown { get { return DeviceState.activityIndicator; } }

        // The on-screen keyboard: the one open (or null); type into it, then finish or cancel it.
        public static TouchScreenKeyboard Keyboard
        {
            get
            {
                DeviceState.EnsureInit();
                return TouchScreenKeyboard.current;
            }
        }

        public static string KeyboardText
        {
            get { TouchScreenKeyboard k = Keyboard; return k == null ? null : k.text; }
            set { TouchScreenKeyboard k = Keyboard; if (k != null) k.text = value; }
        }

        public static void KeyboardDone()
        {
            TouchScreenKeyboard k = Keyboard;
            if (k != null && k.active) k.Finish(TouchScreenKeyboard.Status.Done);
        }

        public static void KeyboardCancel()
        {
            TouchScreenKeyboard k = Keyboard;
            if (k != null && k.active) k.Finish(TouchScreenKeyboard.Status.Canceled);
        }

        // Share of the screen height the keyboard covers (TouchScreenKeyboard.area), default 0.4.
        public static float KeyboardHeight { get { return DeviceState.keyboardHeight; } set { DeviceState.keyboardHeight = value; } }

        // Resets all device state now (Host.Reset does this through ResetHooks).
        public static void ResetDevices() { DeviceState.Reset(); }

        static double UnixNow() { return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds; }
    }
}
