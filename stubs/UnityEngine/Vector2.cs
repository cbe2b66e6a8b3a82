// Stand-in for the Unity engine: Vector2, a 2D vector (conversions to and from Vector3 are in Vector3.cs).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		private const float kEpsilon = 1e-5f;

		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		/// <summary>
		/// one is internal in this stub, so only code in this assembly can use it, unlike Unity,
		/// where Vector2.one is public.
		/// </summary>
		internal static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized
		{
			get
			{
				float mag = magnitude;
				return mag > kEpsilon ? this / mag : zero;
			}
		}

		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public bool Equals(Vector2 other) { return x.Equals(other.x) && y.Equals(other.y); }
		public override bool Equals(object other) { return other is Vector2 v && Equals(v); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString() { return ToString("F1"); }
		private string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ")";
		}
	}
}
