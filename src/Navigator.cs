using UnityEngine;

/// <summary>
/// Anything placed on the navigation mesh: walkers, targets and fixed spots. The mesh fills in
/// ownerMesh, currentMesh and currentPolygon when it is registered and, for moving navigators,
/// every frame while isActive.
/// </summary>
public interface Navigator : AStarTraveller {
	Vector3 position { get; set; }

	GameObject connectedGameObject { get; }

	Transform connectedTransform { get; }

	NavigationPolygon currentPolygon { get; set; }

	NavigationMesh currentMesh { get; set; }

	NavigationMesh ownerMesh { get; set; }

	bool isActive { get; set; }

	/// <summary>
	/// True while the navigator stands on a polygon of a mesh, so that paths can lead to it.
	/// </summary>
	bool isReachable { get; }

	/// <summary>
	/// When set, the mesh puts a navigator that strays off every polygon back on the nearest edge.
	/// </summary>
	bool forceOnMesh { get; }
}
