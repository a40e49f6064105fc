// Stand-in for UnityEngine's renderers, MeshFilter and Mesh (Unity engine is not available here): they hold state and report bounds, nothing is drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// The renderer's material; like Unity, the first access gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find("Standard"));
					shared.owner = this;
				}
				return shared;
			}
			set
			{
				shared = value;
				if (value != null) value.owner = this;
			}
		}

		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public Bounds bounds { get { return Geometry.ToWorld(transform, LocalBounds); } }

		// Bounds in the object's own space; a renderer with nothing else to go by is a unit quad, like Unity's Quad.
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
	}

	public sealed class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) return text.LocalBounds;
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0) return filter.sharedMesh.bounds;
				return base.LocalBounds;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipY { get; set; }

		internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
	}

	public sealed class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		// Like Unity, reading mesh gives this filter its own copy of a shared mesh.
		public Mesh mesh
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared != null ? shared.Copy() : new Mesh();
					shared.owner = this;
				}
				return shared;
			}
			set { shared = value; }
		}

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}
	}

	public sealed class Mesh : Object
	{
		internal object owner;
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = value != null ? (int[])value.Clone() : new int[0]; } }
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; set; }

		public int[] GetTriangles(int submesh) { return triangles; }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}

		public void Clear()
		{
			verts = new Vector3[0];
			tris = new int[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
			bounds = new Bounds();
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh { verts = verts, tris = tris, normals = normals, uv = uv, uv2 = uv2, colors = colors, bounds = bounds };
			m.name = name;
			return m;
		}
	}

	internal static class Geometry
	{
		// World-space box around a local box, through the transform's full position, rotation and scale.
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			if (t == null) return local;
			Vector3 min = local.min, max = local.max;
			Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return b;
		}
	}
}
