/*
 * Turns a collider into a weapon hitbox that deals damage once per lethal window. Setting lethal
 * also enables or disables the collider, so SetLethal and SetUnlethal switch hit detection on and
 * off. The first trigger contact with a living CharacterStatus calls weapon.DoDamage, spawns the
 * optional flash effect and clears lethal. Start first makes this collider ignore every other
 * collider of its owning character, then starts it unlethal.
 */
using UnityEngine;

public class CombatCollider : MonoBehaviour {
	
	public GameObject			hitFlashEffect	= null;
	
	public Transform 			_flashPoint 	    = null;
	
	private Transform flashPoint {
		get {
			if(_flashPoint == null) {
				return transform;
			}
			return _flashPoint;
		}
	}
	
	public Weapon weapon;
	
	
	private Collider _col = null;
	
	private Collider col {
		get {
			if(_col == null) {
				_col = GetComponent<Collider>();
			}
			return _col;
		}
	}
	
	private bool _lethal = false;
	
	public bool lethal {
		get {
			return _lethal;
		}
		set {
			_lethal = value;
			if(col) {
				col.enabled = _lethal;
			}
		}
	}
	
	public bool debugMe = false;
	
	void Start() {
		DisableSelfCollision();
		lethal = false;
	}
	
	void DisableSelfCollision () {
		CharacterStatus ownerStatus = Hierarchy.GetComponentInParents<CharacterStatus>(transform);
		if(ownerStatus != null) {
			
			// Both colliders are enabled around the IgnoreCollision call and then put back to
			// their earlier enabled state.
			bool wasEnabled = col.enabled;
			if(wasEnabled == false) {
				col.enabled = true;
			}
			
			
			Collider[] colliders = ownerStatus.gameObject.GetComponentsInChildren<Collider>();
			
			foreach(Collider otherCollider in colliders) {
				
				if(otherCollider == col) continue;
				
				
				bool otherWasEnabled = otherCollider.enabled;
				if(otherWasEnabled == false) {
					otherCollider.enabled = true;
				}
				
				Physics.IgnoreCollision(otherCollider,col);
				
				if(otherWasEnabled == false) {
					otherCollider.enabled = false;
				}
				
			}
			
			if(wasEnabled == false) {
				col.enabled = false;
			}
		}
	}
	
	
	public void SetLethal () {
		lethal = true;
	}
	
	public void SetUnlethal () {
		lethal = false;
	}
	
	
	
	void OnTriggerEnter (Collider other) {
		
		if(!lethal) {
			return;
		}
		
		CharacterStatus status = Hierarchy.GetComponentInParents<CharacterStatus>(other.transform);
		
		// health > 0 skips characters already dead. Contact with anything lacking a
		// CharacterStatus in its parents leaves lethal on for the next contact.
		if(status != null && status.health > 0) {
			
			weapon.DoDamage(status);
			
			if(hitFlashEffect != null) {
				Instantiate(hitFlashEffect,flashPoint.position,Quaternion.identity);
			}
			
			SetUnlethal();
		}
	}
	
	void OnDrawGizmos () {
		if(lethal) {
			Gizmos.color = Color.red * 0.5f;
		} else {
			Gizmos.color = Color.green * 0.2f;
		}
			
		if(col is SphereCollider) {
			SphereCollider sphere = (SphereCollider)col;
			Gizmos.DrawSphere(sphere.transform.position,sphere.radius);
		}
			
	}
	
}
