using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the level's waves and runs them. Once the level is ready it sets every wave waiting and
/// tells every condition the level has started; from then on each wave updates its state every
/// frame, starting, completing and restarting as its conditions say. Each start and completion is
/// passed to every wave's conditions and sent to the subscribed objects as OnWaveStarted and
/// OnWaveCompleted with a WaveInformation. The object carries the tag WaveManager.
/// </summary>
[AddComponentMenu("Waves and Spawning/Wave Manager")]
public class WaveManager : MonoBehaviour
{
	/// <summary>
	/// Which wave a message is about: its number, counting from 1 in the waves list, and how many
	/// waves there are, so the last wave has number == total.
	/// </summary>
	public class WaveInformation
	{
		public int number;
		public int total;

		public WaveInformation(int number, int total)
		{
			this.number = number;
			this.total = total;
		}
	}

	/// <summary>
	/// One kind of enemy in a wave: number copies of prefabs[prefabIndex], spawned only when spawn is
	/// set, and hostile at once when hostileOnSpawn is set.
	/// </summary>
	[System.Serializable]
	public class WaveSpawnData
	{
		public bool spawn = true;
		public int prefabIndex;
		public int number = 1;
		public bool hostileOnSpawn = false;
	}

	public List<Wave> waves = new List<Wave>();
	/// <summary>
	/// The prefabs that WaveSpawnData.prefabIndex picks from.
	/// </summary>
	public GameObject[] prefabs = new GameObject[0];
	public SpawnManager spawnManager;
	/// <summary>
	/// Where a wave without a spawn group of its own spawns.
	/// </summary>
	public SpawnGroup defaultSpawnGroup;
	/// <summary>
	/// Sound IDs, one picked at random and played when a wave has spawned.
	/// </summary>
	public string[] startSounds = new string[0];
	/// <summary>
	/// While set, a starting wave holds back its spawning; a handler of OnWaveStarted may set it
	/// until it is ready.
	/// </summary>
	[HideInInspector]
	public bool suspend = false;

	private List<GameObject> subscribers = new List<GameObject>();
	private bool running = false;

	IEnumerator Start()
	{
		// Waves wait until the level (the heroes, whom hostile spawns go for) is set up.
		yield return LevelInitialization.WaitUntilReady();
		Init();
	}

	private void Init()
	{
		if (spawnManager == null)
		{
			spawnManager = FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
		}
		foreach (Wave w in waves)
		{
			if (w != null)
			{
				w.Init(this);
			}
		}
		foreach (WaveCondition wc in AllConditions())
		{
			wc.OnLevelStart();
		}
		running = true;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		foreach (Wave w in waves)
		{
			if (w != null)
			{
				w.UpdateState(this);
			}
		}
	}

	/// <summary>
	/// The conditions of every wave, start, restart and complete ones alike.
	/// </summary>
	private List<WaveCondition> AllConditions()
	{
		List<WaveCondition> all = new List<WaveCondition>();
		foreach (Wave w in waves)
		{
			if (w != null)
			{
				all.AddRange(w.startConditions);
				all.AddRange(w.restartConditions);
				all.AddRange(w.completeConditions);
			}
		}
		all.RemoveAll(wc => wc == null);
		return all;
	}

	/// <summary>
	/// The object will receive OnWaveStarted and OnWaveCompleted for every wave.
	/// </summary>
	public void SubscribeToWaveUpdates(GameObject subscriber)
	{
		if (subscriber != null && !subscribers.Contains(subscriber))
		{
			subscribers.Add(subscriber);
		}
	}

	public GameObject GetPrefab(int index)
	{
		if (prefabs != null && index >= 0 && index < prefabs.Length)
		{
			return prefabs[index];
		}
		return null;
	}

	private WaveInformation GetInformation(Wave wave)
	{
		return new WaveInformation(waves.IndexOf(wave) + 1, waves.Count);
	}

	public void SendWaveStartedMessages(Wave wave)
	{
		foreach (WaveCondition wc in AllConditions())
		{
			wc.OnWaveStart(wave);
		}
		WaveInformation info = GetInformation(wave);
		Debug.Log("Wave " + info.number + " of " + info.total + " started");
		Send("OnWaveStarted", info);
	}

	public void SendWaveCompletedMessages(Wave wave)
	{
		foreach (WaveCondition wc in AllConditions())
		{
			wc.OnWaveComplete(wave);
		}
		WaveInformation info = GetInformation(wave);
		Debug.Log("Wave " + info.number + " of " + info.total + " completed");
		Send("OnWaveCompleted", info);
	}

	private void Send(string message, WaveInformation info)
	{
		// Destroyed subscribers are dropped; the copy lets a receiver subscribe another object.
		subscribers.RemoveAll(go => go == null);
		foreach (GameObject go in subscribers.ToArray())
		{
			go.SendMessage(message, info, SendMessageOptions.DontRequireReceiver);
		}
	}
}
