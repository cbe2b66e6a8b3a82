/*
 * Pans a camera pose from the origin transform toward the destination transform over the shot
 * duration, easing position, rotation and, optionally, field of view. OnStartMoving records both
 * poses and starts the PanToTarget coroutine, which writes the current pose fields each frame.
 * GetPositionAndLookVector and GetFieldOfView only read those fields. Without a destination, the
 * pose stays at the origin.
 */
using UnityEngine;
using System.Collections;

public class CameraPanToTarget : TargetedCameraScript {

	public Transform origin;
	public Transform destination;
	protected Vector3 startPosition;
	protected Vector3 destPosition;
	protected Vector3 currentPosition;
	protected Quaternion startRotation;
	protected Quaternion destRotation;
	protected Quaternion currentRotation;

	public bool forceWorldUp = false;

	public EasingType easingType = EasingType.easeInOut;

	public bool zoom = false;
	public float startFov = 60.0f;
	public float destFov = 60.0f;
	protected float currentFov;
	[HideInInspector] public bool panning;

	public override void OnStartMoving() {
		base.OnStartMoving ();
		startPosition = origin.position;
		startRotation = origin.rotation;
		// With no destination, both endpoints are the origin pose, so the camera holds still.
		if(destination == null) {
			destPosition = startPosition;
			destRotation = startRotation;
		} else {
			destPosition = destination.position;
			destRotation = destination.rotation;
		}
		// The field of view starts at startFov even when zoom is off, so GetFieldOfView reports it
		// throughout.
		currentFov = startFov;
		currentPosition = startPosition;
		currentRotation = startRotation;
		// Started by name so that OnStopMoving can stop it by the same string.
		StartCoroutine ("PanToTarget");
	}

	public override void OnStopMoving() {
		base.OnStopMoving ();
		StopCoroutine ("PanToTarget");
	}

	System.Collections.IEnumerator PanToTarget() {
		currentPosition = startPosition;
		currentRotation = startRotation;
		currentFov = startFov;
		if(destination != null) {
			var timer = new Timer (duration);
			while (timer) {
				// Both endpoints are read again every frame, so a moving origin or destination is
				// followed during the pan.
				startPosition = origin.transform.position;
				startRotation = origin.transform.rotation; 
				destPosition = destination.transform.position;
				destRotation = destination.transform.rotation; 
				// Defaults to linear progress, so an easing type with no case below still pans.
				var ease = timer.progress;
				switch (easingType) {
				case EasingType.none:
					ease = timer.progress;
					break;
				case EasingType.easeIn:
					ease = EasingFunction.easeIn.Ease(timer.progress);
					break;
				case EasingType.easeOut:
					ease = EasingFunction.easeOut.Ease(timer.progress);
					break;
				case EasingType.easeInOut:
					ease = EasingFunction.easeInOut.Ease(timer.progress);
					break;
				case EasingType.easeInOutMild:
					ease = EasingFunction.easeInOutMild.Ease(timer.progress);
					break;
				}
				// For example, ease 0.25 from (0,0,0) to (4,0,0) gives (1,0,0).
				currentPosition = Vector3.Lerp (startPosition, destPosition, ease);
				currentRotation = Quaternion.Lerp (startRotation, destRotation, ease);
				if (zoom) {
					currentFov = Mathf.Lerp (startFov, destFov, ease);
				}
				yield return null;
			}
		} else {
			yield return null;
		}
	}

	public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
		pos = currentPosition;
		if (target != null) {
			// When a target is set, the camera aims from its interpolated position at the target,
			// and the interpolated rotation is ignored.
			forward = (target.position - currentPosition).normalized;
		} else {
			forward = currentRotation * Vector3.forward;
		}
		up = Vector3.up;
	}

	public override void GetFieldOfView(ref float fov) {
		fov = currentFov;
	}
}
