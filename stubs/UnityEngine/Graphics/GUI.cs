// Stand-in for UnityEngine's immediate-mode GUI, Event and Gizmos (Unity engine is not available here): calls draw nothing and no button is ever clicked.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }

		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset border { get; set; } = new RectOffset();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle("box");
		public GUIStyle button { get; set; } = new GUIStyle("button");
		public GUIStyle label { get; set; } = new GUIStyle("label");

		/// <summary>
		/// Only box, button and label are found; any other style a Unity skin holds, such as
		/// textField or toggle, logs a warning here and gives a fresh style.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			switch ((styleName ?? "").ToLowerInvariant())
			{
				case "box": return box;
				case "button": return button;
				case "label": return label;
			}
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}

	public class GUIContent
	{
		/// <summary>
		/// Each read gives a new object, where Unity's none is one shared instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(); } }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }

		public string text { get; set; } = "";
	}

	public static class GUI
	{
		static GUISkin skinValue;

		public static GUISkin skin
		{
			get { return skinValue ?? (skinValue = new GUISkin { name = "GameSkin" }); }
			set { skinValue = value; }
		}

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		internal static void ResetState()
		{
			skinValue = null;
			color = Color.white;
			depth = 0;
		}

		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
	}

	public static class GUIUtility
	{
		// No GUI groups or matrices are in effect here, so GUI points are screen points.
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
	}

	public static class GUILayout
	{
		public static void Space(float pixels) { }
	}

	public sealed class Event
	{
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
