// Stand-in for UnityEngine's colliders, rigidbodies, Physics and Physics2D (Unity engine is not available here): nothing is simulated; ray and overlap tests check the colliders' bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds { get { return Geometry.ToWorld(transform, LocalBounds); } }

		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float distance;
			if (!bounds.IntersectRay(ray, out distance) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { m_Collider = this, m_Distance = distance, m_Point = ray.GetPoint(distance) };
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		bool sized;
		Vector3 m_Center, m_Size = Vector3.one;

		public Vector3 center { get { FitToRenderer(); return m_Center; } set { sized = true; m_Center = value; } }
		public Vector3 size { get { FitToRenderer(); return m_Size; } set { sized = true; m_Size = value; } }

		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }

		// Like Unity, a box added to an object with a renderer takes the renderer's size.
		void FitToRenderer()
		{
			// The box is fitted on the first read of center or size, not when it is added as in
			// Unity, so a renderer added after the box still sets its size here.
			if (sized || gameObject == null) return;
			sized = true;
			Renderer r = GetComponent<Renderer>();
			if (r == null) return;
			Bounds b = r.LocalBounds;
			m_Center = b.center;
			m_Size = b.size;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Collision
	{
		internal Collision(Collider collider) { this.collider = collider; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		internal static void ResetState() { gravity = new Vector3(0f, -9.81f, 0f); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		// The nearest enabled collider on an active object whose bounds the ray meets.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// Every layer is tested, where Unity's default mask skips objects on the Ignore
			// Raycast layer.
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit h;
				if (c.enabled && c.Raycast(ray, out h, maxDistance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;

		// One physics step's worth of the force goes into the velocity; nothing moves the body here.
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public sealed class PhysicsMaterial2D : Object
	{
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Bounds bounds { get { return Geometry.ToWorld(transform, LocalBounds); } }

		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		// The sprite's box in the object's space when the object shows a sprite.
		internal bool SpriteBox(out Bounds box)
		{
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			box = r != null && r.sprite != null ? r.sprite.bounds : default(Bounds);
			return r != null && r.sprite != null;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		bool sized;
		Vector2 m_Size = Vector2.one, m_Offset;

		public Vector2 size { get { Fit(); return m_Size; } set { sized = true; m_Size = value; } }
		public Vector2 offset { get { Fit(); return m_Offset; } set { sized = true; m_Offset = value; } }

		internal override Bounds LocalBounds { get { return new Bounds(offset, size); } }

		// Like Unity, a box added to an object with a sprite takes the sprite's size.
		void Fit()
		{
			// As with BoxCollider, the sprite is measured on the first read of size or offset, not
			// when the box is added.
			if (sized || gameObject == null) return;
			sized = true;
			Bounds b;
			if (!SpriteBox(out b)) return;
			m_Size = b.size;
			m_Offset = b.center;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Points;

		// Like Unity, a polygon added to an object with a sprite outlines the sprite (here by its four corners); else a unit square.
		public Vector2[] points
		{
			get
			{
				if (m_Points == null && gameObject != null)
				{
					Bounds b;
					if (!SpriteBox(out b)) b = new Bounds(Vector3.zero, Vector3.one);
					m_Points = new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) };
				}
				return m_Points != null ? (Vector2[])m_Points.Clone() : new Vector2[0];
			}
			set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		internal override Bounds LocalBounds
		{
			get
			{
				Vector2[] p = points;
				if (p.Length == 0) return base.LocalBounds;
				Bounds b = new Bounds(p[0], Vector3.zero);
				foreach (Vector2 v in p) b.Encapsulate(v);
				return b;
			}
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		// An impulse changes the velocity at once; a force adds one physics step's worth. Nothing moves the body here.
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			// isKinematic is not checked, so a kinematic body's velocity changes too, where
			// Unity's forces leave a kinematic body alone.
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D collider) { this.collider = collider; }

		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> Live()
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled) yield return c;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }

		// The nearest collider the ray meets; a zero direction tests the origin point itself, as Unity does.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			// Every layer is tested, where Unity's default mask skips objects on the Ignore
			// Raycast layer.
			RaycastHit2D best = default(RaycastHit2D);
			foreach (Collider2D c in Live())
			{
				Bounds b = c.bounds;
				float d;
				if (direction == Vector2.zero)
				{
					if (!c.OverlapPoint(origin)) continue;
					d = 0f;
				}
				else
				{
					b.extents = new Vector3(b.extents.x, b.extents.y, 1f);
					if (!b.IntersectRay(new Ray(new Vector3(origin.x, origin.y, b.center.z), direction), out d) || d > distance) continue;
				}
				if (best.m_Collider == null || d < best.m_Distance)
					best = new RaycastHit2D { m_Collider = c, m_Distance = d, m_Point = origin + direction.normalized * d };
			}
			return best;
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
		{
			Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
			List<Collider2D> result = new List<Collider2D>();
			foreach (Collider2D c in Live())
			{
				Bounds b = c.bounds;
				if (b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y) result.Add(c);
			}
			return result.ToArray();
		}
	}
}
