using UnityEngine;

/// <summary>
/// Gizmo shapes on the ground (XZ) plane, drawn with Gizmos.DrawLine in the current Gizmos.color.
/// </summary>
public static class GizmosUtils {

	const int segments = 32;

	public static void DrawCircleXZ(Vector3 center, float radius)
	{
		for (int i = 0; i < segments; i++)
		{
			Gizmos.DrawLine(PointXZ(center, radius, i), PointXZ(center, radius, i + 1));
		}
	}

	/// <summary>
	/// Only every other segment of the circle is drawn.
	/// </summary>
	public static void DrawDashedCircleXZ(Vector3 center, float radius)
	{
		for (int i = 0; i < segments; i += 2)
		{
			Gizmos.DrawLine(PointXZ(center, radius, i), PointXZ(center, radius, i + 1));
		}
	}

	/// <summary>
	/// Two circles with spokes between them.
	/// </summary>
	public static void DrawRingXZ(Vector3 center, float innerRadius, float outerRadius)
	{
		DrawCircleXZ(center, innerRadius);
		DrawCircleXZ(center, outerRadius);
		for (int i = 0; i < segments; i += 4)
		{
			Gizmos.DrawLine(PointXZ(center, innerRadius, i), PointXZ(center, outerRadius, i));
		}
	}

	/// <summary>
	/// A line from start along direction (flattened on the ground plane) with a two-stroke head.
	/// </summary>
	public static void DrawArrowXZ(Vector3 start, Vector3 direction)
	{
		Vector3 dir = new Vector3(direction.x, 0f, direction.z);
		Vector3 end = start + dir;
		Vector3 side = new Vector3(-dir.z, 0f, dir.x) * 0.25f;
		Gizmos.DrawLine(start, end);
		Gizmos.DrawLine(end, end - dir * 0.25f + side);
		Gizmos.DrawLine(end, end - dir * 0.25f - side);
	}

	static Vector3 PointXZ(Vector3 center, float radius, int segment)
	{
		float angle = segment * 2f * Mathf.PI / segments;
		return center + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius;
	}
}
