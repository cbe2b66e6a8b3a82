/*
 * Each Wave is an asset-backed state machine that WaveManager drives by calling UpdateState. It
 * moves from WaitingToStart to Running, then to WaitingToRestart on completion, and back to
 * Running when a restart condition is met. Starting runs a coroutine on the manager that announces
 * the wave, waits while the manager is suspended, then spawns the configured prefabs through its
 * SpawnManager and records each spawned AIObject. Removing dead combatants on each update gives
 * the progress value. Start and completion each enable and disable their own lists of
 * ObjectGroups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Wave : ScriptableObject
{
	public enum State
	{
		WaitingToStart, WaitingToRestart, Running
	};

	public List<WaveManager.WaveSpawnData> spawnData;

	public bool enabled = true;

	private State _state = State.WaitingToStart;
	
	public string label = string.Empty;
	public bool resetOnCompletion = false;

	public SpawnGroup spawnGroup;

	public List<WaveCondition> _startConditions;
	public List<WaveCondition> _restartConditions;
	public List<WaveCondition> _completeConditions;

	public List<ObjectGroup> _enableOnStart;
	public List<ObjectGroup> _enableOnCompletion;
	public List<ObjectGroup> _disableOnStart;
	public List<ObjectGroup> _disableOnCompletion;

	protected List<AIObject> combatants;
	protected int totalCombatants;

	/// <summary>
	/// Fraction of spawned combatants killed while running: with 10 spawned and 4 still alive it is
	/// 1 - 0.4 = 0.6. A running wave that spawned none reports 1.
	/// </summary>
	public float progress
	{
		get
		{
			switch (state)
			{
			case State.WaitingToStart:
				return 0;
			case State.WaitingToRestart:
				return 1;
			default:
				if (totalCombatants == 0)
				{
					return 1;
				}
				return 1 - Mathf.Clamp01((float)combatants.Count / totalCombatants);
			}
		}
	}

	public State state
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public List<WaveCondition> startConditions
	{
		get
		{
			if (_startConditions == null)
			{
				_startConditions = new List<WaveCondition>();
			}
			return _startConditions;
		}
	}

	public List<WaveCondition> restartConditions
	{
		get
		{
			if (_restartConditions == null)
			{
				_restartConditions = new List<WaveCondition>();
			}
			return _restartConditions;
		}
	}

	public List<WaveCondition> completeConditions
	{
		get
		{
			if (_completeConditions == null)
			{
				_completeConditions = new List<WaveCondition>();
			}
			return _completeConditions;
		}
	}

	public List<ObjectGroup> enableOnStart
	{
		get
		{
			if (_enableOnStart == null)
			{
				_enableOnStart = new List<ObjectGroup>();
			}
			return _enableOnStart;
		}
	}

	public List<ObjectGroup> enableOnCompletion
	{
		get
		{
			if (_enableOnCompletion == null)
			{
				_enableOnCompletion = new List<ObjectGroup>();
			}
			return _enableOnCompletion;
		}
	}

	public List<ObjectGroup> disableOnStart
	{
		get
		{
			if (_disableOnStart == null)
			{
				_disableOnStart = new List<ObjectGroup>();
			}
			return _disableOnStart;
		}
	}

	public List<ObjectGroup> disableOnCompletion
	{
		get
		{
			if (_disableOnCompletion == null)
			{
				_disableOnCompletion = new List<ObjectGroup>();
			}
			return _disableOnCompletion;
		}
	}

	public bool starred;
	public bool foldout;

	/// <summary>
	/// Out-of-range indices give null instead of throwing.
	/// </summary>
	public WaveManager.WaveSpawnData this[int i]
	{
		get
		{
			if (i >= 0 && i < spawnData.Count)
			{
				return spawnData[i];
			}
			return null;
		}
	}

	protected bool AnyConditionMet(List<WaveCondition> conditions)
	{
		foreach (WaveCondition wc in conditions)
		{
			if (wc.conditionMet)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reuses the existing list when there is one, so the wave's combatants and count start from
	/// zero on every run.
	/// </summary>
	public void Reset()
	{
		totalCombatants = 0;
		if (combatants == null)
		{
			combatants = new List<AIObject>();
		}
		combatants.Clear();
	}

	protected void BeginWaitingToStart(WaveManager wm)
	{
		state = State.WaitingToStart;
	}

	protected void BeginWaitingToRestart(WaveManager wm)
	{
		foreach (ObjectGroup og in enableOnCompletion)
		{
			if (og != null)
			{
				og.Enable();
			}
		}
		foreach (ObjectGroup og in disableOnCompletion)
		{
			if (og != null)
			{
				og.Disable();
			}
		}
		// Object groups are toggled before the state change, and the completed messages go out
		// last, once the wave already reports WaitingToRestart.
		state = State.WaitingToRestart;
		wm.SendWaveCompletedMessages(this);
	}

	private bool starting;

	/// <summary>
	/// The state changes only once the coroutine resumes a frame or more later; until then the
	/// wave keeps reporting its waiting state, and starting keeps UpdateState from starting it again.
	/// </summary>
	protected void BeginRunning(WaveManager wm)
	{
		starting = true;
		wm.StartCoroutine(RunImpl(wm));
	}

	private IEnumerator RunImpl(WaveManager wm)
	{
		wm.SendWaveStartedMessages(this);
		// Yields at least one frame after the started messages before suspend is first checked.
		yield return null;
		while (wm.suspend)	// wait until everyone can handle the message
		{										
			yield return null;
		}
		// Combatants from the previous run are dropped here. Spawning below finishes within this
		// same frame, so UpdateState never sees a partly spawned wave.
		Reset();
		state = State.Running;
		starting = false;
		// A wave-specific group takes priority over the manager's default. With neither, nothing
		// spawns, but the start object groups and start sound still apply.
		SpawnGroup spawnFrom = spawnGroup != null ? spawnGroup : wm.defaultSpawnGroup;
		if (spawnFrom != null)
		{
			foreach (WaveManager.WaveSpawnData wsd in spawnData)
			{
				if (wsd.spawn == true)
				{
					GameObject prefab = wm.GetPrefab(wsd.prefabIndex);
					if (prefab != null)
					{
						for (int i = 0; i < wsd.number; i++)
						{
							GameObject go = wm.spawnManager.Spawn(prefab, spawnFrom, wsd.hostileOnSpawn);
							if (go != null)
							{
								AIObject ai = go.GetComponent<AIObject>();
								if (ai != null)
								{
									combatants.Add(ai);
									totalCombatants++;
								}
								else
								{
									// Spawned objects without an AIObject are destroyed, so
									// totalCombatants counts only objects that progress can track.
									Destroy(go);
								}
							}
						}
					}
				}
				else
				{
                    Debug.Log("This particular spawn data is set to false!");
                }
			}
		}
		foreach (ObjectGroup og in enableOnStart)
		{
			if (og != null)
			{
				og.Enable();
			}
		}
		foreach (ObjectGroup og in disableOnStart)
		{
			if (og != null)
			{
				og.Disable();
			}
		}
		if (wm.startSounds.Length > 0)
		{
			ManagedClip start = ManagedAudio.GetClip(Arrays.PickRandom(wm.startSounds));
			if (start != null)
			{
				start.PlayOnce();
			}
		}
	}

	public void UpdateState(WaveManager wm)
	{
		// Disabled waves, and waves whose start coroutine has not yet resumed, neither poll
		// conditions nor change state.
		if (!enabled || starting)
		{
			return;
		}
		if (combatants != null)
		{
			// Walking backwards keeps RemoveAt from shifting entries that have not been visited
			// yet.
			for (int i = combatants.Count - 1; i >= 0; i--)
			{
				if (combatants[i].state == AIState.dead)
				{
					combatants.RemoveAt(i);
				}
			}
		}

		// Start and restart conditions are updated in every state; complete conditions are updated
		// only while running.
		foreach (WaveCondition wc in startConditions)
		{
			wc.Update();
		}
		foreach (WaveCondition wc in restartConditions)
		{
			wc.Update();
		}
		if (state == State.Running)
		{
			foreach (WaveCondition wc in completeConditions)
			{
				wc.Update();
			}
		}
		switch (state)
		{
		//Begin running if any Start conditions are met.
		case State.WaitingToStart:
			if (AnyConditionMet(startConditions))
			{
				BeginRunning(wm);
			}
			break;
		//Begin running if any Restart conditions are met.
		case State.WaitingToRestart:
			if (AnyConditionMet(restartConditions))
			{
				BeginRunning(wm);
			}
			break;
		//If a Complete condition is met, wait until a Restart condition is met.
		case State.Running:
			if (AnyConditionMet(completeConditions))
			{
				BeginWaitingToRestart(wm);
			}
			break;
		}
	}

	public void Init(WaveManager wm)
	{
		// Disabled waves keep whatever state they had.
		if (enabled)
		{
			BeginWaitingToStart(wm);
		}
	}
}
