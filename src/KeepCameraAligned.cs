using UnityEngine;
using System.Collections;

public class KeepCameraAligned : MonoBehaviour
{
	IEnumerator Start () {
		// LookAt, slightly modified to tilt based on a full camera's up vector rather than global up
		Transform selfTran = transform;
		// The position is read once, so the object should not move while this runs.
		Vector3 selfPos = selfTran.position;
		
		Transform camTran = Camera.main.transform;
		
		while(true) {
			// Forward stays the same; only roll is turned so up points at the camera, giving
			// billboard spin about its own axis.
			selfTran.LookAt(selfPos + selfTran.forward, camTran.position - selfPos);			
			yield return null;
		}
	}
}
