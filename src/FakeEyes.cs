/*
 * An eyes component with zero range that is registered as prey with the scene's VisibilitySystem
 * only while active; without a system, Activate and Deactivate only set isActive.
 */
using UnityEngine;


public class FakeEyes : EyesBase, RangeEntity {
	VisibilitySystem visi;
	void Start() {
		visi = (VisibilitySystem)FindObjectOfType(typeof(VisibilitySystem));
	}

	public float range {
		get {
			return 0;
		}
	}

	public void Activate() {
		isActive = true;
		if (visi != null) visi.SubscribePrey(this);
	}

	public void Deactivate() {
		isActive = false;
		if (visi != null) visi.UnsubscribePrey(this);
	}

	public void OnEnterRange(RangeEntity other) {}

	public void OnExitRange(RangeEntity other) {}
}
