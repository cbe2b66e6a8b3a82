/*
 * Drives a gun turret that turns toward a target, spins its barrel up, fires spread raycast bursts
 * and then cools down. Start launches three endless coroutines that share state through fields.
 * HandleTargeting aims the rotator and sets targeted. HandleFiring reads targeted and the range
 * check to run spin-up, burst and cooldown, and writes barrelRot. RotateBarrel turns the barrel
 * and sling at barrelRot every frame. The combat overrides only set or clear target, so callers
 * steer the turret by changing that one field.
 */
using UnityEngine;
using System.Collections;

public class AITurret : AICombat {
	
	public Vector3 barrelRotAxis = Vector3.up;
	public Vector3 slingRotAxis = Vector3.right;
	public float range = 50;
	public float damage = 1;
	public float rotSpeed = .5f;
	public float barrelRotSpeed = 180;
	public float barrelRotTime= .5f;
	public float maxAngle = 20;
	public float maxFireAngle = 5;
	public float burstTime = 3;
	public float burstCooldown = 1;
	public float fireTime = .2f;
	public float flareTime = 0.05f;
	public float fireAngle = 1;
	public float aimHeight = 1;

	private BulletImpact _bulletImpact;

	public string sound_speedUp;
	public string sound_speedDown;
	public string sound_loop;
	public Animation soldierAnimation;
	private AnimationProperties props;
	public GameObject shotQuad;

	public LayerMask targetLayers;
	public ParticleEmitter smoke;

	public Transform root;
	public Transform rotator;
	public Transform barrel;
	public Transform sling;
	public Transform nozzle;

	Transform interruptedTransform;
	float barrelRot;
	bool targeted;

	private BulletImpact bulletImpact
	{
		get
		{
			if( _bulletImpact == null )
			{
				_bulletImpact = GetComponent<BulletImpact>();
			}
			return _bulletImpact;
		}
	}

	Transform target {
		get;
		set;
	}

	bool inRange {
		get {
			if( target == null )
				return false;
			// Compares squared distances to avoid a square root; with range 50 the target must be
			// closer than 2500 squared units.
			return ( root.position - target.position ).sqrMagnitude < range * range;
		}
	}

	void Start() {
		// props supplies the cross-fade times used in HandleFiring, so soldierAnimation must sit
		// under an AnimationProperties.
		props = Hierarchy.GetComponentInParents<AnimationProperties>(soldierAnimation.transform);
		StartCoroutine( HandleTargeting() );
		StartCoroutine( HandleFiring() );
		StartCoroutine( RotateBarrel() );
	}

	public override Coroutine StartFighting( Navigator target ) {
		this.target = target.connectedTransform;
		return null;
	}

	AudioSource loop;

	public override Coroutine StopFighting( ) {
		target = null;
		interruptedTransform = null;
		// Stopping by name works because InterruptFighting starts Interupt by name; clearing
		// interruptedTransform first means any later resume returns to no target.
		StopCoroutine("Interupt");
		return null;
	}

	public override Coroutine InterruptFighting ()
	{
		// A second hit while already interrupted keeps the target to resume.
		if( target != null )
			interruptedTransform = target;
		target = null;
		// After half a second Interupt calls ResumeFighting, which restores the saved target.
		StartCoroutine("Interupt");
		return null;

	}

	public override Coroutine ResumeFighting ()
	{
		target = interruptedTransform;
		return null;
	}

	private IEnumerator Interupt()
	{
		yield return new WaitForSeconds(.5f);
		ResumeFighting();
	}

	private void PlayDeathSound () {
		StopCoroutine("Interupt");
		// Stops a pending resume and detaches root from its parent.
		root.parent = null;
	}

	IEnumerator HandleTargeting() {
		while( true ) {
			// Without a target, targeted drops to false, which makes HandleFiring spin the barrel
			// down.
			if( target == null ) {
				targeted = false;
				yield return null;
				continue;
			}
			// Aims aimHeight units above the target's pivot rather than at the pivot itself.
			Vector3 toPlayer = target.position + Vector3.up * aimHeight - root.position;

			CalculateForward( toPlayer );
			
			// Firing is allowed only once the rotator points within maxFireAngle degrees of the
			// aim point, not as soon as a target is set.
			targeted = GetAngle( toPlayer ) < maxFireAngle;
			yield return null;
		}
	}

	IEnumerator RotateBarrel() {
		while( true )
		{
			// barrelRot is in degrees per second and is converted to radians per frame; 180 at 60
			// frames per second gives about 0.052 radians each frame.
			float angle = barrelRot * Mathf.Deg2Rad * Time.deltaTime;

			barrel.RotateAroundLocal( barrelRotAxis, angle );
			
			sling.RotateAroundLocal( slingRotAxis, angle );

			yield return null;
		}
	}

	IEnumerator HandleFiring() {
		Timer burstTimer = new Timer( burstTime );
		Timer coolDown = new Timer( 0 );
		while( true ) {
			// burstTimer and coolDown are tested through their bool conversion; a burst starts
			// only when all four conditions hold.
			if( targeted && burstTimer && inRange && !coolDown ) {
				PlaySoundOnce( sound_speedUp );
				float startSpeed = barrelRot;
				Timer t = new Timer( barrelRotTime );
				// Spins the barrel up over barrelRotTime from whatever speed it had, and gives up
				// if aim is lost.
				while( t && targeted ) {
					barrelRot = Mathf.Lerp( startSpeed, barrelRotSpeed, t.progress );
					yield return null;
				}

				if ( !targeted ) {continue;}
 
				StartCoroutine( "Shoot" );
				PlayLoop();
				soldierAnimation.CrossFade( "gatling shoot", props.GetFadeInTime("gatling shoot") );

				smoke.emit = true;
				while( targeted && !coolDown ) {
					// When burstTimer tests false mid-burst, a cooldown Timer of burstCooldown is
					// made; the loop ends once it tests true or aim is lost.
					if( !burstTimer ) {
						coolDown = new Timer( burstCooldown );
					}
					yield return null;
				}
				soldierAnimation.CrossFade( "gatling idle", props.GetFadeInTime("gatling idle") );

				StopCoroutine( "Shoot" );
				StopLoop();
				PlaySoundOnce( sound_speedDown );
			} else {
				// Spins down to zero over barrelRotTime, but regained aim stops the ramp early;
				// burstTimer is then reset so the next burst gets a full burstTime.
				float startSpeed = barrelRot;
				Timer t = new Timer( barrelRotTime );
				while( t && !targeted ) {
					barrelRot = Mathf.Lerp( startSpeed, 0, t.progress );
					yield return null;
				}
				smoke.emit = false;
				targeted = false;
				burstTimer = new Timer( burstTime );
			}
			yield return null;
		}
	}

	IEnumerator Shoot() {
		while( true ) {
			Fire();
			yield return new WaitForSeconds( fireTime );
		}
	}

	void Fire() {
		Vector3 origin = nozzle.transform.position;
		RaycastHit rh;

		// Spread is added on world x and y, each up to fireAngle, before normalizing, so the ray
		// wanders around rotator.forward.
		Vector3 direction = ( rotator.forward + new Vector3( Random.Range( -fireAngle, fireAngle ), Random.Range( -fireAngle, fireAngle ), 0 ) ).normalized;
		bool hit = Physics.Raycast( origin, direction, out rh, range, targetLayers.value );
		if( hit ) {
			MachineGunTrail.Create( shotQuad, origin, rh.point );
			bulletImpact.Impact( rh.collider.gameObject.tag, rh.point );
		} else {
			// A miss still draws a trail of full range length.
			MachineGunTrail.Create( shotQuad, origin, origin + direction * range );
		}
		// rh.collider is null after a miss, so damage is dealt only on a hit, to the nearest
		// CharacterStatus among the hit collider's parents.
		if( rh.collider != null ) {
			CharacterStatus status = Hierarchy.GetComponentInParents<CharacterStatus>( rh.collider.transform );
			if( status != null ) {
				status.Damage( damage, WeaponType.firearm, rh.point, gameObject );
			}
		}

		this.SendMessage("OnShoot", null, SendMessageOptions.DontRequireReceiver);
	}

	void PlaySoundOnce( string sound )
	{
		ManagedClip clip = ManagedAudio.GetClip( sound );
		if( clip != null ) {
			clip.PlayOnce( transform.position );
		}
	}

	void PlayLoop()
	{
		// Keeps a single looping source; repeat calls while one is playing do nothing.
		if( loop != null )
			return;

		ManagedClip clip = ManagedAudio.GetClip( sound_loop );
		if( clip != null ) {
			loop = clip.PlayLooping(transform.position);
		}
	}

	void StopLoop()
	{
		if( loop != null ) {
			Destroy( loop );
		}
		loop = null;
	}

	bool InRange( Transform target ) {
		float len = ( root.position - target.position ).sqrMagnitude;
		return len < range * range;
	}

	void CalculateForward( Vector3 toPlayer ) {
		toPlayer.Normalize();
		Vector3 forward = root.forward;
		float angle = Vector3.Angle( forward, toPlayer );
		// Limits the aim to maxAngle degrees off root.forward. With maxAngle 20 and a target 40
		// degrees off, the factor 20/40 = 0.5 picks the midpoint of the two unit vectors, which
		// lies 20 degrees off.
		Vector3 newForward = Vector3.Lerp( forward, toPlayer, angle < maxAngle ? 1f : maxAngle / angle );

		// Eases the rotator toward the limited direction by Time.deltaTime * rotSpeed of the gap
		// per frame, about 1% at rotSpeed .5 and 50 frames per second.
		rotator.rotation = Quaternion.LookRotation( Vector3.Lerp( rotator.forward, newForward, Time.deltaTime * rotSpeed ) );			//rotate the rotator
	}

	float GetAngle( Vector3 toPlayer ) {
		toPlayer.Normalize();
		Vector3 forward = rotator.forward;
		return Vector3.Angle( forward, toPlayer );
	}

}
