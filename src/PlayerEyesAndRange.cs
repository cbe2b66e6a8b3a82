/*
 * Player eyes that are active from Start and subscribe as prey and as range activator when those
 * systems exist. Start also creates a waypoint carrying FakeEyes; SetFakeEyes moves it to the
 * AimTarget child, and Get/ReleaseFakeEyes switch its subscription only when the state changes.
 */
using UnityEngine;


public class PlayerEyesAndRange : EyesBase, RangeEntity {
	VisibilitySystem visi;
	RangeSystem rsys;
	GameObject waypoint;
	void Start() {
		isActive = true;
		visi = (VisibilitySystem)FindObjectOfType(typeof(VisibilitySystem));
		if (visi != null) visi.SubscribePrey(this);

		rsys = (RangeSystem)FindObjectOfType(typeof(RangeSystem));
		if (rsys != null) rsys.SubscribeActivator(this);

		// play char has a fake eye child object to track instead of eye pivot
		waypoint = SimpleWaypoint.Create(
			transform.position, "AimTarget").connectedGameObject;
		waypoint.AddComponent<FakeEyes>();
	}
	public float range {
		get {
			Debug.Log("Range requested");
			return 0;
		}
	}

	public void SetFakeEyes() {
		waypoint.transform.position = Hierarchy.Find(objectRoot.transform, "AimTarget").position;
	}
	public Eyes GetFakeEyes() {
		FakeEyes f = waypoint.GetComponent<FakeEyes>();
		if (!f.isActive) f.Activate();
		return f;
	}

	public Eyes ReleaseFakeEyes() {
		FakeEyes f = waypoint.GetComponent<FakeEyes>();
		if (f.isActive) f.Deactivate();
		return f;
	}

	public void OnEnterRange(RangeEntity other) {}

	public void OnExitRange(RangeEntity other) {}
}
