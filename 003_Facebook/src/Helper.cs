/*
 * Small helpers every scene script uses: finding a named object anywhere under a parent (inactive
 * ones too), showing or activating objects safely, colouring named children with the theme
 * colours, the debug traces, the address every HTTP request goes to, and the link (URL scheme or
 * universal link) the app was opened with, which the native side leaves in PlayerPrefs
 * "myurlscheme".
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Helper
{
	/// <summary>
	/// The first object named name below go, searched depth first in child order at every level,
	/// inactive objects included; null when there is none (or go is null). go itself is not matched.
	/// </summary>
	public static GameObject FindInChildren(this GameObject go, string name)
	{
		if (go == null)
		{
			return null;
		}
		Transform parent = go.transform;
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindInChildren(child.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// True when obj was destroyed (or was never set).
	/// </summary>
	public static bool IsDestroyed(this Object obj)
	{
		return obj == null;
	}

	/// <summary>
	/// SetActive that ignores a missing object and leaves an object already in that state alone.
	/// </summary>
	public static void SetState(GameObject go, bool active)
	{
		if (go == null)
		{
			return;
		}
		if (go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	/// <summary>
	/// Shows or hides go and everything under it by switching its renderers and UI graphics on or
	/// off; the objects stay active, so their scripts keep running.
	/// </summary>
	public static void SetVisible(GameObject go, bool visible)
	{
		if (go == null)
		{
			return;
		}
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = visible;
		}
		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
		{
			g.enabled = visible;
		}
	}

	/// <summary>
	/// namesandcolors holds pairs: a child's name and a theme colour name ("primary", "secondary",
	/// "tertiary", see BrandData.GetThemeColor). Each named child under root gets that colour on
	/// its Image/Text, TextMesh or sprite; a name that is not found is skipped.
	/// </summary>
	public static void ColorMyChildren(string[] namesandcolors, GameObject root)
	{
		if (namesandcolors == null || root == null)
		{
			return;
		}
		for (int i = 0; i + 1 < namesandcolors.Length; i += 2)
		{
			GameObject child = FindInChildren(root, namesandcolors[i]);
			if (child == null)
			{
				continue;
			}
			Color color = BrandData.GetThemeColor(namesandcolors[i + 1]);
			Graphic graphic = child.GetComponent<Graphic>();
			if (graphic != null)
			{
				graphic.color = color;
			}
			TextMesh textMesh = child.GetComponent<TextMesh>();
			if (textMesh != null)
			{
				textMesh.color = color;
			}
			SpriteRenderer sprite = child.GetComponent<SpriteRenderer>();
			if (sprite != null)
			{
				sprite.color = color;
			}
		}
	}

	/// <summary>
	/// Trace of an Awake/Start, written only while overallinterface.STATDEBUG is on.
	/// </summary>
	public static void DebugAwake(string text, GameObject go = null)
	{
		if (!overallinterface.STATDEBUG)
		{
			return;
		}
		Debug.Log(go != null ? text + " [" + go.name + "]" : text);
	}

	/// <summary>
	/// The Uri of a request about to be sent; the address is traced while overallinterface.STATDEBUG is on.
	/// </summary>
	public static Uri HTTP_Logger(string url)
	{
		if (overallinterface.STATDEBUG)
		{
			Debug.Log("HTTP " + url);
		}
		return new Uri(url);
	}

	/// <summary>
	/// The link the app was opened with, or "null" when there is none.
	/// </summary>
	public static string Link_GetURL()
	{
		string url = PlayerPrefs.GetString("myurlscheme", string.Empty);
		if (string.IsNullOrEmpty(url))
		{
			return "null";
		}
		return url;
	}

	/// <summary>
	/// The value of key in the link's "key=value&amp;..." part (after '?' or after the scheme's
	/// "://"), unescaped; "null" when there is no link, string.Empty when the link has no such key.
	/// Keys are matched case-sensitively ("gameid" and "gameId" differ).
	/// </summary>
	public static string Link_GetValueInString(string key)
	{
		string url = Link_GetURL();
		if (url == "null")
		{
			return "null";
		}
		int start = url.IndexOf('?');
		if (start < 0)
		{
			start = url.IndexOf("://", StringComparison.Ordinal);
			start = start < 0 ? -1 : start + 2;
		}
		string query = url.Substring(start + 1);
		foreach (string pair in query.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && pair.Substring(0, eq) == key)
			{
				return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Forgets the link the app was opened with.
	/// </summary>
	public static void Link_DeleteURL()
	{
		PlayerPrefs.DeleteKey("myurlscheme");
	}

	/// <summary>
	/// path when that file exists; otherwise the existing file whose path differs from it only in
	/// upper/lower case (game files are named on case-insensitive systems); string.Empty when
	/// there is none.
	/// </summary>
	public static string CamelHubMe(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		string found = MatchCase(path.Replace("\\", "/"));
		if (found == null || !File.Exists(found))
		{
			return string.Empty;
		}
		return found;
	}

	private static string MatchCase(string path)
	{
		if (File.Exists(path) || Directory.Exists(path))
		{
			return path;
		}
		string parent = Path.GetDirectoryName(path);
		if (string.IsNullOrEmpty(parent))
		{
			return null;
		}
		parent = MatchCase(parent);
		if (parent == null)
		{
			return null;
		}
		string name = Path.GetFileName(path);
		foreach (string entry in Directory.GetFileSystemEntries(parent))
		{
			if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase))
			{
				return entry.Replace("\\", "/");
			}
		}
		return null;
	}

	/// <summary>
	/// Sets go's text through its wraptextmesh (or straight on its TextMesh when it has none).
	/// </summary>
	public static void TryWrap(this GameObject go, string text, bool multi = false)
	{
		wraptextmesh.TryWrap(go, text, multi);
	}
}
