/*
 * Works out where an AI with a firearm should shoot. It aims at a point aimHeight above its
 * target, tilts that direction by a random angle, and raycasts from the muzzle. The result is the
 * hit point, or the end of the weapon's range when nothing is hit.
 */
using UnityEngine;

public class AITargeting : MonoBehaviour, Targeting
{
	private CharacterInputAI	_aiInput;
	private WeaponControl		_weaponControl;
	private CharacterMovementAnimation _movement;
    private Transform			_trans;
    private LayerMask		mask;
	
	public LayerMask ignoreLayersForTargeting;

	private RaycastHit	_impactPoint;
	
	// height we want our AIs to aim at
	public float aimingBonus = 3.0f;
	public float aimHeight  = 1.0f;

	
	private CharacterInputAI aiInput
	{
		get 
		{
			if (_aiInput == null)
				_aiInput = Hierarchy.GetComponentInParents<CharacterInputAI>(transform);
			return _aiInput;
		}
	}
	
	private WeaponControl weaponControl
	{
		get
		{
			if (_weaponControl == null)
				_weaponControl = GetComponent<WeaponControl>();
			return _weaponControl;
		}
	}

	private CharacterMovementAnimation movement
	{
		get
		{
			if (_movement == null)
				_movement = GetComponent<CharacterMovementAnimation>();
			return _movement;
		}
	}
	
	private Transform trans
	{
		get
		{
			if (_trans == null)
				_trans = transform;
			return _trans;
		}
	}
	
	PlayerWeapon currentWeapon
	{
		get
		{
			return weaponControl.currentWeapon;
		}
	}
	
	public bool hasTarget
	{
		get;
		private set;
	}
	
	public RaycastHit impactPoint
	{
		get
		{
			return _impactPoint;
		}
	}
	
	void Start ()
	{
		// Inverts the ignored layers, so the raycast hits every layer except those.
		mask = ~(ignoreLayersForTargeting);
	}
	
	Vector3 origin;
	Vector3 targetPos;

	public Vector3 GetTargetPosition ()
	{
	    // Cleared on each call; it is set again only when the raycast hits something.
	    hasTarget = false;
		AIObject target = aiInput.target;
		
		if (currentWeapon == null || currentWeapon.weaponType != WeaponType.firearm || target == null)
			return Vector3.zero;

		origin = currentWeapon.muzzle.position;

        Vector3 targetPoint = target.transform.position + Vector3.up*aimHeight;

        Vector3 targetVec = targetPoint - origin;
        
		Vector3 randomPerturb = Random.insideUnitSphere;

        // Example: minDeviation 5 and aimingBonus 3 give at most 2 degrees, which Random.value
        // then scales down to somewhere between 0 and 2.
        float deviation = Mathf.Clamp(currentWeapon.minDeviation-aimingBonus, 0, 90);

		deviation *= Random.value;
		
		// Rotates the normalised aim direction toward a random vector by no more than the
		// deviation, in radians.
		targetVec = Vector3.RotateTowards(targetVec.normalized, randomPerturb, deviation*Mathf.Deg2Rad, 0);

		if (Physics.Raycast(origin, targetVec, out _impactPoint, currentWeapon.range, mask))
		{
			targetPos = impactPoint.point;
            hasTarget = true;
		}
		else
		{
			// On a miss, the shot ends at full range along the tilted direction.
			targetPos = origin + targetVec*currentWeapon.range;
		}

		return targetPos;
	}
	
	// debug stuff for the AI aim vector
    void OnDrawGizmos() {
    
	    if (currentWeapon != null)
        {
        
	        Gizmos.color = Color.magenta;

	        Gizmos.DrawLine (origin, targetPos);
	    }
	}
}
