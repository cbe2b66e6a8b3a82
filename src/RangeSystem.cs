using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wakes sleepers (enemies) near activators (the heroes). Each frame a sleeper gets OnEnterRange
/// when the first activator comes within its range and OnExitRange when the last one leaves it;
/// activators are told of each sleeper they come near or leave. Destroyed entities drop out.
/// </summary>
public class RangeSystem : MonoBehaviour {
	static RangeSystem _instance;

	/// <summary>
	/// The system of the scene, created on its own GameObject when there is none.
	/// </summary>
	public static RangeSystem instance {
		get {
			if (_instance == null) {
				_instance = (RangeSystem)FindObjectOfType(typeof(RangeSystem));
				if (_instance == null) {
					_instance = new GameObject("RangeSystem").AddComponent<RangeSystem>();
				}
			}
			return _instance;
		}
	}

	List<RangeEntity> sleepers = new List<RangeEntity>();
	List<RangeEntity> activators = new List<RangeEntity>();
	// For each sleeper, the activators now within its range.
	Dictionary<RangeEntity, List<RangeEntity>> near = new Dictionary<RangeEntity, List<RangeEntity>>();

	void Awake() {
		if (_instance == null) {
			_instance = this;
		}
	}

	public void SubscribeSleeper(RangeEntity sleeper) {
		if (sleepers.Contains(sleeper)) {
			return;
		}
		sleepers.Add(sleeper);
		near[sleeper] = new List<RangeEntity>();
	}

	public void UnsubscribeSleeper(RangeEntity sleeper) {
		sleepers.Remove(sleeper);
		near.Remove(sleeper);
	}

	public void SubscribeActivator(RangeEntity activator) {
		if (!activators.Contains(activator)) {
			activators.Add(activator);
		}
	}

	static bool Gone(RangeEntity entity) {
		Component c = entity as Component;
		return c == null;
	}

	static Vector3 PositionOf(RangeEntity entity) {
		return ((Component)entity).transform.position;
	}

	void Update() {
		foreach (RangeEntity sleeper in sleepers.ToArray()) {
			if (Gone(sleeper)) {
				UnsubscribeSleeper(sleeper);
				continue;
			}
			List<RangeEntity> inside = near[sleeper];
			bool wasAwake = inside.Count > 0;
			RangeEntity last = wasAwake ? inside[0] : null;
			Vector3 position = PositionOf(sleeper);
			float range = sleeper.range;

			// Activators that left the system or were destroyed count as gone out of range.
			inside.RemoveAll(a => !activators.Contains(a) || Gone(a));

			foreach (RangeEntity activator in activators.ToArray()) {
				if (Gone(activator)) {
					activators.Remove(activator);
					continue;
				}
				bool within = (PositionOf(activator) - position).sqrMagnitude <= range * range;
				bool was = inside.Contains(activator);
				if (within && !was) {
					inside.Add(activator);
					activator.OnEnterRange(sleeper);
				}
				else if (!within && was) {
					inside.Remove(activator);
					last = activator;
					activator.OnExitRange(sleeper);
				}
			}

			if (!wasAwake && inside.Count > 0) {
				sleeper.OnEnterRange(inside[0]);
			}
			else if (wasAwake && inside.Count == 0) {
				sleeper.OnExitRange(last);
			}
		}
	}
}
