// Stand-in for the Unity engine: Physics queries (Raycast, RaycastAll, Linecast, OverlapSphere),
// IgnoreCollision, IgnoreLayerCollision, gravity, the per-frame trigger step, RaycastHit and Rigidbody.
// Queries test enabled, non-trigger colliders of active objects whose layer is in the mask,
// nearest first, with exact shapes (see Colliders.cs). A ray that starts inside a collider does
// not hit it, as in Unity.
// StepTriggers (called by the frame loop once a frame):
//  - first moves every non-kinematic Rigidbody: gravity (if useGravity) changes its
//    velocity, and its transform moves by velocity * deltaTime; if the move would bring one of its
//    own non-trigger colliders into another non-trigger collider, it stops just before touching and
//    its velocity is set to zero (it rests; no bounce, no rotation). A body without colliders just
//    moves. Set isKinematic for bodies that scripts move themselves.
//  - then sends OnTriggerEnter/OnTriggerExit(Collider other) for each pair of touching colliders of
//    which one is a trigger and one is a CharacterController or has an attachedRigidbody. Both sides
//    get the message with the other collider (and the Rigidbody's object too when it is another
//    object). Pairs set to ignore by IgnoreCollision, or on layers set to ignore each other by
//    IgnoreLayerCollision (the project's layer collision matrix), never trigger. A collider that
//    is destroyed, disabled, deactivated or no longer a trigger pair is DROPPED without an Exit,
//    as Unity does.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		internal bool useGravity = true;
		public bool isKinematic;
	}

	public static class Physics
	{
		private const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		private const int AllLayers = ~0;

		static Vector3 _gravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get { return _gravity; } }

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask, false);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask, true).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		private static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		/// <summary>Colliders (enabled, non-trigger, in the mask) that touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			Shape sphere = Shape.Capsule(position, position, radius);
			List<Collider> list = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if (!c.isTrigger && InMask(c, layerMask) && Shape.Overlap(sphere, c.GetShape()))
					list.Add(c);
			return list.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) return;
			Pair p = new Pair(collider1, collider2);
			if (ignore) ignored.Add(p);
			else ignored.Remove(p);
		}

		/// <summary>The project's layer collision matrix: colliders on the two layers never meet (moves and triggers).</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers[layer1] |= 1 << layer2;
			ignoredLayers[layer2] |= 1 << layer1;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, bool all)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f || distance < 0f) return hits;
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || !InMask(c, layerMask)) continue;
				float t;
				Vector3 n;
				if (!c.GetShape().Raycast(origin, dir, distance, out t, out n)) continue;
				RaycastHit h = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
				if (!all && hits.Count > 0)
				{
					if (t < hits[0].distance) hits[0] = h;
				}
				else hits.Add(h);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		// ---- shared with CharacterController ----

		/// <summary>Enabled colliders on active objects, not destroyed (FindObjectsOfType gives only live objects).</summary>
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && c.gameObject != null) list.Add(c);
			}
			return list;
		}

		internal static bool InMask(Collider c, int mask)
		{
			return ((1 << c.gameObject.layer) & mask) != 0;
		}

		internal static bool IsIgnored(Collider a, Collider b)
		{
			return (ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0 || (ignored.Count > 0 && ignored.Contains(new Pair(a, b)));
		}

		internal static bool BoundsTouch(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		/// <summary>True when t is the same as or lies below root in the hierarchy.</summary>
		internal static bool IsUnder(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, root)) return true;
			return false;
		}

		// ---- the frame step ----

		static HashSet<Pair> ignored = new HashSet<Pair>();
		static readonly int[] ignoredLayers = new int[32];
		static HashSet<Pair> touching = new HashSet<Pair>();

		internal static void StepTriggers()
		{
			List<Collider> cols = LiveColliders();
			MoveBodies(cols);

			// Which pairs touch now.
			Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>(RefEq<Collider>.Instance);
			List<Collider> movers = new List<Collider>();
			foreach (Collider c in cols)
			{
				Rigidbody rb = c.attachedRigidbody;
				bodyOf[c] = rb;
				if (rb != null || c is CharacterController) movers.Add(c);
			}
			HashSet<Collider> live = new HashSet<Collider>(cols, RefEq<Collider>.Instance);
			HashSet<Pair> now = new HashSet<Pair>();
			foreach (Collider m in movers)
			{
				Shape ms = m.GetShape();
				Bounds mb = ms.Bounds();
				foreach (Collider c in cols)
				{
					if (ReferenceEquals(c, m) || (!m.isTrigger && !c.isTrigger)) continue;
					if (bodyOf[m] != null && ReferenceEquals(bodyOf[m], bodyOf[c])) continue;
					Pair p = new Pair(m, c);
					if (now.Contains(p) || IsIgnored(m, c)) continue;
					Shape cs = c.GetShape();
					if (BoundsTouch(mb, cs.Bounds()) && Shape.Overlap(ms, cs)) now.Add(p);
				}
			}

			List<Pair> entered = new List<Pair>(), exited = new List<Pair>();
			foreach (Pair p in now)
				if (!touching.Contains(p)) entered.Add(p);
			foreach (Pair p in touching)
			{
				if (now.Contains(p)) continue;
				// Still both there and still a trigger pair: a real exit. Otherwise dropped.
				if (live.Contains(p.a) && live.Contains(p.b) && (p.a.isTrigger || p.b.isTrigger) && !IsIgnored(p.a, p.b))
					exited.Add(p);
			}
			touching = now;
			ignored.RemoveWhere(p => p.a == null || p.b == null);

			foreach (Pair p in entered) Notify(p, "OnTriggerEnter");
			foreach (Pair p in exited) Notify(p, "OnTriggerExit");
		}

		static void Notify(Pair p, string message)
		{
			Send(p.a, message, p.b);
			Send(p.b, message, p.a);
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (to == null || other == null) return;
			GameObject go = to.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.gameObject, go))
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static void MoveBodies(List<Collider> cols)
		{
			float dt = Time.deltaTime;
			if (dt <= 0f) return;
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody rb = o as Rigidbody;
				if (rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				Vector3 move = rb.velocity * dt;
				if (move.sqrMagnitude == 0f) continue;

				List<Collider> own = new List<Collider>(), others = new List<Collider>();
				float size = float.MaxValue;
				foreach (Collider c in cols)
				{
					if (c.isTrigger) continue;
					if (ReferenceEquals(c.attachedRigidbody, rb))
					{
						own.Add(c);
						Vector3 e = c.bounds.extents;
						size = Math.Min(size, Math.Min(e.x, Math.Min(e.y, e.z)));
					}
					else others.Add(c);
				}
				Transform t = rb.transform;
				if (own.Count == 0) { t.position += move; continue; }
				// What it already touches does not hold it back (it may leave it).
				others.RemoveAll(b => Blocked(own, new List<Collider> { b }));

				// Substeps no longer than the smallest extent, so thin floors are not passed.
				int steps = Math.Min(50, Math.Max(1, (int)Math.Ceiling(move.magnitude / Math.Max(size, 0.01f))));
				Vector3 step = move / steps;
				for (int i = 0; i < steps; i++)
				{
					Vector3 from = t.position;
					t.position = from + step;
					if (!Blocked(own, others)) continue;
					// Bisect for the last free point of this substep, then rest there.
					float lo = 0f, hi = 1f;
					for (int k = 0; k < 8; k++)
					{
						float mid = (lo + hi) * 0.5f;
						t.position = from + step * mid;
						if (Blocked(own, others)) hi = mid; else lo = mid;
					}
					t.position = from + step * lo;
					rb.velocity = Vector3.zero;
					break;
				}
			}
		}

		static bool Blocked(List<Collider> own, List<Collider> others)
		{
			foreach (Collider a in own)
			{
				Shape sa = a.GetShape();
				Bounds ba = sa.Bounds();
				foreach (Collider b in others)
				{
					if (IsIgnored(a, b)) continue;
					Shape sb = b.GetShape();
					if (BoundsTouch(ba, sb.Bounds()) && Shape.Overlap(sa, sb)) return true;
				}
			}
			return false;
		}

		/// <summary>An unordered pair of colliders, compared by reference.</summary>
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		sealed class RefEq<T> : IEqualityComparer<T> where T : class
		{
			public static readonly RefEq<T> Instance = new RefEq<T>();
			public bool Equals(T x, T y) { return ReferenceEquals(x, y); }
			public int GetHashCode(T o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
