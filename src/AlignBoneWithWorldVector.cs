using UnityEngine;

/// <summary>
/// Turns one bone toward a world direction each time ForceUpdate runs. Starts disabled in Awake, so
/// nothing moves until something enables it.
/// </summary>
public class AlignBoneWithWorldVector : MonoBehaviour {
	public string affectedBone;
	private Transform affectedTransform;					// The bone affected by this IK
	private Vector3 actualFacing;					// The unit vector representing the bone's current facing
	private Vector3 desiredFacing;					// The unit vector frepresenting the bone's desired facing
	private Vector3 updatedGunDir;
	public bool selfUpdate = false;
	public bool debug = false;
	public Vector3 boneFacing = new Vector3(-1, 0, 0);				// The local facing of the bone (the default is the left of the spine)
	public float maxAngle = 45;						// The maximum angle (in degrees) the bone will rotate.  Anything larger and it will slerp to it over time
	
	private Vector3 rotationAxis;
	
	private void Awake() {
		enabled = false;
		
		LimbLookup limbLookup = Hierarchy.GetComponentInParents<LimbLookup>(transform);
		affectedTransform = limbLookup.GetLimb(affectedBone);
	}
	
	public Vector3 forward
	{
		get
		{
			return updatedGunDir;
		}
	}
	
	protected Transform _parent;
	
	protected Transform par
	{
		get
		{
			if ( _parent == null )
			{
				// Cached on first use; reparenting the bone later will not refresh this.
				_parent = affectedTransform.parent;
			}
			return _parent;
		}
	}
	
	public void ForceUpdate(Vector3 lookDirection) {
		if ( enabled ) {
			// Update the state
			desiredFacing = lookDirection;
			actualFacing = affectedTransform.TransformDirection(boneFacing);
			
			// The axis of rotation that the bone will perform each tick until the desired angle is reached
			rotationAxis = Vector3.Cross(desiredFacing, actualFacing);
			
			// Determine the angle between the desired facing and the current facing
			float currentAngle = Math.SignedAngle(actualFacing, desiredFacing);
			
			// Derive the quaternion after we've rotated the full angular distance
			Quaternion desiredRotation = Quaternion.AngleAxis(Mathf.Abs(currentAngle), -rotationAxis) * affectedTransform.rotation;
			float angleToParent = Quaternion.Angle (desiredRotation, par.rotation);
			// Slerp fraction grows as the bone nears its parent's rotation. Example: maxAngle 45
			// with 90 degrees to the parent slerps halfway; anything at or under 45 degrees gives
			// a factor of 1 or more.
			float angleFactor = maxAngle / angleToParent;
			// Assign this back to the bone's transform
			affectedTransform.rotation = Quaternion.Slerp(affectedTransform.rotation, desiredRotation, angleFactor);
			// Cached after rotating, so forward reports the bone's facing after this update.
			updatedGunDir = affectedTransform.TransformDirection(boneFacing);
		}
	}
	
	void LateUpdate() {
		if ( selfUpdate ) {
			// Reapplies the last look direction after animation has posed the bone for this frame.
			ForceUpdate(desiredFacing);
		}
	}
}
