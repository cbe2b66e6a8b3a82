using UnityEngine;

/// <summary>
/// Something that travels the A* graph. A node whose block layers share a bit with travelLayers
/// cannot be entered.
/// </summary>
public interface AStarTraveller {
	int travelLayers { get; set; }
}
