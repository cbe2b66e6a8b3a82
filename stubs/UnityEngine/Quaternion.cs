// Stand-in for the Unity engine: Quaternion, rotations with Unity's conventions (Euler order Z, X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		private const float kEpsilon = 1e-6f;

		internal float x;
		internal float y;
		internal float z;
		internal float w;

		private Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// Angles in degrees, each in [0, 360): x pitch, y yaw, z roll.
		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
		}

		private static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			// Roll about z first, then pitch about x, then yaw about y.
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		static Vector3 ToEuler(Quaternion q)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			// Matrix entries of R = Ry * Rx * Rz that the decomposition needs.
			float m12 = 2f * (y * z - w * x);
			float m02 = 2f * (x * z + w * y);
			float m22 = 1f - 2f * (x * x + y * y);
			float m10 = 2f * (x * y + w * z);
			float m11 = 1f - 2f * (x * x + z * z);
			float m00 = 1f - 2f * (y * y + z * z);
			float m20 = 2f * (x * z - w * y);
			float cx = (float)Math.Sqrt(m10 * m10 + m11 * m11);
			double ax = Math.Atan2(-m12, cx), ay, az;
			if (cx > 1e-3f)
			{
				ay = Math.Atan2(m02, m22);
				az = Math.Atan2(m10, m11);
			}
			else
			{
				// Looking straight up or down: yaw and roll share an axis; put it all in yaw.
				az = 0.0;
				ay = Math.Atan2(-m20, m00);
			}
			return new Vector3(Wrap360(ax), Wrap360(ay), Wrap360(az));
		}

		static float Wrap360(double radians)
		{
			float d = (float)(radians * (180.0 / Math.PI));
			d %= 360f;
			if (d < 0f) d += 360f;
			if (d >= 360f) d -= 360f;
			return d;
		}

		/// Rotation of angle degrees about axis (clockwise looking along the axis, as in Unity).
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude < 1e-12f) return identity;
			float h = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		internal static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			if (a.sqrMagnitude < 1e-12f || b.sqrMagnitude < 1e-12f) return identity;
			float dot = Vector3.Dot(a, b);
			if (dot < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		/// Rotation whose forward (z) is along forward and whose up (y) is as near upwards as it can be.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1e-12f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		// Quaternion of an orthonormal rotation matrix given by rows.
		internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			Quaternion q;
			float trace = m00 + m11 + m22;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < float.Epsilon) return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n < float.Epsilon) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		/// Angle in degrees between two rotations.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b);
			if (dot < 0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa, wb;
			if (dot > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1 - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		/// Normalised linear interpolation (faster than Slerp, the same ends).
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0f ? -1f : 1f;
			float u = 1f - t;
			return Normalize(new Quaternion(a.x * u + b.x * t * s, a.y * u + b.y * t * s, a.z * u + b.z * t * s, a.w * u + b.w * t * s));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + 2w (u x v) + 2 u x (u x v), with u the vector part.
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public override string ToString() { return ToString("F1"); }
		private string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
		}
	}
}
