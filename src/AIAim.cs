/*
 * Works out where an AI character's shot lands. GetAim takes the perfect aim point, 1.5 units
 * above the target's origin, and turns that direction by a random angle. It then hands the result
 * to AimHitTest, which casts a ray and rewrites aimAt to the point struck, or to the end of
 * weaponRange if nothing is struck. The parameterless GetAim runs the same path for the AI's
 * current target.
 */
using UnityEngine;

public class AIAim : MonoBehaviour {
	
	public Transform gunPosition;
	
	public LayerMask ignoreLayers;
	
	public float weaponRange = 100.0f;
	public float deviation = 15.0f;
	
	public float hitRange = 1.0f;
	public float missRange = 2.0f;
	
	public float maxMiss = 4.0f;
	
	private AIObject ai;
	
	void Awake () {
		ai = GetComponent<AIObject>();
	}
	
	public void GetPerfectAim (GameObject fireTarget, out Vector3 aimFrom, out Vector3 aimAt) {
		aimFrom 		= gunPosition.position;
		aimAt 			= fireTarget.transform.position + Vector3.up * 1.5f;
	}
	
	public bool AimHitTest (Vector3 aimFrom, ref Vector3 aimAt, out Collider hitC) {
		Vector3 dir = (aimAt - aimFrom).normalized;
		RaycastHit hit;
		// The mask is inverted, so the ray tests every layer except those in ignoreLayers.
		bool didHit = Physics.Raycast(aimFrom,dir,out hit,weaponRange,~ignoreLayers.value);
		if(didHit) {
			aimAt = hit.point;
			hitC = hit.collider;
		} else {
			hitC = null;
			aimAt = aimFrom + dir * weaponRange;
		}
		
		return didHit;
	}
	
	public bool GetAim (GameObject fireTarget, out Vector3 aimFrom, out Vector3 aimAt, out Collider hit) {
		hit = null;
		
		
		
		if(fireTarget != null) {
			GetPerfectAim(fireTarget, out aimFrom, out aimAt);
			
			Vector3 direction = (aimAt - aimFrom).normalized;
			
			Vector3 noise = Random.insideUnitSphere;
			
			// The error is uniform between 0 and deviation degrees. With deviation 15 and
			// Random.value 0.4, the direction turns 6 degrees toward a random point in the unit
			// sphere.
			float error = deviation  * Random.value;
			
			direction = Vector3.RotateTowards(direction,noise,error*Mathf.Deg2Rad,0);
			
			aimAt = aimFrom + direction * weaponRange;
			
			
			// GetAim returns true whenever a target exists; whether anything was struck shows only
			// in hit being non-null.
			AimHitTest(aimFrom,ref aimAt, out hit);
			
			return true;
		}
		aimFrom = Vector3.zero;
		aimAt = Vector3.zero;
		return false;
	}
	
	public bool GetAim (out Vector3 aimFrom, out Vector3 aimAt, out Collider hit) {
		return GetAim(ai.currentTarget,out aimFrom,out aimAt,out hit);
	}
	
}
