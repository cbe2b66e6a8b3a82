using UnityEngine;

/// <summary>
/// Places the camera at an offset from camTarget, measured along the target's right, world up and
/// the target's forward. It looks at the target raised by a height offset. distanceFraction runs
/// from 0 (min values) to 1 (max values).
/// </summary>
public class CameraFixedOffset : TargetedCameraScript
{
    public Vector3 minOffsetToTarget = new Vector3(-8, 3, 0);
    
    public Vector3 maxOffsetToTarget = new Vector3(-20, 8, 0);
    public float minHeighOffset = 0.0f;
    public float maxHeightOffset = 5.0f;

    public float fieldOfView = 60.0f;

    private float _distanceFraction = 0.0f;
    public float distanceFraction
    {
        get
        {
            return _distanceFraction;
        }
        set
        {
            _distanceFraction = value;
        }
    }

    public Transform camTarget;

    /// <summary>
    /// Only the max values change, so this takes full effect at distanceFraction 1.
    /// </summary>
    public void HardSetOffset(Vector3 offset, float heightOffset)
    {
        maxOffsetToTarget = offset;
        maxHeightOffset = heightOffset;
    }

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up)
    {
        Vector3 targetPos = camTarget.position;

        pos = targetPos;
        forward = Vector3.zero;

        Vector3 offVec = Vector3.Lerp(minOffsetToTarget, maxOffsetToTarget, distanceFraction);
        // With offset (-8, 3, 0) at fraction 0, forward becomes 8*right - 3*up. The camera then
        // ends up 8 units to the target's left and 3 above.
        forward -= offVec.x * camTarget.right;
        forward -= offVec.y * Vector3.up;
        forward -= offVec.z * camTarget.forward;

        pos -= forward;

        targetPos.y += Mathf.Lerp(minHeighOffset, maxHeightOffset, distanceFraction);

        forward = (targetPos - pos).normalized;

        up = Vector3.up;
       
    }

    public override void GetFieldOfView(ref float fov)
    {
        fov = fieldOfView;
    }
}
