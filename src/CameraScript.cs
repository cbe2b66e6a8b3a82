using UnityEngine;

//Base class for all camera scripts in 3rd person mode. Uses GetPositionAndLookVector to provide a pose for the camera in place of Unity's final camera transform. Will be interpolated before giving Unity's camera transform
public abstract class CameraScript : MonoBehaviour {
	private bool _running;

	/// <summary>
	/// Called to fill in the camera pose; pos, forward and up are written through ref rather than
	/// returned.
	/// </summary>
	public abstract void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up);

	public bool playing {
		get {return _running;}
	}

	/// <summary>
	/// Default field of view when a script supplies none.
	/// </summary>
	public virtual void GetFieldOfView(ref float fov) {
		fov = 60.0f;
	}

	/// <summary>
	/// The playing flag is set before the hook runs, so overrides already see playing as true.
	/// </summary>
	public void StartMoving() { 
		_running=true;
		OnStartMoving();
	}

	public void StopMoving() { 
		_running=false;
		OnStopMoving();
	}

	public virtual void OnStartMoving() {

	}

	public virtual void OnStopMoving() {

	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere (this.transform.position, 0.1f);
	}
}
