// Stands in for the Unity engine: colliders, bodies, the physics step in the x-y plane, raycasts and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The body on this object or the nearest one above it.
		internal Rigidbody body()
		{
			for (Transform t = transform; t != null; t = t.parentT) {
				Rigidbody b = t.go.GetComponent<Rigidbody>();
				if (!ReferenceEquals(b, null)) return b;
			}
			return null;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] internal float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
	}

	// An axis-aligned box of the given size around its object's position.
	public class BoxCollider : Collider
	{
		/// <summary>
		/// The box takes no rotation or scale from its transform in this stub; Unity's box collider
		/// turns and scales with its transform.
		/// </summary>
		[SerializeField] internal Vector3 m_Size = new Vector3(1, 1, 1);

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Only a velocity is kept in this stub, with no gravity, mass or drag acting on it; a
		/// Unity body falls under gravity by default.
		/// </summary>
		Vector3 m_Velocity;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
	}

	public class Collision
	{
		Collider other;

		internal Collision(Collider other) { this.other = other; }

		public GameObject gameObject { get { return other.gameObject; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return ReferenceEquals(m_Collider, null) ? null : m_Collider.transform; } }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Units" };

		internal static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);
		// Colliders this close count as touching, so that pushed-apart bodies stay in contact.
		const float contactOffset = 0.01f;

		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		internal static void reset() { contacts.Clear(); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return cast(origin, direction, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return cast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		static List<Collider> colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.m_Enabled) list.Add(col);
			return list;
		}

		static bool cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			Collider nearest = null;
			float best = maxDistance;
			foreach (Collider col in colliders()) {
				if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
				float t = col is SphereCollider s ? raySphere(origin, d, s.transform.position, s.m_Radius)
					: rayBox(origin, d, col.transform.position, ((BoxCollider)col).m_Size / 2);
				if (t >= 0 && t <= best) {
					best = t;
					nearest = col;
				}
			}
			if (ReferenceEquals(nearest, null)) return false;
			hitInfo.m_Collider = nearest;
			hitInfo.m_Point = origin + d * best;
			return true;
		}

		// Distance along the ray to the sphere, or -1; a ray starting inside hits nothing, as in Unity.
		static float raySphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d);
			float cc = oc.sqrMagnitude - r * r;
			if (cc <= 0) return -1;
			float disc = b * b - cc;
			if (disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0 ? t : -1;
		}

		static float rayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 half)
		{
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
			float[] min = { c.x - half.x, c.y - half.y, c.z - half.z }, max = { c.x + half.x, c.y + half.y, c.z + half.z };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dd[i]) < 1e-9f) {
					if (oo[i] < min[i] || oo[i] > max[i]) return -1;
					continue;
				}
				float t1 = (min[i] - oo[i]) / dd[i], t2 = (max[i] - oo[i]) / dd[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return -1;
			}
			return tmin >= 0 ? tmin : -1;
		}

		// One step: bodies move by their velocity, then every touching pair of which one has a body
		// is told of it; solid pairs are pushed apart in the x-y plane.
		internal static void step()
		{
			float dt = Time.fixedDeltaTime * Time.timeScale;
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy) {
					Rigidbody body = go.GetComponent<Rigidbody>();
					if (!ReferenceEquals(body, null)) go.transform.position += body.velocity * dt;
				}
			List<Collider> cols = colliders();
			List<Rigidbody> bodies = cols.Select(c => c.body()).ToList();
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ReferenceEquals(ra, rb)) continue;
					Vector3 push;
					if (!overlap(a, b, out push)) continue;
					bool trigger = a.m_IsTrigger || b.m_IsTrigger;
					// Pushing apart moves positions only, and both velocities stay as they were in
					// this stub; Unity's solver also changes the velocities of colliding bodies.
					if (!trigger && push != Vector3.zero) {
						if (!ReferenceEquals(ra, null) && !ReferenceEquals(rb, null)) {
							ra.transform.position -= push / 2;
							rb.transform.position += push / 2;
						} else if (!ReferenceEquals(rb, null))
							rb.transform.position += push;
						else
							ra.transform.position -= push;
					}
					now[a.id < b.id ? (a, b) : (b, a)] = trigger;
				}
			Dictionary<(Collider, Collider), bool> before = contacts;
			contacts = now;
			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
				notify(pair.Key.Item1, pair.Key.Item2, pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
			// As in Unity, a pair that ends because a collider went away (destroyed, disabled,
			// inactive) gets no Exit.
			foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
				if (!now.ContainsKey(pair.Key) && present(pair.Key.Item1) && present(pair.Key.Item2))
					notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
		}

		static bool present(Collider c) { return !c.destroyed && c.m_Enabled && c.gameObject.activeInHierarchy; }

		static void notify(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger) {
				tell(a.gameObject, "OnTrigger" + phase, b);
				tell(b.gameObject, "OnTrigger" + phase, a);
			} else {
				tell(a.gameObject, "OnCollision" + phase, new Collision(b));
				tell(b.gameObject, "OnCollision" + phase, new Collision(a));
			}
		}

		// Collision messages reach disabled behaviours too, as in Unity.
		static void tell(GameObject go, string message, object arg)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && b.awoken && !b.destroyed) Engine.send(b, message, arg);
		}

		// Whether a and b touch; push is how far b must move from a in the x-y plane to stop overlapping.
		static bool overlap(Collider a, Collider b, out Vector3 push)
		{
			Vector3 ca = a.transform.position, cb = b.transform.position;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) return spheres(ca, sa.m_Radius, cb, sb.m_Radius, out push);
			if (sa != null) {
				bool touch = sphereBox(ca, sa.m_Radius, cb, ((BoxCollider)b).m_Size / 2, out push);
				push = -push;
				return touch;
			}
			if (sb != null) return sphereBox(cb, sb.m_Radius, ca, ((BoxCollider)a).m_Size / 2, out push);
			return boxes(ca, ((BoxCollider)a).m_Size / 2, cb, ((BoxCollider)b).m_Size / 2, out push);
		}

		static Vector3 flat(Vector3 v) { return new Vector3(v.x, v.y, 0); }

		static bool spheres(Vector3 ca, float ra, Vector3 cb, float rb, out Vector3 push)
		{
			push = Vector3.zero;
			Vector3 d = cb - ca;
			float sum = ra + rb;
			if (d.sqrMagnitude >= (sum + contactOffset) * (sum + contactOffset)) return false;
			Vector3 xy = flat(d);
			float len = xy.magnitude;
			float pen = (float)Math.Sqrt(Math.Max(0, sum * sum - d.z * d.z)) - len;
			if (pen > 0) push = len > 1e-6f ? xy / len * pen : new Vector3(pen, 0, 0);
			return true;
		}

		// push here moves the sphere away from the box.
		static bool sphereBox(Vector3 c, float r, Vector3 bc, Vector3 half, out Vector3 push)
		{
			push = Vector3.zero;
			Vector3 min = bc - half, max = bc + half;
			Vector3 q = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			Vector3 d = c - q;
			if (d.sqrMagnitude >= (r + contactOffset) * (r + contactOffset)) return false;
			if (d.sqrMagnitude == 0) {
				// The centre is inside: out through the nearest side.
				float left = min.x - r - c.x, right = max.x + r - c.x, down = min.y - r - c.y, up = max.y + r - c.y;
				float dx = -left < right ? left : right, dy = -down < up ? down : up;
				push = Math.Abs(dx) < Math.Abs(dy) ? new Vector3(dx, 0, 0) : new Vector3(0, dy, 0);
				return true;
			}
			Vector3 xy = flat(d);
			float len = xy.magnitude;
			float pen = (float)Math.Sqrt(Math.Max(0, r * r - d.z * d.z)) - len;
			if (pen > 0 && len > 1e-6f) push = xy / len * pen;
			return true;
		}

		static bool boxes(Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb, out Vector3 push)
		{
			push = Vector3.zero;
			Vector3 d = cb - ca;
			float ox = ha.x + hb.x - Math.Abs(d.x), oy = ha.y + hb.y - Math.Abs(d.y), oz = ha.z + hb.z - Math.Abs(d.z);
			if (ox <= -contactOffset || oy <= -contactOffset || oz <= -contactOffset) return false;
			if (ox > 0 && oy > 0 && oz > 0)
				push = ox < oy ? new Vector3(d.x < 0 ? -ox : ox, 0, 0) : new Vector3(0, d.y < 0 ? -oy : oy, 0);
			return true;
		}
	}
}
