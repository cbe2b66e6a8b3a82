/*
 * Copies the world position and rotation of a named bone, found through LimbLookup in the parents,
 * onto this object each LateUpdate.
 */
using UnityEngine;

public class FollowBone : MonoBehaviour {
	
	public string boneName;
	private Transform bone;
	private Transform trans;
	void Awake() {
		trans = transform;
		LimbLookup limbs = Hierarchy.GetComponentInParents<LimbLookup>( trans );

		bone = limbs.GetLimb( boneName );
	}

	void LateUpdate() {
		trans.position = bone.position;
		trans.rotation = bone.rotation;
	}

	public void ForceUpdate() {
		LateUpdate();
	}
}
