/*
 * Registers this object as a navigator with the navigation mesh in Start. It joins flocking as a
 * member that ignores queue and repulse forces, never asks to leave, and reports its influence
 * field as its range.
 */
using UnityEngine;

public class Player : NavigatorBase, FlockMember{

	public NavigationMesh navigationMesh;
	public bool registerNavigator = true;

	void Start() {
		if ( registerNavigator ) {
			navigationMesh = NavigationMesh.RegisterNavigator(this);
		}
	}
	
	public Vector3 desiredVelocity {
		get {
			return Vector3.zero;
		}
	}
		
	public void ApplyQueueForce (Vector3 force){}

	public void ApplyRepulseForce (Vector3 force){}
	
	public float influenceRange {
		get {
			return influence;
		}
	}
	
	public bool removeFromFlock {
		get {
			return false;
		}
		set {}
	}
	
	public float influence = 2.0f;
}
