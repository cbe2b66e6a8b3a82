// Stand-in for the Unity engine: Matrix4x4, a 4x4 matrix (column vectors, m<row><column>, column-major index).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		private float m00, m10, m20, m30;
		private float m01, m11, m21, m31;
		private float m02, m12, m22, m32;
		private float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		private float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		private float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		internal bool isIdentity { get { return this == identity; } }

		/// Transforms a point with the rotation, scale and translation part only.
		internal Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		private static Matrix4x4 Rotate(Quaternion q)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			Matrix4x4 m = identity;
			m.m00 = 1f - 2f * (y * y + z * z); m.m01 = 2f * (x * y - w * z); m.m02 = 2f * (x * z + w * y);
			m.m10 = 2f * (x * y + w * z); m.m11 = 1f - 2f * (x * x + z * z); m.m12 = 2f * (y * z - w * x);
			m.m20 = 2f * (x * z - w * y); m.m21 = 2f * (y * z + w * x); m.m22 = 1f - 2f * (x * x + y * y);
			return m;
		}

		/// Translation, rotation and scale: scales first, then rotates, then translates.
		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}

		/// <summary>
		/// Compares all sixteen elements exactly, unlike Unity, whose operator compares the columns
		/// as Vector4 values within a small tolerance.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			for (int i = 0; i < 16; i++)
				if (a[i] != b[i]) return false;
			return true;
		}

		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Matrix4x4 m && this == m; }
		public override int GetHashCode()
		{
			int h = 0;
			for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode();
			return h;
		}
	}
}
