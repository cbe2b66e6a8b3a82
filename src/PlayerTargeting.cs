using UnityEngine;

public class PlayerTargeting : MonoBehaviour, Targeting {

	LayerMask mask;
	public LayerMask ignoreLayersForTargeting;
	Camera cam;
	Transform camTrans;
	
	public float runningPenalty = 2.0f;
	public float aimingBonus = 3.0f;
	public float saneShootAngle = 45f;

	public bool hasTarget { get; private set; }
	
	RaycastHit _impactPoint;
	public RaycastHit impactPoint {
		get { return _impactPoint; }
	}
	Vector3 origin;
	Vector3 targetPos;

	public readonly float muzzlePosOffset = 0.5f;
	
	CharacterMovementAnimation _movement;
	CharacterMovementAnimation movement {
		get {
			if( _movement == null ) _movement = GetComponent<CharacterMovementAnimation>();
			return _movement;
		}
	}
	
	Transform _trans;
	Transform trans {
		get {
			if( _trans == null ) _trans = transform;
			return _trans;
		}
	}
	
	bool running {
		get {
			return movement.movementType == CharacterMovementAnimation.MovementType.run ||
				movement.movementType == CharacterMovementAnimation.MovementType.walk;
		}
	}
	
	ZoomMode zoom;
	bool aiming {
		get {
			if( zoom == null ) return false;
			return zoom.zoomed;
		}
	}
	
	/// <summary>
	/// Running adds runningPenalty and zooming subtracts aimingBonus, and the result is clamped to
	/// 0–30 degrees; for example, base 4 while running and zoomed gives 4+2-3=3.
	/// </summary>
	public float currentDeviation {
		get {
			float deviation = currentWeapon.weaponDeviation;
			if( running ) deviation += runningPenalty;
			if( aiming ) deviation -= aimingBonus;
			
			return Mathf.Clamp( deviation, 0.0f, 30.0f );
		}
	}
	
	void Start()
	{
		zoom = GetComponent<ZoomMode>();
		
		cam = Camera.main;
		if( cam != null )
		{
			camTrans = cam.transform;
			// The raycasts hit every layer except the ignored ones; without a main camera, the
			// mask stays empty and GetTargetPosition returns zero.
			mask = ~ignoreLayersForTargeting;
		}
	}
	
	public Vector3 GetTargetPosition()
	{
		// hasTarget is true only when the final spread-affected ray hits something.
		hasTarget = false;
		if( currentWeapon == null || currentWeapon.weaponType != WeaponType.firearm ) return Vector3.zero;
		if( cam == null ) return Vector3.zero;
		
		origin = camTrans.position;
		var dir = camTrans.forward;
		var target = Vector3.zero;
		
		// hit middle of screen, get a world position
		Ray ray1 = new Ray( origin, dir );
		RaycastHit hit;
		if( Physics.Raycast( ray1, out hit, Mathf.Infinity, mask ) ) {
			target = hit.point;
		} else {
			// If the camera ray hits nothing, the aim point is placed at weapon range along the
			// view direction.
			target = origin + dir * currentWeapon.range;
		}
		
		// hit vector from weapon to target	
		origin = currentWeapon.muzzle.position;
		dir = (target - origin).normalized;
		
		// check if this weapon is facing roughly the same direction as the ray from screen
		float angle = Vector3.Angle( dir, currentWeapon.trans.forward );
		// If the aim point is more than saneShootAngle off the weapon's facing, the muzzle
		// direction is re-aimed at the far-plane centre of the screen.
		if( angle > saneShootAngle )
		{
			// recalculate angle by using a non-hand weapon muzzle
			// from level tests, it shouldn't go below 45 (which feels like slowing down too much imo)
			dir = (cam.ViewportToWorldPoint( new Vector3( 0.5f, 0.5f, cam.farClipPlane ) ) - origin).normalized;
		}

		// deviation
		Vector3 deviation3d = UnityEngine.Random.insideUnitSphere;
		float deviation = currentDeviation;
		// The spread is scaled by a uniform random value between 0 and currentDeviation degrees.
		deviation *= UnityEngine.Random.value; // between 0 and max deviation
		
		// rotate it a bit
		dir = Vector3.RotateTowards( dir, deviation3d, deviation * Mathf.Deg2Rad, 0 );
		
		// cast really far at the target first
		ray1 = new Ray( origin - dir * muzzlePosOffset, dir );
		if( Physics.Raycast( ray1, out _impactPoint, currentWeapon.range, mask ) ) {
			targetPos = _impactPoint.point;
			hasTarget = true;
		} else {
			targetPos = target; // blank shot
		}
		
		return targetPos;
	}
	
	WeaponControl _weaponControl;
	WeaponControl weaponControl {
		get {
			if( _weaponControl == null ) _weaponControl = GetComponent<WeaponControl>();
			return _weaponControl;
		}
	}
	
	PlayerWeapon currentWeapon {
		get {
			return weaponControl.currentWeapon;
		}
	}
	
	// fun doing this here
	void OnDrawGizmos()
	{
		if( currentWeapon != null )
		{
			// show its targeting line yo
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine( origin, targetPos );
		}
	}
}
