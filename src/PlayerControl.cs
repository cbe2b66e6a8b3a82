/*
 * Drives a controllable character each frame. It reads axes and buttons from the player or AI
 * input component, turns them into a camera- or companion-relative move vector, adds gravity and a
 * decaying push force, and passes the sum to the CharacterController. AllowToggle gates decide
 * which actions run; Start makes allowControl the master of most of them. Jump and hit-reaction
 * coroutines switch gates off and back on with themselves as the key. Death slows time, fades out
 * and respawns every Player-tagged character at the pose recorded in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerControl : MonoBehaviour, PlayerControlInterface
{
	Character _character;
	public Character character {
		get {
			// Cached on first use; if no Character is attached, the lookup repeats on every
			// access.
			if( _character == null ) _character = GetComponent<Character>();
			return _character;
		}
	}

	CharacterStatus _status;
	public CharacterStatus status {
		get {
			if( _status == null ) _status = GetComponent<CharacterStatus>();
			return _status;
		}
	}

	ZoomMode _zoom;
	public ZoomMode zoom {
		get {
			if( _zoom == null ) _zoom = GetComponent<ZoomMode>();
			return _zoom;
		}
	}

	HUD _hud;
	HUD hud {
		get {
			if( _hud == null ) _hud = Hierarchy.GetComponentWithTag<HUD>();
			return _hud;
		}
	}

	public PlayerControlMode playerControlMode = PlayerControlMode.player;
	/// <summary>
	/// Any mode other than ai falls back to the player input component.
	/// </summary>
	public CharacterInput input {
		get {
			if( playerControlMode == PlayerControlMode.player ) return playerInput;
			else if( playerControlMode == PlayerControlMode.ai ) return companionInput;
			else return playerInput;
		}
	}
	public CharacterInputPlayer playerInput;
	public CharacterInputAI companionInput;

	public bool _aiming = false;
	public bool aiming { get { return _aiming; } }

	public bool inFakeJump = false;

	public string landAnimation = "jump_prepare";
	public string preJumpAnimation = "jump_prepare";
	public string jumpUpAnimation = "jump up";
	public string jumpDownAnimation = "jump down";
	public string baseAttackAnimation = "attack1";
	public string baseAttackToIdle = "attack1toIdle";
	public string followUpAttackAnimation = "attack2";
	public string followUpAttackToIdle = "attack2toIdle";
	public string idleAnimation = "idle";
	public string blockAnimation = "block";

	public string[] hitAnims;
	public string[] getShotAnims;
	public string[] blockingHitAnims;

	public float moveSpeed = 16f;
	public float gravityFraction = 0.05f;
	public float backForceImpulse = 0.1f;
	public float backForceFalloff = 6.0f;
	public float prepareAttackEndTime = 0.4f;

	public SkinnedCloth cloth;
	Transform cam;
	
	protected bool doingPreJump;
	protected bool applyForce;
	protected bool takingHit;
	protected bool attacking;
	protected bool interruptBurst;
	
	public LayerMask dustMask;
	
	protected Vector3 forceVector = Vector3.zero;
	
	CharacterController controller;
	public float jumpSpeed = 0.7f;
	
	float pace;
	protected float upwardSpeed;
	
	public Vector3 startPos;
	public Quaternion startRot;

	public CameraControl camControl;
	
	public Vector3 myForward = Vector3.zero;
	public Vector3 myRight = Vector3.zero;
	
	protected Transform _trans;
	public Transform trans {
		get {
			if( _trans == null ) _trans = transform;
			return _trans;
		}
	}

	ActionAxis _actionAxis;
	public ActionAxis actionAxis {
		get {
			if( _actionAxis == null ) _actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>( "ActionAxis" );
			return _actionAxis;
		}
	}
	/// <summary>
	/// Player mode moves relative to the tagged ActionAxis object, ai mode relative to the
	/// companion input's axes, and any other mode relative to this transform.
	/// </summary>
	public Vector3 actionForward {
		get {
			if( playerControlMode == PlayerControlMode.player ) return actionAxis.forward;
			else if( playerControlMode == PlayerControlMode.ai ) return companionInput.forward;
			else return trans.forward;
		}
	}
	public Vector3 actionRight {
		get {
			if( playerControlMode == PlayerControlMode.player ) return actionAxis.right;
			else if( playerControlMode == PlayerControlMode.ai ) return companionInput.right;
			else return trans.right;
		}
	}

	GameObject _toggleObject;
	GameObject toggleObject {
		get {
			if( _toggleObject == null ) _toggleObject = GameObject.FindWithTag( "PlayerToggling" );
			return _toggleObject;
		}
	}

	GameObject _cameraSys;
	GameObject cameraSys {
		get {
			if( _cameraSys == null ) _cameraSys = GameObject.FindWithTag( "CameraSystem" );
			return _cameraSys;
		}
	}

	public AllowToggle allowMovement;
	public AllowToggle allowJump;
	public AllowToggle allowCharacterSwitch;
	public AllowToggle allowPushback;
	public AllowToggle allowRotate;
	public AllowToggle allowAttack;
	public AllowToggle allowWeaponSelect;

	public AllowToggle allowBlock;

	public AllowToggle allowInput;
	public AllowToggle allowRotation;
	public AllowToggle allowZoom;
	public AllowToggle allowControl; // master allow

	public Vector3 movementDirection {
		get {
			// The fallback forward is flattened but not normalized, unlike the moving case.
			if( moveVector != Vector3.zero ) return Math.FlattenY( moveVector ).normalized;
			else return Math.FlattenY( trans.forward );
		}
	}

	public bool grounded { get { return character.grounded; } }

	/// <summary>
	/// Both inputs are disabled first so at most one stays enabled; a mode other than player or ai
	/// leaves both off.
	/// </summary>
	public void OnPlayerControlToggled( PlayerControlMode mode )
	{
		playerControlMode = mode;
		
		// turn stuff on/off here
		playerInput.enabled = false;
		companionInput.enabled = false;

		if( mode == PlayerControlMode.ai )
		{
			companionInput.enabled = true;
		}
		else if( mode == PlayerControlMode.player )
		{
			playerInput.enabled = true;
		}
	}

	// master allow hookups
	void Start() {
		// allowControl becomes master of nine gates; allowInput and allowZoom are not hooked to it
		// here.
		allowBlock.AddMaster( allowControl );
		allowAttack.AddMaster( allowControl );
		allowRotate.AddMaster( allowControl );
		allowPushback.AddMaster( allowControl );
		allowMovement.AddMaster( allowControl );
		allowJump.AddMaster( allowControl );

		allowRotation.AddMaster( allowControl );
		allowWeaponSelect.AddMaster( allowControl );
		allowCharacterSwitch.AddMaster( allowControl );

		controller = GetComponent<CharacterController>();
		
		// Recorded once; Respawn returns the character to this pose.
		startPos = transform.position;
		startRot = transform.rotation;

		// camera system sucks right now. Need to track main character to make all cutscenes work
		camControl = cameraSys.GetComponent<CameraControl>();

	}
	
	GameObject Spawn( GameObject prefab, Vector3 pos, Quaternion q )
	{
		GameObject obj = (GameObject) GameObject.Instantiate( prefab, pos, q );
		if( transform.parent ) obj.transform.parent = transform.parent;
		return obj;
	}
	
	public Vector3 moveVector { get; private set; }

	public void ForceMove( Vector3 moveDir )
	{
		controller.Move( moveDir );
	}

	void Update()
	{
		if( _aiming )
		{
			GetComponent<AnimationProperties>().MultiplyAnimSpeed( 0.7f, "run" ); // hack
		}
		// hack
		if( Time.timeScale == 0f )
		{
			forceVector = Vector3.zero; // gets stuck on pause otherwise
		}

		var x = input.GetAxis( "Horizontal" );
		var y = input.GetAxis( "Vertical" );

		var inputVec = Math.ClampVector( new Vector2( x,y ), 1f );
		// Turns the stick vector into a per-frame distance: with moveSpeed 16 and a 0.02 s frame,
		// full stick moves 0.32 units.
		inputVec *= moveSpeed * Time.deltaTime * 1f;

		if( allowInput == false )
			inputVec = Vector2.zero; // no movement OR rotation

		// doingPreJump stops a second JumpImpl from starting during the wind-up.
		if( input.GetButtonDown( "Jump" ) && allowInput && character.groundedForJump && allowJump && !doingPreJump )
			StartCoroutine( JumpImpl() );

		if( input.GetButtonDown( "Use" ) && allowInput )
		{
			Medic medic = GetComponent<Medic>();
			if( GetComponent<Medic>() ) medic.UseKit();
		}

		// upwardSpeed is multiplied by deltaTime again when it becomes displacement, and
		// gravityFraction scales it down; with gravity y of -9.81 and dt 0.02 it drops by about
		// 0.0098 per frame.
		upwardSpeed += Physics.gravity.y * Time.deltaTime * gravityFraction;

		// move around in direction character is pointing
		if( playerControlMode == PlayerControlMode.player )
		{
			Vector3 forward = actionForward;
			Vector3 right = actionRight;
			
			// Y is removed so camera pitch does not tilt movement; forward is renormalized while
			// right is only flattened.
			forward = Math.FlattenY( forward ).normalized;
			right = Math.FlattenY( right );

			moveVector = forward * inputVec.y + right * inputVec.x;
		}
		else if( playerControlMode == PlayerControlMode.ai )
		{
			moveVector = input.GetMoveVector();
		}
		
		// Vertical motion is applied even while movement is blocked, and the push force only while
		// applyForce is set; all three terms go into one Move call.
		Vector3 verticalVelocity = Vector3.up * upwardSpeed * Time.deltaTime;
		
		// actually move now
		controller.Move( (allowMovement ? moveVector : Vector3.zero) + verticalVelocity + (applyForce ? forceVector : Vector3.zero) );

		// Get button for LMB
		if( allowAttack && grounded && !doingPreJump && input.GetButton( "Attack" ) && allowInput.allowed )
		{
			// GetButton reports a held button, so Attack is called on every frame it is held while
			// grounded and not in a jump wind-up.
			character.weaponControl.Attack();
		}

		// zoom art
		if( allowZoom && input.GetButtonDown( "Aim" ) && character.weaponControl.currentWeapon.weaponHasZoom && character.weaponControl.currentWeapon._ammunition > 0 )
		{
			// A lowered weapon is raised before zooming. If weapon selection is blocked, return
			// ends this Update early, so the cease-fire, ground reset and force decay steps below
			// are skipped for the frame.
			if( character.weaponControl.readyState == WeaponReadyState.lowered )
			{
				if( allowWeaponSelect == false ) return;
				character.weaponControl.ForceWeaponReadiness( WeaponReadyState.raised );
			}
			StartCoroutine( zoom.AimImpl() );
		}

		if( !input.GetButton( "Attack" ) )
		{
			// Firing stops on any frame Attack is not held, regardless of the gates above.
			character.weaponControl.CeaseFire();
		}

		if (grounded) {
			// Clearing after the move keeps gravity from accumulating while standing.
			upwardSpeed = 0f;
		} 

		// REDUCE APPLIED FORCE OVER TIME
		if( applyForce )
		{
			float mag = forceVector.magnitude;
			if( mag < 0.01f )
			{
				forceVector = Vector3.zero;
				applyForce = false;
			}
			else
			{
				forceVector.Normalize();
				// Each frame keeps (1 - backForceFalloff * dt) of the length: with falloff 6 and
				// dt 0.016, a force of 1 drops to about 0.904. Below 0.01 it is cleared and
				// applyForce is turned off.
				mag -= (mag * backForceFalloff * Time.deltaTime);
				forceVector *= mag;
			}
		}
	}

	void HitWall()
	{

	}
	
	IEnumerator JumpImpl()
	{
		// block all inputs
		allowBlock.Off( this );
		// Blocking and jumping stay off until landing, while movement returns as soon as the
		// wind-up ends.
		allowMovement.Off( this );
		allowJump.Off( this );

		doingPreJump = true;
		character.movementAnimations[ preJumpAnimation ].normalizedTime = 0f;
		character.movementAnimations.CrossFade( preJumpAnimation );

		// The wait ends at 35% of the pre-jump clip or when this timer runs out. The timer length
		// is one play at the clip's speed, e.g. a 1.2 s clip at speed 2 gives 0.6 s.
		var t = new Timer( character.movementAnimations[ preJumpAnimation ].length / character.movementAnimations[ preJumpAnimation ].speed );
		while( character.movementAnimations[ preJumpAnimation ].normalizedTime < 0.35f && t ) yield return null;
		
		doingPreJump = false;
		allowMovement.On( this );

		// Takes effect through Update's gravity step; the first loop then waits until the
		// controller reports leaving the ground.
		upwardSpeed = jumpSpeed;
		while( grounded ) yield return null; // wait to leave ground
		while( !grounded ) {
			// wait until we hit the ground again
			if( character.movementAnimations[ preJumpAnimation ].normalizedTime > 0.95f )
			{
				// force it to 0 if close to finishing
				character.movementAnimations.Blend( preJumpAnimation, 0f );
			}
			yield return null; // wait until we hit the ground
		}

		// In a jump, I don't want to lock input forever, just reenable it when it hits the ground and lerp out the animation
		// (similar to the attacking we do when we hit attack too)
		allowBlock.On( this );
		allowJump.On( this );
	}

	/// <summary>
	/// Melee hits play a full hit animation with movement locks. Other hits on a player-mode
	/// character with a culprit only shake the camera and flash the HUD. While takingHit is set,
	/// further hits are ignored.
	/// </summary>
	public void TakeHit( DamageData data )
	{
		// this can happen if multiple enemies hits player at once
		if( takingHit ) return;

		// we have a melee attacker!
		if( data.weaponType == WeaponType.melee )
		{
			StartCoroutine( DoHitAnim( data.culprit.transform ) );
		}
		else if( playerControlMode == PlayerControlMode.player && data.culprit )
		{
			StartCoroutine( DoHitFlash( data.culprit.transform ) );
		}
	}

	protected IEnumerator DoHitFlash( Transform enemy )
	{
		takingHit = true;

		Hierarchy.GetComponentWithTag<CameraShaker>( "CameraSystem" ).Shake( 0.1f );
		// Waits on what HitFlash returns, so takingHit stays set for the whole flash.
		yield return hud.HitFlash( 0.1f, 0.07f, 0.3f, trans, enemy.position );

		takingHit = false;
	}

	public Coroutine CallRespawnOnDeath()
	{
		EventHandler.GeneralStateChanged( EventHandler.EventType.PLAYER_DEATH );
		// Started by name, so it can also be stopped by name.
		return StartCoroutine( "FadeOutAndRespawn" );
	}

	IEnumerator FadeOutAndRespawn()
	{		
		GameObject[] players = GameObject.FindGameObjectsWithTag( "Player" );

		foreach( GameObject pl in players )
		{
			PlayerControl pc = pl.GetComponent<PlayerControl>();
			// Every Player-tagged character loses control with this component as the key; the same
			// key is passed to Respawn below to give control back.
			pc.allowControl.Off( this );
		}

		// Time runs at 0.05 during the 3-second fade and is restored before respawning. Passing
		// null to DoHitAnim skips the shake and flash.
		TimeManager.AddTimeModifier( this, 0.05f );
		StartCoroutine( DoHitAnim( null ) );
		yield return FaderOnGUI.FadeOut( 3f );
		TimeManager.RemoveTimeModifier( this );

		foreach( GameObject pl in players )
		{
			PlayerControl pc = pl.GetComponent<PlayerControl>();
			// Only the respawn whose offswitcher is the character itself raises PLAYER_RESPAWN, so
			// the event fires for the dying character alone.
			pc.Respawn( this );
		}


		yield return FaderOnGUI.FadeIn( 1f );
	}

	public void CallRespawnOnCutscene()
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag( "Player" );
		
		foreach( GameObject pl in players )
		{
			PlayerControl pc = pl.GetComponent<PlayerControl>();
			// A null offswitcher resets position and rotation without touching allowControl or
			// raising the respawn event.
			pc.Respawn( null );
		}
	}

	void Respawn( PlayerControl offswitcher )
	{
		status.BringToLife();
		transform.position = startPos;
		transform.rotation = startRot;

		if( offswitcher )
		{
			allowControl.On( offswitcher );

			if( offswitcher == this ) EventHandler.GeneralStateChanged( EventHandler.EventType.PLAYER_RESPAWN );
		}
	}
	
	protected IEnumerator DoHitAnim( Transform enemy )
	{		
		var anims = hitAnims;
		// With no hit animations, the coroutine ends before takingHit or any gate is touched.
		if( anims.Length == 0 ) yield break;

		if( playerControlMode == PlayerControlMode.player && enemy )
		{
			// SHAKE CAMERA ON TAKING DAMAGE
			Hierarchy.GetComponentWithTag<CameraShaker>( "CameraSystem" ).Shake( 0.1f );
			hud.HitFlash( 0.1f, 0.07f, 0.3f, trans, enemy.position );	
		}

		takingHit = true;
		
		allowMovement.Off( this );
		allowRotate.Off( this );
		allowJump.Off( this );
		allowAttack.Off( this );

		// The int overload of Random.Range excludes the upper bound, so three animations give
		// index 0, 1 or 2.
		int index = UnityEngine.Random.Range( 0, anims.Length );
		string name = anims[ index ];

		// this tells us how long we've played the hit animation
		character.movementAnimations[ name ].time = 0f;
		character.movementAnimations.CrossFade( name );
		
		// Waits one full play of the clip (normalized time 1) before blending it out and restoring
		// the gates.
		while( character.movementAnimations[ name ].normalizedTime < 1f )
			yield return null;
		
		// blend animation out
		character.movementAnimations.Blend( name, 0f );
		takingHit = false;

		// turn movements back on
		allowAttack.On( this );
		allowMovement.On( this );
		allowRotate.On( this );
		allowJump.On( this );
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		var dir = movementDirection;
		GizmosUtils.DrawArrowXZ( trans.position, dir);
	}
}
