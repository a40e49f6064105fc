// Stand-in for UnityEngine's TouchScreenKeyboard (Unity engine is not available here): the host types and closes it.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,
        NintendoNetworkAccount = 8,
        Social = 9,
        Search = 10,
        DecimalPad = 11,
        OneTimeCode = 12
    }

    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Visible = 0,
            Done = 1,
            Canceled = 2,
            LostFocus = 3
        }

        static TouchScreenKeyboard() { DeviceState.EnsureInit(); }

        // The keyboard currently on screen (the last one opened), or null.
        internal static TouchScreenKeyboard current;

        string m_Text;
        Status m_Status;

        TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool multiline, bool secure, string textPlaceholder, int characterLimit)
        {
            m_Text = text ?? "";
            type = keyboardType;
            this.multiline = multiline;
            this.secure = secure;
            this.textPlaceholder = textPlaceholder;
            this.characterLimit = characterLimit;
            m_Status = Status.Visible;
        }

        internal static void ResetState()
        {
            current = null;
            hideInput = false;
        }

        /// <summary>
        /// Always true here; Unity returns false on platforms without an on-screen keyboard, such
        /// as desktops.
        /// </summary>
        public static bool isSupported { get { return true; } }
        public static bool hideInput { get; set; }

        public static bool visible { get { return current != null && current.active; } }

        // Bottom part of the screen, in pixels, while the keyboard shows.
        public static Rect area
        {
            get { return visible ? new Rect(0f, 0f, Screen.width, Mathf.Round(Screen.height * DeviceState.keyboardHeight)) : Rect.zero; }
        }

        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, 0); }

        /// <summary>
        /// autocorrection and alert are accepted but dropped here; Unity hands them to the platform
        /// keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            if (current != null && current.m_Status == Status.Visible) current.m_Status = Status.LostFocus;
            current = new TouchScreenKeyboard(text, keyboardType, multiline, secure, textPlaceholder, characterLimit);
            return current;
        }

        public TouchScreenKeyboardType type { get; private set; }
        public bool multiline { get; private set; }
        public bool secure { get; private set; }
        public string textPlaceholder { get; private set; }
        public int characterLimit { get; set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (characterLimit > 0 && m_Text.Length > characterLimit) m_Text = m_Text.Substring(0, characterLimit);
            }
        }

        public Status status { get { return m_Status; } }
        public bool done { get { return m_Status == Status.Done; } }
        public bool wasCanceled { get { return m_Status == Status.Canceled; } }

        public bool active
        {
            get { return m_Status == Status.Visible; }
            set
            {
                if (value) m_Status = Status.Visible;
                else if (m_Status == Status.Visible) m_Status = Status.LostFocus;
            }
        }

        internal void Finish(Status status) { m_Status = status; }
    }
}
