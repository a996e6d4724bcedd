// Stand-in for UnityEngine.Physics, Collider, BoxCollider, SphereCollider, RaycastHit and LayerMask (Unity physics):
// ray casts against box and sphere colliders with layer masks, and trigger enter/exit between overlapping colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
		}

		/// <summary>Every enabled collider on an active object in the mask that the ray enters from outside, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f)
				return hits.ToArray();
			Vector3 dir = direction / direction.magnitude;
			foreach (Collider c in Collider.Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float distance;
				if (c.Raycast(origin, dir, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit(c, distance));
			}
			// Hits are sorted nearest first in this stub, while Unity's RaycastAll gives them in
			// no guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Sends OnTriggerEnter/OnTriggerExit for pairs of colliders (one a trigger) that began or stopped overlapping.
		/// No Rigidbody is required; a pair that ends because a collider went away sends no exit, as in Unity.</summary>
		internal static void UpdateTriggers()
		{
			List<Collider> live = Collider.Live();
			Bounds[] bounds = live.Select(c => c.WorldBounds()).ToArray();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
						continue;
					if (Collider.Overlap(a, b))
						now[Key(a, b)] = new[] { a, b };
				}
			HashSet<Collider> alive = new HashSet<Collider>(live);
			Dictionary<long, Collider[]> before = contacts;
			contacts = now;
			foreach (KeyValuePair<long, Collider[]> pair in now)
				if (!before.ContainsKey(pair.Key))
					Send(pair.Value[0], pair.Value[1], "OnTriggerEnter");
			foreach (KeyValuePair<long, Collider[]> pair in before)
				if (!now.ContainsKey(pair.Key) && alive.Contains(pair.Value[0]) && alive.Contains(pair.Value[1]))
					Send(pair.Value[0], pair.Value[1], "OnTriggerExit");
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static void Send(Collider a, Collider b, string message)
		{
			foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>())
				Engine.Call(m, message, b);
			foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>())
				Engine.Call(m, message, a);
		}
	}

	/// <summary>
	/// This stub keeps only the collider and the distance, while Unity's RaycastHit also carries
	/// the point, the normal and more.
	/// </summary>
	public struct RaycastHit
	{
		Collider colliderValue;
		float distanceValue;

		internal RaycastHit(Collider collider, float distance)
		{
			colliderValue = collider;
			distanceValue = distance;
		}

		public Collider collider { get { return colliderValue; } }
		public float distance { get { return distanceValue; } }
	}

	/// <summary>
	/// This stub has only the static name lookups, while Unity's LayerMask also holds a value and
	/// converts to and from int.
	/// </summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		/// <summary>Stand-in only: names a user layer (8..31), as the project's tag manager does in Unity.</summary>
		public static void SetLayerName(int layer, string layerName)
		{
			names[layer] = layerName ?? "";
		}

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int result = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer >= 0)
					result |= 1 << layer;
			}
			return result;
		}
	}

	public class Collider : Component
	{
		static readonly List<Collider> created = new List<Collider>();

		/// <summary>
		/// In this stub it is fixed at true with no setter, while Unity lets a collider be switched
		/// off through enabled.
		/// </summary>
		public bool enabled { get; } = true;
		public bool isTrigger { get; set; }

		public Collider()
		{
			created.Add(this);
		}

		/// <summary>The enabled colliders on active objects, in creation order.</summary>
		internal static List<Collider> Live()
		{
			created.RemoveAll(c => c.destroyed);
			return created.FindAll(c => c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy);
		}

		/// <summary>The world-space box around the collider; empty when it is disabled or its object inactive.</summary>
		public Bounds bounds
		{
			get { return enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(); }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		/// <summary>Where a ray (unit direction) enters the collider from outside; a ray starting inside hits nothing, as in Unity.</summary>
		internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			return false;
		}

		internal static bool Overlap(Collider a, Collider b)
		{
			BoxCollider boxA = a as BoxCollider, boxB = b as BoxCollider;
			SphereCollider sphereA = a as SphereCollider, sphereB = b as SphereCollider;
			if (boxA != null && boxB != null)
				return BoxCollider.BoxesOverlap(boxA, boxB);
			if (boxA != null && sphereB != null)
				return boxA.OverlapsSphere(sphereB);
			if (sphereA != null && boxB != null)
				return boxB.OverlapsSphere(sphereA);
			if (sphereA != null && sphereB != null)
			{
				float r = sphereA.WorldRadius() + sphereB.WorldRadius();
				return (sphereA.WorldCenter() - sphereB.WorldCenter()).sqrMagnitude <= r * r;
			}
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The box in world space: its centre and three half-edge vectors (rotated and scaled with the transform).</summary>
		void WorldBox(out Vector3 c, out Vector3[] axes)
		{
			Transform t = transform;
			c = t.TransformPoint(center);
			Vector3 half = size * 0.5f;
			axes = new[]
			{
				t.TransformPoint(center + new Vector3(half.x, 0f, 0f)) - c,
				t.TransformPoint(center + new Vector3(0f, half.y, 0f)) - c,
				t.TransformPoint(center + new Vector3(0f, 0f, half.z)) - c
			};
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c;
			Vector3[] axes;
			WorldBox(out c, out axes);
			Vector3 extents = Vector3.zero;
			foreach (Vector3 a in axes)
				extents += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			return new Bounds(c, extents * 2f);
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
		{
			// Slab test in the collider's local space; the local ray keeps the world distance as its parameter.
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + direction) - o;
			o -= center;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			float[] half = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (Math.Abs(os[i]) > half[i])
						return false;
					continue;
				}
				float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			if (axis < 0 || tMin < 0f)
				return false;
			distance = tMin;
			return true;
		}

		/// <summary>Separating-axis test of two oriented boxes.</summary>
		internal static bool BoxesOverlap(BoxCollider a, BoxCollider b)
		{
			Vector3 ca, cb;
			Vector3[] ea, eb;
			a.WorldBox(out ca, out ea);
			b.WorldBox(out cb, out eb);
			List<Vector3> candidates = new List<Vector3>(ea);
			candidates.AddRange(eb);
			foreach (Vector3 u in ea)
				foreach (Vector3 v in eb)
				{
					Vector3 cross = Vector3.Cross(u, v);
					if (cross.sqrMagnitude > 1e-10f * u.sqrMagnitude * v.sqrMagnitude)
						candidates.Add(cross);
				}
			Vector3 between = cb - ca;
			foreach (Vector3 axis in candidates)
			{
				if (axis.sqrMagnitude < 1e-20f)
					continue;
				float ra = 0f, rb = 0f;
				foreach (Vector3 e in ea)
					ra += Math.Abs(Vector3.Dot(e, axis));
				foreach (Vector3 e in eb)
					rb += Math.Abs(Vector3.Dot(e, axis));
				if (Math.Abs(Vector3.Dot(between, axis)) > ra + rb)
					return false;
			}
			return true;
		}

		internal bool OverlapsSphere(SphereCollider sphere)
		{
			Vector3 c;
			Vector3[] axes;
			WorldBox(out c, out axes);
			Vector3 s = sphere.WorldCenter();
			Vector3 closest = c;
			foreach (Vector3 a in axes)
			{
				float length = a.magnitude;
				if (length < 1e-9f)
					continue;
				Vector3 unit = a / length;
				closest += unit * Mathf.Clamp(Vector3.Dot(s - c, unit), -length, length);
			}
			float r = sphere.WorldRadius();
			return (s - closest).sqrMagnitude <= r * r;
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// In this stub it is read-only, so it stays at zero, while Unity's SphereCollider.center
		/// can be set.
		/// </summary>
		public Vector3 center { get; }
		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter()
		{
			return transform.TransformPoint(center);
		}

		/// <summary>The radius scaled by the largest axis of the object's scale, as in Unity.</summary>
		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override Bounds WorldBounds()
		{
			return new Bounds(WorldCenter(), Vector3.one * (2f * WorldRadius()));
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			Vector3 c = WorldCenter();
			float r = WorldRadius();
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, direction);
			float outside = Vector3.Dot(m, m) - r * r;
			if (outside <= 0f || b > 0f)
				return false;
			float discriminant = b * b - outside;
			if (discriminant < 0f)
				return false;
			distance = -b - (float)Math.Sqrt(discriminant);
			return true;
		}
	}
}
