/*
 * Orbits a camera around a target. Update reads the scroll wheel into a zoom fraction kept between
 * 0 and 1, and vertical mouse motion into a clamped vertical focus offset. LateUpdate then places
 * the camera and aims it. The camera is placed first, so the look direction is measured from its
 * new position.
 */
using UnityEngine;

public class Camera3rdPerson : MonoBehaviour
{
    public const float mouseTurnSpeed = 450;
    public bool allowZoom = true;
    public Transform target;
    public Vector3 nearRange = new Vector3 (10, 12, -32);
    public Vector3 farRange = new Vector3 (10, 19, -46);
    public float focusOffsetLow;
    public float focusOffsetHigh = 13;
    public float zoomSpeed = 35;
    

    private float zoom = 0;

    private float focusOffset;

    private Vector3 CalculatePosition () {
        // Zoom blends the two ranges. For example, zoom 0.5 gives (10, 15.5, -39). Because z is
        // negative, adding forward times z puts the camera behind the target.
        Vector3 offset = Vector3.Lerp (nearRange, farRange, zoom);

        // Mouse X yaws the current forward; y is zeroed so the orbit stays horizontal, and
        // forward is renormalised so the back offset keeps its length.
        Vector3 forward = Quaternion.Euler (0, Input.GetAxis ("Mouse X") * mouseTurnSpeed * Time.deltaTime, 0) * transform.forward;
        forward.y = 0;
        forward.Normalize ();

        Vector3 position = target.position + transform.right * offset.x;
        position += forward * offset.z;
        position += Vector3.up * offset.y;

        return position;
    }

    private Vector3 CalculateLookDirection () {
        Vector3 offset = Vector3.Lerp (nearRange, farRange, zoom);
        // The focus point sits offset.x to the side, like the camera, so the camera looks straight
        // ahead rather than across at the target.
        Vector3 focus = target.position + transform.right * offset.x;

        Vector3 focusPoint = focus + focusOffset * Vector3.up;
        return focusPoint - transform.position;
    }

    private void LateUpdate () {
        transform.position = CalculatePosition ();
        transform.forward = CalculateLookDirection ();
    }

    private void Update () {
        if (allowZoom) {
            // A positive scroll value lowers zoom, which moves the camera toward nearRange.
            zoom -= Input.GetAxis ("Mouse ScrollWheel") * Time.deltaTime * zoomSpeed;
            zoom = Mathf.Clamp01 (zoom);
        }

        focusOffset = Mathf.Clamp (focusOffset + Input.GetAxis ("Mouse Y") * 45 * Time.deltaTime, focusOffsetLow, focusOffsetHigh);
    }
}
