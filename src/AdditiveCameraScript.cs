using UnityEngine;

/// <summary>
/// A camera script whose result is added on top of the blended camera pose, such as a shake.
/// CameraControl calls every added script in turn after blending its layers.
/// </summary>
public class AdditiveCameraScript : MonoBehaviour {

	/// <summary>
	/// Adds this script's displacement to offset and may turn fwd; up is the camera's up vector.
	/// The base adds nothing.
	/// </summary>
	public virtual void GetPositionOffset(ref Vector3 offset, ref Vector3 fwd, Vector3 up) {
	}
}
