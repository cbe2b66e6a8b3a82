using UnityEngine;

/// <summary>
/// One set of a roadblock wave: the prefabs that its target RoadblockSpawnGroup spawns, one each at
/// its spawn points, and whether they are all dead again (set by the group).
/// </summary>
[System.Serializable]
public class SpawnSet
{
	public GameObject[] prefabsToSpawn = new GameObject[0];
	public RoadblockSpawnGroup target;
	[HideInInspector]
	public bool finished = false;
}
