/*
 * Adds a weighted rotation offset to a bone on top of its current pose.
 */
using UnityEngine;

[System.Serializable]
public class MovableBone {
	public Transform bone;
	private Quaternion baseRotation;
	public float weight = 1.0f;
	
	public void Initialize () {
		baseRotation = bone.localRotation;
	}
	
	public void Rotate(Quaternion targetRotation, float blendWeight) {
		// Rereads the current local rotation on each call, so the offset applies to this frame's
		// pose. With weight 0.5 and blendWeight 0.5, the bone turns a quarter of the way toward
		// the offset.
		baseRotation = bone.localRotation;
		Quaternion animationRotation = baseRotation * targetRotation;
		bone.localRotation = Quaternion.Lerp(baseRotation, animationRotation, weight*blendWeight);
	}
}
