// Stand-in for the Unity engine: Vector3, a 3D vector with Unity's maths (left-handed, Y up).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		private const float kEpsilon = 1e-5f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		/// <summary>
		/// The indexer is internal in this stub, while Unity's Vector3 indexer is public. It throws
		/// on indices other than 0 to 2, as Unity's does.
		/// </summary>
		internal float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Normalize() { this = Normalize(this); }

		private static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			return mag > kEpsilon ? value / mag : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
		/// <summary>
		/// Scale, Min and Max are internal in this stub but public in Unity. They give the same
		/// component-wise results.
		/// </summary>
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// Interpolates the direction along the great circle and the length linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float lenA = a.magnitude, lenB = b.magnitude;
			if (lenA < kEpsilon || lenB < kEpsilon) return Lerp(a, b, t);
			Vector3 da = a / lenA, db = b / lenB;
			float dot = Mathf.Clamp(Dot(da, db), -1f, 1f);
			float angle = (float)Math.Acos(dot);
			if (angle < 1e-4f) return Lerp(a, b, t);
			Vector3 axis = dot < -0.9999f ? OrthoNormal(da) : Cross(da, db).normalized;
			Vector3 dir = Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * da;
			return dir * (lenA + (lenB - lenA) * t);
		}

		/// <summary>
		/// MoveTowards is private in this stub, unlike Unity's public Vector3.MoveTowards. Here
		/// only Slerp-free RotateTowards reaches it, for near-zero or near-parallel vectors.
		/// </summary>
		private static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float dist = d.magnitude;
			if (dist <= maxDistanceDelta || dist < float.Epsilon) return target;
			return current + d / dist * maxDistanceDelta;
		}

		/// Turns current towards target by at most maxRadiansDelta; the length moves by at most maxMagnitudeDelta.
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float curMag = current.magnitude, tarMag = target.magnitude;
			if (curMag < kEpsilon || tarMag < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 cur = current / curMag, tar = target / tarMag;
			float dot = Dot(cur, tar);
			float newMag = Mathf.MoveTowards(curMag, tarMag, maxMagnitudeDelta);
			if (dot > 1f - kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 axis;
			float angle;
			if (dot < -1f + kEpsilon)
			{
				axis = OrthoNormal(cur);
				angle = maxRadiansDelta;
			}
			else
			{
				axis = Cross(cur, tar).normalized;
				angle = Math.Min(maxRadiansDelta, (float)Math.Acos(dot));
			}
			return Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * cur * newMag;
		}

		/// Angle in degrees between two vectors (0..180).
		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1e-15f) return 0f;
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqr = Dot(onNormal, onNormal);
			if (sqr < float.Epsilon) return zero;
			return onNormal * (Dot(vector, onNormal) / sqr);
		}

		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal)
		{
			return inDirection - 2f * Dot(inNormal, inDirection) * inNormal;
		}

		// Some unit vector at right angles to n (n of unit length).
		static Vector3 OrthoNormal(Vector3 n)
		{
			Vector3 other = Math.Abs(n.x) < 0.9f ? right : up;
			return Cross(n, other).normalized;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
		public override bool Equals(object other) { return other is Vector3 v && Equals(v); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString("F1"); }
		private string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ")";
		}
	}
}
