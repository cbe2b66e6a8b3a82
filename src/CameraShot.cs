using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*Base class for all shots. One shot has associated desired camera positon, target, easing and timing information.
 * It is responsible for interpolating between camera positions to produce smooth motion between shots, as well as
 * managing the camera shot transition type.
 * 
 * Shot events are a hefty and bothersome feature, but they allow us to do things like react to events that 
 * take place inside an exact shot - things like playing a dramatic sound effect just after the part where 
 * somebody spins a pair of sai in players hands, then impacts the ground with a thud.. 
 */
[System.Serializable]
public class CameraShot {
	public TargetedCameraScript cameraScript;
	public EasingType easingType;
	/// <summary>
	/// Default priority layer for the shot.
	/// </summary>
	public int layer = 4;
	public CameraCutType cutType = CameraCutType.hardcut;
	public float cutDuration = 0.5f;
	public float shotDuration = 2.0f;
	public bool keepFollowingTarget = true;
	public List<MessageTrigger> events = new List<MessageTrigger>();

	[System.Serializable]
	public class MessageTrigger {
		public float triggerTime;
		public string messageName;
		public string targetTag=string.Empty;
		GameObject _target;

		public GameObject target { get {return _target;}}
		public void GetTarget() {
			// Any tag is looked up; an empty tag leaves target null.
			if (!string.IsNullOrEmpty(targetTag)) {
				_target = GameObject.FindWithTag (targetTag);
			}
		}
	}

	/// <summary>
	/// Resolves event targets by tag; call after the tagged objects exist, since FindWithTag sees
	/// only active objects.
	/// </summary>
	public void GetMessageTriggerTargets(){
		foreach (var e in events) {
			e.GetTarget ();
		}
	}

}

public abstract class TargetedCameraScript : CameraScript {

	public Transform _target;
	public float duration = 2.0f;
	private Vector3 _targetPosition = Vector3.zero;
	protected bool completed;
	public bool followTarget = true;

	public Transform target {
		get{ return _target; }
		set { 
			_target = value;
			// Caches the target's position at assignment; it is not updated as the target moves.
			if (_target) {
				targetPosition = _target.position;
			}
		}
	}

	public Vector3 targetPosition {
		get{ return _targetPosition; }
		set { _targetPosition = value; }
	}

	public Coroutine WaitForComplete() {
		return StartCoroutine (WaitForFinished ());
	}

	System.Collections.IEnumerator WaitForFinished() {
		while(!completed) {
			yield return null;
		}
	}

	public override void OnStartMoving() {
		// The finish timer uses duration, not the pan's own timer, so the shot ends after duration
		// seconds whatever its motion.
		StartCoroutine ("WaitAndFinish");
		// Cleared after starting the timer; a zero duration still waits at least one frame, so the
		// flag is not overwritten.
		completed = false;
		// Parent objects may handle ShotStarted and ShotFinished; no receiver is required.
		SendMessageUpwards ("ShotStarted", this, SendMessageOptions.DontRequireReceiver);
	}

	System.Collections.IEnumerator WaitAndFinish() {
		yield return new WaitForSeconds (duration);
		StopMoving ();
	}

	public override void OnStopMoving() {
		completed = true;
		SendMessageUpwards ("ShotFinished", this, SendMessageOptions.DontRequireReceiver);
	}
}
