// Stand-in for the Unity engine: CharacterController, ControllerColliderHit, CollisionFlags.
// The controller is an upright capsule (center, radius, height; radius scaled by the larger of the
// x/z scales, height by the y scale). Move goes in substeps of at most half the radius; after each
// substep the capsule is pushed out of every enabled, non-trigger collider it overlaps (exact
// shapes; its own object and children are skipped, as are pairs set by Physics.IgnoreCollision
// or IgnoreLayerCollision):
//  - ground: a contact whose slope is within slopeLimit, or a contact below the capsule's lower
//    centre no higher than stepOffset above its foot (a step), lifts the capsule straight up (so
//    it does not slide down walkable slopes and climbs small steps) and sets Below;
//  - anything else pushes it out along the contact normal (sliding along walls): Above when the
//    contact faces down, Sides otherwise.
// isGrounded = Below was set by the last Move. A disabled controller does not move (as in Unity).
// OnControllerColliderHit is sent to the gameObject
// once per collider touched, after the move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class ControllerColliderHit
	{
		internal Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		private float slopeLimit = 45f;
		private float stepOffset = 0.3f;

		private CollisionFlags collisionFlags { get; set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		internal override Shape GetShape()
		{
			Vector3 a, b;
			float r;
			Capsule(out a, out b, out r);
			return Shape.Capsule(a, b, r);
		}

		// The segment from the lower to the upper sphere centre, and the radius, in world space.
		void Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			r = radius * MaxAbs(s.x, s.z);
			float half = Math.Max(height * Math.Abs(s.y) * 0.5f - r, 0f);
			Vector3 c = t.position + t.rotation * Vector3.Scale(center, s);
			a = c - Vector3.up * half;
			b = c + Vector3.up * half;
		}

		/// <summary>Moves by motion, stopped and slid by colliders (see above). A disabled controller does not move.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled) return CollisionFlags.None;
			Transform t = transform;
			CollisionFlags flags = CollisionFlags.None;

			// Colliders near the path.
			Bounds box = GetShape().Bounds();
			box.Encapsulate(box.min + motion);
			box.Encapsulate(box.max + motion);
			box.Expand(0.1f);
			List<Collider> near = new List<Collider>();
			foreach (Collider c in Physics.LiveColliders())
			{
				if (c.isTrigger || ReferenceEquals(c, this) || Physics.IsUnder(c.transform, t)) continue;
				if (Physics.IsIgnored(this, c) || !Physics.BoundsTouch(box, c.bounds)) continue;
				near.Add(c);
			}

			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			Vector3 a0, b0;
			float r0;
			Capsule(out a0, out b0, out r0);
			float stepLen = Math.Max(r0 * 0.5f, 0.01f);
			int steps = Math.Min(200, Math.Max(1, (int)Math.Ceiling(motion.magnitude / stepLen)));
			Vector3 step = motion / steps;
			float cosSlope = (float)Math.Cos(slopeLimit * Mathf.Deg2Rad);
			for (int i = 0; i < steps; i++)
			{
				t.position += step;
				for (int pass = 0; pass < 4; pass++)
				{
					bool pushed = false;
					foreach (Collider c in near)
					{
						Vector3 a, b, onSeg, surf, n;
						float r;
						Capsule(out a, out b, out r);
						float d = c.GetShape().SegmentDistance(a, b, out onSeg, out surf, out n);
						if (d >= r - 1e-5f) continue;
						float pen = r - d;
						float foot = a.y - r;
						bool step_ = n.y > 0.01f && surf.y < a.y && surf.y <= foot + stepOffset + 1e-4f;
						if (n.y >= cosSlope || step_)
						{
							t.position += Vector3.up * Math.Min(pen / n.y, r + stepOffset);
							flags |= CollisionFlags.Below;
						}
						else
						{
							t.position += n * pen;
							flags |= n.y < -0.1f ? CollisionFlags.Above : CollisionFlags.Sides;
						}
						pushed = true;
						if (!hits.Exists(h => ReferenceEquals(h.collider, c)))
							hits.Add(new ControllerColliderHit { collider = c });
					}
					if (!pushed) break;
				}
			}

			collisionFlags = flags;
			foreach (ControllerColliderHit h in hits)
				if (h.collider != null)
					gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}
}
