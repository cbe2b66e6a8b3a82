using UnityEngine;

/// <summary>
/// Links a vertex to the vertex of another navigation mesh that it was welded onto.
/// </summary>
[System.Serializable]
public class ExternalConnection {
	public PolygonVertex vertex;
	public NavigationMesh mesh;

	public ExternalConnection(PolygonVertex vertex, NavigationMesh mesh) {
		this.vertex = vertex;
		this.mesh = mesh;
	}
}
