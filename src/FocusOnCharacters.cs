/*
 * Frames two targets from behind the first one, looking at their midpoint plus lookOffset. The
 * field of view eases toward desiredFieldOfView.
 */
using UnityEngine;

public class FocusOnCharacters : TargetedCameraScript
{
    public Vector3 offset = new Vector3(1, 3, 3);
    public Vector3 lookOffset = Vector3.up;
    public float desiredFieldOfView = 60;
    private Transform target2;
    public Transform otherTarget{
        set {
            target2 = value;
        }
    }

    public override void GetPositionAndLookVector (ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
        // If either target is missing, the incoming camera values are left unchanged.
        if (target == null || target2 == null)
            return;

        Vector3 midPoint = (target.position + target2.position) / 2f;
        Vector3 toOtherTarget = (target2.position - target.position).normalized;
        // The camera goes offset.z back along the line between the targets, offset.y up and
        // offset.x to the right of that line. With the default (1, 3, 3) that is 3 back, 3 up and
        // 1 right.
        pos = target.position - toOtherTarget * offset.z + Vector3.up * offset.y + Vector3.Cross(Vector3.up, toOtherTarget).normalized * offset.x;
        forward = midPoint + lookOffset - pos;
        // The double cross product gives an up vector perpendicular to forward in its vertical
        // plane.
        up = Vector3.Cross(Vector3.Cross(forward, Vector3.up), forward);
    }
    
    public override void GetFieldOfView (ref float fov) {
        // Each frame, the field of view closes a deltaTime fraction of the remaining gap, for
        // example 2% at 0.02 seconds.
        fov = Mathf.Lerp (fov, desiredFieldOfView, Time.deltaTime);
    }
}
