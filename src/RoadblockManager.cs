/*
 * Runs a list of enemy waves one after another. Each wave starts all of its spawn sets, and the
 * next wave starts only once the current one counts as finished. All waves share a single flock.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RoadblockWave
{
	public SpawnSet[] spawnSets;

	// timeout is useful if only finite objects are spawned, if infinite then duration ignored
	public float timeOut;
	[HideInInspector]
	public float startTime;
	
	public bool finished
	{
		get
		{
			// A positive timeOut ends the wave after that many seconds, even when its sets are not
			// done; zero or less turns the timeout off.
			if (timeOut > 0 && Time.time - startTime > timeOut)
				return true;
			
			// With no spawn sets, the wave counts as finished at once.
			bool isFinished = true;
			foreach (SpawnSet s in spawnSets)
				isFinished = isFinished && s.finished;
				
			return isFinished;
		}
	}
}

public class RoadblockManager : MonoBehaviour
{
	public RoadblockWave[] waves;
	
	private FlockManager flockManager;
	private bool triggered = false;
	
	private bool finished = false;
	
	public bool isFinished
	{
		get
		{ 
			return finished; 
		}
	}
	
   	void Awake()
	{
	   	flockManager = FindObjectOfType(typeof(FlockManager)) as FlockManager;
	}
	
	/// <summary>
	/// Only the first call starts the waves; later calls do nothing.
	/// </summary>
	public void Spawn()
	{
		// reached by SendMessage, e.g. from a camera shot's events
		if (triggered)
			return;
			
		triggered = true;
		StartCoroutine(SpawnWaves());
	}
	
	/// <summary>
	/// Lets a caller yield on the returned Coroutine until every wave is done.
	/// </summary>
	public Coroutine WaitUntilFinished()
	{
		return StartCoroutine("WaitUntilFinishedImpl");	
	}
	
	System.Collections.IEnumerator WaitUntilFinishedImpl()
	{
		while(!finished)
			yield return null;
	}
	
	void DoSpawn(RoadblockWave w, Flock f)
	{
		// Records the start time here, so the wave's timeout counts from when it spawns.
		w.startTime = Time.time;
		foreach(SpawnSet ss in w.spawnSets)
		{
			ss.target.SpawnWave(ss, f);
		}
	}
				
   	System.Collections.IEnumerator SpawnWaves()
   	{
		Flock f = new Flock();
		flockManager.AddFlock(f);

		foreach (RoadblockWave w in waves)
		{
			DoSpawn(w, f);
			
			// Checks once per frame whether the wave is finished.
			while (!w.finished)
				yield return 1;
		}
		
		finished = true;
	}
	
}
