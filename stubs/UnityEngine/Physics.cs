// Stand-in for the Unity engine's physics: rays, colliders (box, sphere, character controller),
// raycasts against them and trigger messages when two colliders start to overlap.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) {
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		/// <summary>
		/// This stub always gives the collider's own transform, while Unity gives the transform of
		/// the attached Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Collider : Component
	{
		bool _enabled = true;

		// The trigger checks start with the first collider.
		static Collider() {
			Engine.onFixedStep += Physics.checkTriggers;
		}

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public bool isTrigger { get; set; }

		/// <summary>Distance along the ray to where it enters this collider; a ray starting inside misses, as in the engine.</summary>
		internal virtual bool raycast(Ray ray, out float distance) {
			distance = 0;
			return false;
		}

		/// <summary>Axis-aligned bounds in world space.</summary>
		internal virtual void worldBounds(out Vector3 min, out Vector3 max) {
			min = max = transform.position;
		}

		internal static float maxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

		internal static bool raySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float distance) {
			distance = 0;
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, dir);
			float c = oc.sqrMagnitude - radius * radius;
			if (c <= 0) return false;
			float disc = b * b - c;
			if (disc < 0) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool raycast(Ray ray, out float distance) {
			distance = 0;
			Vector3 s = transform.lossyScale;
			if (Math.Abs(s.x) < 1e-8f || Math.Abs(s.y) < 1e-8f || Math.Abs(s.z) < 1e-8f) return false;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			// Local space is linear in the world ray, so the ray parameter stays the world distance.
			Vector3 o = inv * (ray.origin - transform.position);
			Vector3 d = inv * ray.direction;
			o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z) - center;
			d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			Vector3 h = size * 0.5f;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			if (!slab(o.x, d.x, h.x, ref tMin, ref tMax)) return false;
			if (!slab(o.y, d.y, h.y, ref tMin, ref tMax)) return false;
			if (!slab(o.z, d.z, h.z, ref tMin, ref tMax)) return false;
			if (tMin < 0) return false;
			distance = tMin;
			return true;
		}

		static bool slab(float o, float d, float h, ref float tMin, ref float tMax) {
			if (Math.Abs(d) < 1e-12f) return o >= -h && o <= h;
			float t1 = (-h - o) / d, t2 = (h - o) / d;
			if (t1 > t2) {
				float t = t1;
				t1 = t2;
				t2 = t;
			}
			if (t1 > tMin) tMin = t1;
			if (t2 < tMax) tMax = t2;
			return tMin <= tMax;
		}

		internal override void worldBounds(out Vector3 min, out Vector3 max) {
			min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			Vector3 h = size * 0.5f;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float worldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return Math.Abs(radius) * maxAbs(maxAbs(s.x, s.y), s.z);
			}
		}

		internal override bool raycast(Ray ray, out float distance) {
			return raySphere(ray.origin, ray.direction, transform.TransformPoint(center), worldRadius, out distance);
		}

		internal override void worldBounds(out Vector3 min, out Vector3 max) {
			Vector3 c = transform.TransformPoint(center);
			float r = worldRadius;
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}
	}

	/// <summary>An upright capsule; movement is the callers' part.</summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		void shape(out Vector3 c, out float r, out float halfSegment) {
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = Math.Abs(radius) * maxAbs(s.x, s.z);
			float h = Math.Abs(height * s.y);
			halfSegment = Math.Max(0, h * 0.5f - r);
		}

		internal override bool raycast(Ray ray, out float distance) {
			Vector3 c;
			float r, hs;
			shape(out c, out r, out hs);
			distance = 0;
			Vector3 o = ray.origin, d = ray.direction;
			// Inside the capsule: a miss, as for the other shapes.
			float y = Mathf.Clamp(o.y, c.y - hs, c.y + hs);
			if ((o - new Vector3(c.x, y, c.z)).sqrMagnitude <= r * r) return false;
			float best = float.PositiveInfinity;
			// The side: an infinite upright cylinder cut to the segment.
			float ox = o.x - c.x, oz = o.z - c.z;
			float a = d.x * d.x + d.z * d.z;
			if (a > 1e-12f) {
				float b = ox * d.x + oz * d.z;
				float cc = ox * ox + oz * oz - r * r;
				float disc = b * b - a * cc;
				if (disc >= 0) {
					float t = (-b - (float)Math.Sqrt(disc)) / a;
					float py = o.y + d.y * t;
					if (t >= 0 && py >= c.y - hs && py <= c.y + hs) best = t;
				}
			}
			float tc;
			if (raySphere(o, d, new Vector3(c.x, c.y + hs, c.z), r, out tc) && tc < best) best = tc;
			if (raySphere(o, d, new Vector3(c.x, c.y - hs, c.z), r, out tc) && tc < best) best = tc;
			if (float.IsPositiveInfinity(best)) return false;
			distance = best;
			return true;
		}

		internal override void worldBounds(out Vector3 min, out Vector3 max) {
			Vector3 c;
			float r, hs;
			shape(out c, out r, out hs);
			Vector3 e = new Vector3(r, hs + r, r);
			min = c - e;
			max = c + e;
		}
	}

	public static class Physics
	{
		static readonly HashSet<Pair> overlapping = new HashSet<Pair>();

		static List<Collider> liveColliders() {
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.findObjects(typeof(Collider))) {
				Collider c = (Collider)o;
				if (c.enabled) list.Add(c);
			}
			return list;
		}

		/// <summary>The nearest enabled collider on an active object along the ray (triggers included, as by default in the engine).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) {
			// There are no layers in this stub, so every live collider can be hit, while Unity's
			// default layer mask skips colliders on the Ignore Raycast layer.
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			Collider nearest = null;
			foreach (Collider c in liveColliders()) {
				float d;
				if (c.raycast(ray, out d) && d <= maxDistance && d < best) {
					best = d;
					nearest = c;
				}
			}
			if (nearest == null) return false;
			hitInfo.m_Collider = nearest;
			hitInfo.m_Point = ray.origin + ray.direction * best;
			return true;
		}

		/// <summary>Sends OnTriggerEnter to both objects when two colliders, at least one a trigger, start to overlap.</summary>
		internal static void checkTriggers() {
			// This stub tests overlap only by world axis-aligned bounds, so two spheres can
			// trigger while still apart along a diagonal, and it needs no Rigidbody. Unity tests
			// the real shapes and sends trigger messages only when a Rigidbody or
			// CharacterController takes part.
			List<Collider> list = liveColliders();
			int n = list.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			for (int i = 0; i < n; i++) list[i].worldBounds(out min[i], out max[i]);
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>();
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					Collider a = list[i], b = list[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (min[i].x > max[j].x || min[j].x > max[i].x) continue;
					if (min[i].y > max[j].y || min[j].y > max[i].y) continue;
					if (min[i].z > max[j].z || min[j].z > max[i].z) continue;
					Pair p = new Pair(a, b);
					now.Add(p);
					if (!overlapping.Contains(p)) entered.Add(p);
				}
			}
			overlapping.Clear();
			overlapping.UnionWith(now);
			// This stub sends only OnTriggerEnter, while Unity also sends OnTriggerStay on each
			// step of the overlap and OnTriggerExit when it ends.
			foreach (Pair p in entered) {
				send(p.a, p.b);
				send(p.b, p.a);
			}
		}

		// Trigger messages reach disabled scripts too, as in the engine.
		static void send(Collider to, Collider other) {
			if (!to || !to.gameObject.activeInHierarchy) return;
			foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) {
				if (b) Engine.call(b, "OnTriggerEnter", other);
			}
		}

		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;

			public Pair(Collider a, Collider b) {
				this.a = a;
				this.b = b;
			}

			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b); }
		}
	}
}
