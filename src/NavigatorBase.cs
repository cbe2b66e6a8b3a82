using UnityEngine;

/// <summary>
/// A Navigator on a GameObject: its position is the transform's. Subclasses register with the
/// navigation mesh in their Start (NavigationMesh.RegisterNavigator for moving ones,
/// RegisterStatic for fixed spots); SimpleWaypoint adds a plain NavigatorBase and registers it.
/// A destroyed navigator leaves its mesh.
/// </summary>
public class NavigatorBase : MonoBehaviour, Navigator {
	/// <summary>
	/// Polygons whose blockLayers share a bit with these cannot be entered; every bit by default,
	/// so any blocked polygon stops this navigator.
	/// </summary>
	[SerializeField]
	int _travelLayers = -1;

	[SerializeField]
	bool _forceOnMesh = false;

	Transform _cachedTransform;

	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public int travelLayers {
		get {
			return _travelLayers;
		}
		set {
			_travelLayers = value;
		}
	}

	public bool forceOnMesh {
		get {
			return _forceOnMesh;
		}
	}

	public Vector3 position {
		get {
			return cachedTransform.position;
		}
		set {
			cachedTransform.position = value;
		}
	}

	public GameObject connectedGameObject {
		get {
			return gameObject;
		}
	}

	public Transform connectedTransform {
		get {
			return cachedTransform;
		}
	}

	public NavigationPolygon currentPolygon { get; set; }

	public NavigationMesh currentMesh { get; set; }

	public NavigationMesh ownerMesh { get; set; }

	public bool isActive { get; set; }

	public bool isReachable {
		get {
			return currentPolygon != null;
		}
	}

	void OnDestroy() {
		NavigationMesh mesh = ownerMesh != null ? ownerMesh : currentMesh;
		if (mesh != null) {
			mesh.UnregisterNavigator(this);
			mesh.UnregisterStatic(this);
		}
	}
}
