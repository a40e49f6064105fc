// Stand-in for UnityEngine's Material, Shader, MaterialPropertyBlock and Font (Unity engine is not available here): properties are stored, not rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		// Unity finds built-in and project shaders by name; here every name answers with a shader of that name.
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal object owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		internal override Object CloneAsset() { return new Material(this); }

		public Shader shader { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		// The stand-in's shaders all have a main colour and a main texture, as Unity's default ones do.
		public bool HasProperty(string name)
		{
			return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : (name == "_Color" ? Color.white : default(Color)); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
	}

	public sealed class MaterialPropertyBlock
	{
	}

	public sealed class Font : Object
	{
		Material mat;

		public Font() { }
		public Font(string name) { this.name = name; }

		public string[] fontNames { get; set; } = new string[0];

		public Material material
		{
			get { return mat ?? (mat = new Material(Shader.Find("GUI/Text Shader"))); }
			set { mat = value; }
		}
	}
}
