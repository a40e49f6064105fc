// Stand-in for UnityEngine's TextMesh (Unity engine is not available here): holds the text and gives its renderer a plain measured size.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		// A font's default size when fontSize is 0, and the share of a line's height a glyph is wide, on average.
		const int DefaultFontSize = 13;
		const float GlyphWidth = 0.5f;

		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;

		// The text's box in its own space: lines of equal-width glyphs, one line height each, placed by the anchor.
		internal Bounds LocalBounds
		{
			get
			{
				string plain = Regex.Replace(text ?? "", "<[^>]*>", "");
				string[] lines = plain.Split('\n');
				int longest = 0;
				foreach (string l in lines) longest = Math.Max(longest, l.Length);
				float lineHeight = characterSize * (fontSize > 0 ? fontSize : DefaultFontSize) * 0.1f;
				Vector2 size = new Vector2(longest * lineHeight * GlyphWidth, lines.Length * lineHeight * lineSpacing);
				if (plain.Length == 0) size = Vector2.zero;
				int a = (int)anchor;
				// TextAnchor runs Upper/Middle/Lower by Left/Center/Right.
				float cx = (0.5f - (a % 3) * 0.5f) * size.x;
				float cy = ((a / 3) * 0.5f - 0.5f) * size.y;
				return new Bounds(new Vector3(cx, cy, 0f), new Vector3(size.x, size.y, 0f));
			}
		}
	}
}
