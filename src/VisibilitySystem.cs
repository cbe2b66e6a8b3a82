using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets watchers (enemy eyes) see prey (the heroes). Each frame a watcher gets OnEnterView when a
/// prey comes within its viewRange and fieldOfView with no Obstacle-layer collider on the line
/// between their eyes, and OnExitView when it no longer is. Inactive watchers see nothing and
/// forget what they saw; inactive prey are not seen. Destroyed eyes drop out.
/// </summary>
public class VisibilitySystem : MonoBehaviour {
	static VisibilitySystem _instance;

	/// <summary>
	/// The system of the scene, created on its own GameObject when there is none.
	/// </summary>
	public static VisibilitySystem instance {
		get {
			if (_instance == null) {
				_instance = (VisibilitySystem)FindObjectOfType(typeof(VisibilitySystem));
				if (_instance == null) {
					_instance = new GameObject("VisibilitySystem").AddComponent<VisibilitySystem>();
				}
			}
			return _instance;
		}
	}

	List<EyesBase> watchers = new List<EyesBase>();
	List<EyesBase> prey = new List<EyesBase>();
	// For each watcher, the prey it sees now.
	Dictionary<EyesBase, List<EyesBase>> seen = new Dictionary<EyesBase, List<EyesBase>>();

	void Awake() {
		if (_instance == null) {
			_instance = this;
		}
	}

	public void SubscribeWatcher(EyesBase watcher) {
		if (watchers.Contains(watcher)) {
			return;
		}
		watchers.Add(watcher);
		seen[watcher] = new List<EyesBase>();
	}

	public void UnsubscribeWatcher(EyesBase watcher) {
		watchers.Remove(watcher);
		seen.Remove(watcher);
	}

	public void SubscribePrey(EyesBase eyes) {
		if (!prey.Contains(eyes)) {
			prey.Add(eyes);
		}
	}

	public void UnsubscribePrey(EyesBase eyes) {
		prey.Remove(eyes);
	}

	static int sightBlockers {
		get {
			int layer = LayerMask.NameToLayer("Obstacle");
			return layer < 0 ? 0 : 1 << layer;
		}
	}

	/// <summary>
	/// Range, field of view on the ground plane, then a line cast between the eye points.
	/// </summary>
	private static bool CanSee(EyesBase watcher, EyesBase target) {
		if (target == null || !target.isActive || target.objectRoot == watcher.objectRoot) {
			return false;
		}
		Vector3 from = watcher.eyePosition;
		Vector3 to = target.eyePosition;
		Vector3 dir = to - from;
		if (dir.sqrMagnitude > watcher.viewRange * watcher.viewRange) {
			return false;
		}
		Vector3 flat = new Vector3(dir.x, 0, dir.z);
		Vector3 forward = watcher.transform.forward;
		forward.y = 0;
		if (flat.sqrMagnitude > 0 && forward.sqrMagnitude > 0 && Vector3.Angle(forward, flat) > watcher.fieldOfView * 0.5f) {
			return false;
		}
		return !Physics.Linecast(from, to, sightBlockers);
	}

	void Update() {
		foreach (EyesBase watcher in watchers.ToArray()) {
			if (watcher == null) {
				UnsubscribeWatcher(watcher);
				continue;
			}
			if (!seen.ContainsKey(watcher)) {
				// Unsubscribed by a callback earlier this frame.
				continue;
			}
			List<EyesBase> inView = seen[watcher];
			if (!watcher.isActive) {
				inView.Clear();
				continue;
			}

			foreach (EyesBase other in inView.ToArray()) {
				if (other == null) {
					inView.Remove(other);
				}
				else if (!prey.Contains(other) || !CanSee(watcher, other)) {
					inView.Remove(other);
					watcher.OnExitView(other);
				}
			}

			foreach (EyesBase other in prey.ToArray()) {
				if (other == null) {
					prey.Remove(other);
					continue;
				}
				if (!inView.Contains(other) && CanSee(watcher, other)) {
					inView.Add(other);
					watcher.OnEnterView(other);
				}
				// A callback may switch the eyes off or unsubscribe them.
				if (watcher == null || !watcher.isActive || !seen.ContainsKey(watcher)) {
					break;
				}
			}
		}
	}
}
