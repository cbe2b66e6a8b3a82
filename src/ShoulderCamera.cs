using UnityEngine;

public class ShoulderCamera : TargetedCameraScript
{
    private int _smoothCam;

    public bool smoothCam {
        get {
            return _smoothCam > 0;
        } set {
            _smoothCam = Mathf.Max (0, _smoothCam + (value ? 1 : -1));
        }
    }

    /// <summary>
    /// LayerMask to ignore camera raycasts on.
    /// </summary>
    public LayerMask ignoreLayers;

    /// <summary>
    /// The layers to raycast on.
    /// </summary>
    private LayerMask mask;

    /// <summary>
    /// Component to control fading objects between the camera and the character
    /// </summary>
    private ObjectFading fading;

    private Vector3 targetPos;

    private Vector3 targetToCam;

    private Vector3 nearestPos;
    private Vector3 furthestPos;
    private Vector3 bestPos;

    private bool obstructed;

    /// <summary>
    /// Minimum (and maximum) distance of the camera to the focus point.
    /// </summary>
    public float minCamDistance = 1.0f;

    public float maxCamDistance = 4.0f;
    private float paddingDistance;

    public float heightOffset = 1.2f;
    public float extraHeight;
    private float actualHeightOff;

    public float horizontalOffset;
    private float actualHorOffset;

    public float desiredFieldOfView = 60;

    private void Start () {
        mask = ~ignoreLayers;

        maxCamDistance += paddingDistance;
        minCamDistance += paddingDistance;
        fading = GetComponent <ObjectFading>();
        Screen.lockCursor = true;
    }

    private ActionAxis _actionAxis;

    private ActionAxis actionAxis {
        get {
            if (_actionAxis == null) {
                _actionAxis = Hierarchy.GetComponentWithTag <ActionAxis> ("ActionAxis");
            }

            return _actionAxis;
        }
    }
	
	#if UNITY_EDITOR
	private void OnDrawGizmosSelected () {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere (nearestPos, 0.1f);

		Gizmos.color = Color.red;
        Gizmos.DrawSphere (furthestPos, 0.1f);

        Gizmos.color = obstructed ? Color.red : Color.green;
        Gizmos.DrawLine (nearestPos, furthestPos);

        if (bestPos != Vector3.zero) {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere (bestPos, 0.1f);
        }
	}
	#endif

    public override void GetPositionAndLookVector (ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
        if (target == null)
            return;

		// Calculate the ideal height for the camera
        float idealHeightOff = heightOffset + extraHeight;

        // Smoothly get to that height
        actualHeightOff = Mathf.Lerp (actualHeightOff, idealHeightOff, Time.deltaTime * 20f);
        

		// Direction of the SP (It's center matches the camera's position)
        Vector3 actionDir = actionAxis.forward.normalized;

		// Direction to the character from the camera (direction of the camera)
        Vector3 camDir = actionDir;

		// Point to look at (character position + height offset)
        targetPos = target.position + Vector3.up * actualHeightOff;

		// Padding to move the camera towards
        Vector3 camPadding = camDir * paddingDistance;


		// Point closest parts to the camera (end of the ray)
        nearestPos = targetPos - camDir * minCamDistance;


        // furthest end of the ray
        furthestPos = targetPos - camDir * maxCamDistance;

        float idealHorOff = horizontalOffset;
        actualHorOffset = Mathf.Lerp (actualHorOffset, idealHorOff, Time.deltaTime * 20f);

        // Apply the horizontal offset to the furthest raycast endpoint
        furthestPos += actionAxis.right * actualHorOffset;

        // Apply the padding, such that the nearestPos is actually at the row that we want
        Vector3 raycastEnd = furthestPos - camPadding;

        RaycastHit hit;
        float distance = Vector3.Distance (nearestPos, raycastEnd);
        if (Physics.Raycast (nearestPos, raycastEnd - nearestPos, out hit, distance, mask)) 
		{    
			// Obstructed, move the camera to the position that it hit something at (plus padding)
            bestPos = hit.point + camPadding;
            obstructed = true;
        } else {
            bestPos = furthestPos + camPadding;
            obstructed = false;
        }

        // If too close to the target, use the nearest position
        float distToBest = Vector3.Distance (targetPos, bestPos);
        if (distToBest < 0.5f) {
            bestPos = nearestPos;
        }

        if (smoothCam) {
            // Smoothly move to that position
            pos = Vector3.Slerp (pos, bestPos, Time.deltaTime * 100f);
        } else {
            // Linearly move to that position
            pos = Vector3.Lerp (pos, bestPos, Time.deltaTime * 100f);
        }

        // Make the camera upright
		up = Vector3.up;

        // Make the camera look towards the character
		forward = (target.position + Vector3.up * actualHeightOff + actionAxis.right.FlattenY ().normalized * actualHorOffset - pos).normalized;

        fading.DoOcclusion (pos, targetPos);
    }
    
    public override void GetFieldOfView (ref float fov) {
        fov = Mathf.Lerp (fov, desiredFieldOfView, Time.deltaTime * 20);
    }
}
