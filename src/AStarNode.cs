using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A node of the A* search graph (NavigationPolygon is one): its neighbours, whether a traveller may
/// step onto a neighbour, and the step and estimated costs.
/// </summary>
public interface AStarNode {
	List<AStarNode> neighbours { get; }

	bool CanMoveTo(AStarNode neighbour, AStarTraveller traveller);

	/// <summary>
	/// Cost of the step to "to", coming from "from" (null at the start of the path).
	/// </summary>
	float DistanceTo(AStarNode to, AStarNode from, AStarTraveller traveller);

	float EstimatedDistanceTo(AStarNode goal);
}
