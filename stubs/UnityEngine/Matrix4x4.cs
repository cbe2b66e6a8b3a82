// Stand-in for the Unity engine: Matrix4x4, a 4x4 matrix (column vectors, m<row><column>, column-major index).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public float this[int index]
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

		public bool isIdentity { get { return this == identity; } }

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++)
					for (int j = 0; j < 4; j++)
						r[i, j] = this[j, i];
				return r;
			}
		}

		/// The inverse by cofactors; the zero matrix when this one is singular (as Unity).
		public Matrix4x4 inverse
		{
			get
			{
				float[] m = new float[16];
				for (int i = 0; i < 16; i++) m[i] = this[i];
				float[] inv = new float[16];
				inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
				inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
				inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
				inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
				inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
				inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
				inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
				inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
				inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
				inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
				inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
				inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
				inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
				inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
				inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
				inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
				float det = m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12];
				Matrix4x4 r = new Matrix4x4();
				if (Math.Abs(det) < 1e-30f) return r;
				for (int i = 0; i < 16; i++) r[i] = inv[i] / det;
				return r;
			}
		}

		/// Transforms a point with the full matrix, dividing by w (for projections).
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}

		/// Transforms a point with the rotation, scale and translation part only.
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		/// Transforms a direction (no translation).
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 Translate(Vector3 v)
		{
			Matrix4x4 m = identity;
			m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion q)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			Matrix4x4 m = identity;
			m.m00 = 1f - 2f * (y * y + z * z); m.m01 = 2f * (x * y - w * z); m.m02 = 2f * (x * z + w * y);
			m.m10 = 2f * (x * y + w * z); m.m11 = 1f - 2f * (x * x + z * z); m.m12 = 2f * (y * z - w * x);
			m.m20 = 2f * (x * z - w * y); m.m21 = 2f * (y * z + w * x); m.m22 = 1f - 2f * (x * x + y * y);
			return m;
		}

		/// Translation, rotation and scale: scales first, then rotates, then translates.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		/// OpenGL-style perspective projection; fov is the vertical field of view in degrees.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			float dz = zNear - zFar;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = cot / aspect;
			m.m11 = cot;
			m.m22 = (zFar + zNear) / dz;
			m.m23 = 2f * zNear * zFar / dz;
			m.m32 = -1f;
			return m;
		}

		/// OpenGL-style orthographic projection.
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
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

		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			for (int i = 0; i < 16; i++)
				if (a[i] != b[i]) return false;
			return true;
		}

		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

		public bool Equals(Matrix4x4 other) { return this == other; }
		public override bool Equals(object other) { return other is Matrix4x4 m && this == m; }
		public override int GetHashCode()
		{
			int h = 0;
			for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode();
			return h;
		}

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			string s = "";
			for (int i = 0; i < 4; i++)
				s += string.Format(c, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
			return s;
		}
	}
}
