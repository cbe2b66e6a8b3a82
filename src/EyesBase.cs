using UnityEngine;

/// <summary>
/// Eyes on a character's root. Subclasses subscribe to the VisibilitySystem as watchers (they see)
/// or prey (they are seen); a watcher sees prey within viewRange, inside fieldOfView (degrees, the
/// whole cone) and with no obstacle between the two eye points, eyeHeight above each transform.
/// Only active eyes see or are seen.
/// </summary>
public class EyesBase : MonoBehaviour, Eyes {
	public float viewRange = 30f;

	public float fieldOfView = 120f;

	public float eyeHeight = 1.6f;

	public bool isActive { get; set; }

	public GameObject objectRoot {
		get {
			return gameObject;
		}
	}

	public Vector3 eyePosition {
		get {
			return transform.position + Vector3.up * eyeHeight;
		}
	}

	/// <summary>
	/// Called by the VisibilitySystem when other comes into view.
	/// </summary>
	public virtual void OnEnterView(Eyes other) {
	}

	/// <summary>
	/// Called by the VisibilitySystem when other leaves the view.
	/// </summary>
	public virtual void OnExitView(Eyes other) {
	}
}
