/*
 * Spawns the prefabs of a spawn set at the SpawnPoint children in turn, optionally grounds them
 * and points them at the player, and adds them to a flock. It then polls until every object it
 * spawned is destroyed and marks the set finished.
 */
using UnityEngine;
using System.Collections.Generic;

// Spawns "SpawnSets" of objects
// and keeps track of each object until death state is exited
public class RoadblockSpawnGroup : MonoBehaviour
{
	private Transform[] spawnpoints;
	private GameObject player;
	public bool groundAIs = false;
	public LayerMask surfaceLayers;
	public List<GameObject> spawned = new List<GameObject>();
	public bool hostileOnSpawn = true;
	
	void Awake()
	{
		SpawnPoint[] points = GetComponentsInChildren<SpawnPoint>();
		spawnpoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
			spawnpoints[i] = points[i].transform;
			
		player = GameObject.FindWithTag("Player");
	}
	
	/// <summary>
	/// Keeps its value between sets, so the next set carries on from the next spawn point.
	/// </summary>
	int currentSpawn;
	
	System.Collections.IEnumerator DoSpawn(SpawnSet s, Flock f)
	{
		if (spawnpoints == null || spawnpoints.Length == 0)
			yield break;
			
		foreach (GameObject prefab in s.prefabsToSpawn)
		{
			// Once every point has been used, it waits two seconds before starting again from the
			// first point.
			if (currentSpawn >= spawnpoints.Length)
			{
				yield return new WaitForSeconds(2.0f);
				currentSpawn = 0;
			}
				
			GameObject go = Instantiate(prefab, 
					spawnpoints[currentSpawn].position, 
					spawnpoints[currentSpawn].rotation) as GameObject;

			// ground the spawn if applicable
			if (groundAIs)
			{   	
			   	// With groundAIs on, every prefab must carry an AINavigation, and with
			   	// hostileOnSpawn on, it must carry an AIObject.
			   	AINavigation nav = go.GetComponent<AINavigation>();
			   	nav.surfaceLayers = surfaceLayers;
			   	nav.ground = true;
			}
			   	
			// add a player target if applicable
			if (hostileOnSpawn)
			{
				AIObject ai = go.GetComponent(typeof(AIObject)) as AIObject;
				ai.OnTargetAcquired(player.GetComponentInChildren<PlayerEyesAndRange>()); 
            }
            
            // watch the flock
			f.AddMember(go.GetComponent(typeof(FlockMember)) as FlockMember);
			spawned.Add(go);
				
			currentSpawn++;
			// Spawns one object per frame.
			yield return null;
		}
		
		StartCoroutine("CheckKills", s);
	}
	
	/// <summary>
	/// spawned holds every object from this group, so a set is marked finished only when nothing
	/// this group spawned is left, including objects from other sets.
	/// </summary>
	System.Collections.IEnumerator CheckKills(SpawnSet s)
	{
		List<GameObject> del = new List<GameObject>();
		while(spawned.Count > 0)
		{
			del.Clear();
			
			foreach(GameObject go in spawned)
			{
				// A destroyed Unity object tests false here.
				if (go)
				{
					continue;
				}
				else
				{
					// destroyed, stop tracking it
					del.Add(go);
				}
			}
			// Removal happens in a second pass because the list cannot change while the foreach
			// above runs over it.
			foreach (GameObject go in del)
			{
				spawned.Remove(go);
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		s.finished = true;
	}
	
	public void SpawnWave(SpawnSet s, Flock f)
	{
		StartCoroutine(DoSpawn(s, f));
	}
}
