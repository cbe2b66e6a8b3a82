using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of one prefab's copies, capped at maximum live copies (CyclicPrefabSpawner keeps one per
/// prefab). A copy handed back with Destroy is hidden and handed out again next time; when all
/// maximum copies are out, the oldest one is taken from where it is and moved to the new place.
/// </summary>
public class PrefabCycle
{
	public GameObject prefab;
	/// <summary>
	/// The most copies out at once; 0 or less means no cap.
	/// </summary>
	public int maximum = 10;
	/// <summary>
	/// When a copy is handed out again, also send "Respawn" to the objects below its root (the
	/// spawner sends it to the root), so every part of it can reset.
	/// </summary>
	public bool sendRespawnMessage = true;

	/// <summary>
	/// Copies out, the oldest first.
	/// </summary>
	private List<GameObject> live = new List<GameObject>();
	/// <summary>
	/// Copies handed back, hidden until needed.
	/// </summary>
	private List<GameObject> free = new List<GameObject>();

	public PrefabCycle(GameObject prefab)
	{
		this.prefab = prefab;
	}

	public GameObject SpawnPrefab(Vector3 position, Quaternion rotation)
	{
		// Copies destroyed by other means leave the pool.
		live.RemoveAll(go => go == null);
		free.RemoveAll(go => go == null);

		GameObject spawn;
		if (free.Count > 0)
		{
			spawn = free[0];
			free.RemoveAt(0);
			spawn.active = true;
			Reuse(spawn, position, rotation);
		}
		else if (maximum > 0 && live.Count >= maximum)
		{
			spawn = live[0];
			live.RemoveAt(0);
			Reuse(spawn, position, rotation);
		}
		else
		{
			spawn = (GameObject)Object.Instantiate(prefab, position, rotation);
		}
		live.Add(spawn);
		return spawn;
	}

	private void Reuse(GameObject spawn, Vector3 position, Quaternion rotation)
	{
		spawn.transform.position = position;
		spawn.transform.rotation = rotation;
		if (sendRespawnMessage)
		{
			foreach (Transform child in spawn.transform)
			{
				child.gameObject.BroadcastMessage("Respawn", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Hands a copy back: it is hidden and kept for the next spawn.
	/// </summary>
	public void Destroy(GameObject spawn)
	{
		if (spawn == null)
		{
			return;
		}
		live.Remove(spawn);
		spawn.active = false;
		if (!free.Contains(spawn))
		{
			free.Add(spawn);
		}
	}
}
