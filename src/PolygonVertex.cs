using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A corner of navigation polygons, in world space, kept in its mesh's vertex list. Vertices
/// welded to vertices of other meshes keep a connection to them.
/// </summary>
[System.Serializable]
public class PolygonVertex {
	public NavigationMesh owner;

	public Vector3 position;

	public bool used = true;

	public List<ExternalConnection> connections = new List<ExternalConnection>();

	public PolygonVertex(NavigationMesh owner, Vector3 position) {
		this.owner = owner;
		this.position = position;
	}

	public void AddConnection(ExternalConnection connection) {
		foreach (ExternalConnection c in connections) {
			if (c.vertex == connection.vertex) {
				return;
			}
		}
		connections.Add(connection);
	}

	public static void Disconnect(PolygonVertex a, PolygonVertex b) {
		a.RemoveConnectionTo(b);
		b.RemoveConnectionTo(a);
	}

	void RemoveConnectionTo(PolygonVertex other) {
		connections.RemoveAll(c => c.vertex == other);
	}

	/// <summary>
	/// Drops every connection, on both sides.
	/// </summary>
	public void Clean() {
		foreach (ExternalConnection c in connections.ToArray()) {
			c.vertex.RemoveConnectionTo(this);
		}
		connections.Clear();
	}

	/// <summary>
	/// True when this vertex may move to newPosition: every polygon of its mesh that has this
	/// corner stays convex and keeps its clockwise winding.
	/// </summary>
	public bool Validate(Vector3 newPosition) {
		if (owner == null) {
			return true;
		}
		foreach (NavigationPolygon p in owner.polygons) {
			if (p == null || !p.used || p.owner == null) continue;
			List<Vector3> corners = new List<Vector3>();
			bool hasThis = false;
			for (int i = 0; i < p.privateEdges.Count; i++) {
				PolygonVertex v = p.GetEdge(i).from;
				if (v == this) {
					hasThis = true;
					corners.Add(newPosition);
				}
				else {
					corners.Add(v.position);
				}
			}
			if (hasThis && !IsConvex(corners)) {
				return false;
			}
		}
		return true;
	}

	static bool IsConvex(List<Vector3> corners) {
		int n = corners.Count;
		for (int i = 0; i < n; i++) {
			Vector3 a = corners[i];
			Vector3 b = corners[(i + 1) % n];
			float tolerance = 0.0001f * Mathf.Max(1f, Vector3.Distance(a, b));
			for (int j = 0; j < n; j++) {
				if (j == i || j == (i + 1) % n) continue;
				if (PolygonEdge.Side(a, b, corners[j]) > tolerance) {
					return false;
				}
			}
		}
		return true;
	}
}
