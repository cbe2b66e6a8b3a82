using UnityEngine;

/// <summary>
/// The game's own vector and shape helpers (not System.Math).
/// </summary>
public static class Math {

	/// <summary>
	/// The vector with y set to 0, i.e. projected on the ground plane (also as v.FlattenY()).
	/// </summary>
	public static Vector3 FlattenY(this Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	/// <summary>
	/// The ground-plane coordinates (x, z) as a Vector2.
	/// </summary>
	public static Vector2 ToYPlane(Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}

	/// <summary>
	/// The unit vector along v, or zero for a vector too short to have a direction.
	/// </summary>
	public static Vector3 SafeNormalize(Vector3 v)
	{
		float length = v.magnitude;
		return length > 1e-5f ? v / length : Vector3.zero;
	}

	/// <summary>
	/// v shortened to at most maxLength.
	/// </summary>
	public static Vector3 ClampVector(Vector3 v, float maxLength)
	{
		float length = v.magnitude;
		return length > maxLength ? v * (maxLength / length) : v;
	}

	public static Vector2 ClampVector(Vector2 v, float maxLength)
	{
		float length = v.magnitude;
		return length > maxLength ? v * (maxLength / length) : v;
	}

	/// <summary>
	/// The angle in degrees from one direction to the other, -180..180, positive when turning
	/// clockwise seen from above (about the up axis).
	/// </summary>
	public static float SignedAngle(Vector3 from, Vector3 to)
	{
		float angle = Vector3.Angle(from, to);
		return Vector3.Cross(from, to).y < 0f ? -angle : angle;
	}

	/// <summary>
	/// 1 over [0, 1), -1 over [1, 2), and so on: the sign flips at each whole number.
	/// </summary>
	public static float SquareWave(float x)
	{
		return Mathf.FloorToInt(x) % 2 == 0 ? 1f : -1f;
	}

	/// <summary>
	/// The square wave between 1 and 0: 1 over [0, 1), 0 over [1, 2), and so on.
	/// </summary>
	public static float BlockWave(float x)
	{
		return (SquareWave(x) + 1f) * 0.5f;
	}

	public static Vector2 Center(Rect r)
	{
		return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
	}

	/// <summary>
	/// The rectangle widened by x on the left and on the right and by y at the top and at the
	/// bottom; negative values shrink it (also as r.Grow(x, y)).
	/// </summary>
	public static Rect Grow(this Rect r, float x, float y)
	{
		return new Rect(r.x - x, r.y - y, r.width + 2f * x, r.height + 2f * y);
	}

	/// <summary>
	/// The smallest rectangle holding both.
	/// </summary>
	public static Rect Merge(Rect a, Rect b)
	{
		float x = Mathf.Min(a.x, b.x);
		float y = Mathf.Min(a.y, b.y);
		return new Rect(x, y, Mathf.Max(a.x + a.width, b.x + b.width) - x,
			Mathf.Max(a.y + a.height, b.y + b.height) - y);
	}
}
