using UnityEngine;

/// <summary>
/// One side of a navigation polygon, from one vertex of its mesh to the next. Polygons list their
/// edges clockwise seen from above, so the polygon lies on the right of each edge. A welded edge
/// has the matching edge of the polygon on the other side as its neighbour, in the same mesh or in
/// another one (a mesh switch).
/// </summary>
[System.Serializable]
public class PolygonEdge {
	public NavigationMesh owner;

	/// <summary>
	/// Indices into owner.vertices of the from and the to vertex.
	/// </summary>
	public int[] vertexIndices = new int[2];

	public bool used = true;

	/// <summary>
	/// The mesh of the neighbour edge, or null when the edge is not welded.
	/// </summary>
	public NavigationMesh _neighbourOwner;

	PolygonEdge _neighbour;

	NavigationPolygon _polygon;

	public PolygonEdge(NavigationMesh owner, NavigationPolygon polygon, int a, int b) {
		this.owner = owner;
		_polygon = polygon;
		SetIndices(a, b);
	}

	public PolygonVertex from {
		get {
			return owner.vertices[vertexIndices[0]];
		}
	}

	public PolygonVertex to {
		get {
			return owner.vertices[vertexIndices[1]];
		}
	}

	public NavigationPolygon polygon {
		get {
			return _polygon;
		}
	}

	/// <summary>
	/// Setting only changes this side of the link; Connect links both sides.
	/// </summary>
	public PolygonEdge neighbour {
		get {
			return _neighbour;
		}
		set {
			_neighbour = value;
			_neighbourOwner = value == null ? null : value.owner;
		}
	}

	public bool connected {
		get {
			return _neighbour != null;
		}
	}

	public bool meshSwitch {
		get {
			return _neighbour != null && _neighbourOwner != owner;
		}
	}

	public void SetIndices(int a, int b) {
		vertexIndices[0] = a;
		vertexIndices[1] = b;
	}

	public static void Connect(PolygonEdge a, PolygonEdge b) {
		a.neighbour = b;
		b.neighbour = a;
	}

	/// <summary>
	/// Twice the signed area of the triangle a, b, p on the ground plane: negative when p lies on
	/// the right of a to b seen from above, zero when it lies on the line.
	/// </summary>
	public static float Side(Vector3 a, Vector3 b, Vector3 p) {
		return (b.x - a.x) * (p.z - a.z) - (b.z - a.z) * (p.x - a.x);
	}

	/// <summary>
	/// True when point lies on the polygon's side of this edge or on the edge itself (height is
	/// ignored). A point is in a convex polygon when every edge passes it.
	/// </summary>
	public bool CheckPoint(Vector3 point) {
		Vector3 a = from.position;
		Vector3 b = to.position;
		float tolerance = 0.0001f * Mathf.Max(1f, Vector3.Distance(a, b));
		return Side(a, b, point) <= tolerance;
	}

	/// <summary>
	/// Fraction along this edge, from (0) to to (1), where the line through l crosses it on the
	/// ground plane; may fall outside 0..1. A line parallel to the edge gives the middle, 0.5.
	/// </summary>
	public float GetEdgeIntersect(Line l) {
		Vector3 a = from.position;
		float sx = to.position.x - a.x;
		float sz = to.position.z - a.z;
		float rx = l.destination.x - l.origin.x;
		float rz = l.destination.z - l.origin.z;
		float denominator = sx * rz - sz * rx;
		if (Mathf.Abs(denominator) < 1e-6f) {
			return 0.5f;
		}
		float ox = l.origin.x - a.x;
		float oz = l.origin.z - a.z;
		return (ox * rz - oz * rx) / denominator;
	}

	public override string ToString() {
		return "  " + from.position + " -> " + to.position + (connected ? (meshSwitch ? " welded to another mesh" : " welded") : "") + "\n";
	}
}
