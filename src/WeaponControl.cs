/*
 * Lets a character select, draw, holster, raise, lower and attack with its weapons. Update reads
 * input: the readiness button, or the per-weapon keys and the scroll wheel, and then updates
 * strafe permission. Selection and readiness changes run as coroutines. They wait on each other
 * through the togglingWeapon and togglingReadiness flags, switch off character switching and zoom
 * while running, play animations, and notify the HUD, TorsoControl and the weapon. Attack runs
 * AttackImpl, which repeats while the weapon chains attacks. Start must run first to find the
 * camera and animation components and to build the key map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponControl : MonoBehaviour, PlayerControlInterface
{
	/// <summary>
	/// Start replaces both clips with ManagedAudio lookups, so values set in the inspector are
	/// overwritten.
	/// </summary>
	public ManagedClip outClip;
	public ManagedClip switchClip;
	
	private HUD _hud;
	
	// We set this variable in the enumerator method below:
	private PlayerWeapon selectingWeapon;
	
	public List<PlayerWeapon> weapons = new List<PlayerWeapon>();	// All player weapons
	public PlayerWeapon currentWeapon { get; private set; }	// Selected player weapon
	
	public bool weaponDrawn { get; private set; }	// Draw status: true = weapon drawn
	
	/// <summary>
	/// Maps each weapon to its input button name, for example selectionKey 2 gives "Weapon2".
	/// Dictionary.Add throws if the same weapon appears twice in the list.
	/// </summary>
	private Dictionary<PlayerWeapon, string> keys = 
		new Dictionary<PlayerWeapon, string>();
		
	private bool togglingReadiness = false;
	private int _togglingCount;
	private bool _togglingWeapon;
	private bool togglingWeapon
	{
		get { return _togglingWeapon; } 
		set 
		{ 
			// The counter moves by one on every assignment, up for true and down for false, even
			// when the value does not change.
			_togglingCount += value ? 1 : -1;
			
			_togglingWeapon = value;
		}
	}
	
	public string drawAnimation = "drawWeapon";
	public string holsterAnimation = "holsterWeapon";
	
	public string[] drawSounds = new string[0];
	
	public string[] holsterSounds = new string[0];
	
	// For changing weapons:
	private int weaponIndex = 0;
	
	private ThirdPersonCamera cameraScript;
	
	public string currentAnimation;	// tracking which sections are being animated
	
	WeaponReadyState weaponReadyState = WeaponReadyState.lowered;
	
	private bool moving 
	{
		get 
		{
			if(character.movementAnimation.movementType ==
				CharacterMovementAnimation.MovementType.run ||
				character.movementAnimation.movementType ==
				CharacterMovementAnimation.MovementType.walk)
			{
				return true;
			}
			
			return false;
		}
	}
	
	private Character _character;
	
	private Character character
	{
		get 
		{
			if(_character == null)
			{
				_character = GetComponent<Character>();
			}
			
			return _character;
		}
	}
	
	private TorsoControl _torsoControl;

	private TorsoControl torsoControl 
	{
		get {
			if(_torsoControl == null)
			{
				_torsoControl = GetComponent<TorsoControl>();
			}
			
			return _torsoControl;
		}
	}

    public Animation anim { get; private set; }	// the character's Animation
	
	public WeaponReadyState weaponState 
	{ get { return this.weaponReadyState; } }
	
	private bool notPlayingClip = true;
	
	private HUD hud 
	{
		get 
		{
			if(_hud == null)
			{
				_hud = Hierarchy.GetComponentWithTag<HUD>();
			}
			
			return _hud;
		}
	}

	Timer scrollwheelTimer;
	
	AnimationProperties animProps;
	
	private CharacterMovementAnimation _movementAnimation;
	
	private CharacterMovementAnimation movementAnimation
	{
		get 
		{
			if(_movementAnimation == null)
			{
				_movementAnimation = 
					GetComponent<CharacterMovementAnimation>();
			}
			
			return _movementAnimation;
		}
	}
	
	private PlayerControl _control;
	
	private PlayerControl control
	{
		get 
		{
			if(_control == null)
			{
				_control = GetComponent<PlayerControl>();
			}
			
			return _control;
		}
	}
	
	///<summary>
	///This character's control input.
	///</summary>
	private CharacterInput input
	{
		get { return control.input; }
	}
	
	/// <summary>
	/// Attacks need a weapon, no attack already running, no transition in progress, and a weapon
	/// that can fire.
	/// </summary>
	private bool canAttack
	{
		get 
		{ 
			return currentWeapon != null && !attacking && 
				!togglingWeapon && !togglingReadiness && 
				currentWeapon.canFire;
		}
	}
	
	public void OnPlayerControlToggled(PlayerControlMode mode)
	{
		if(this.currentWeapon != null)
		{
			this.SetWeaponReadiness(WeaponReadyState.lowered);
		}
	}
	
	void Start()
	{
		// Start needs an object tagged CameraSystem; the camera offsets set later for strafe mode
		// go to its ThirdPersonCamera.
		this.cameraScript = GameObject.FindWithTag(
			"CameraSystem").GetComponent<ThirdPersonCamera>();
		
		// The first weapon becomes current but is not drawn or raised here.
		if(weapons.Count > 0)
		{
			currentWeapon = weapons[0];
		}
	
		this.animProps = GetComponentInChildren<AnimationProperties>();
		this.anim = GetComponentInChildren<Animation>();
		
		switchClip = ManagedAudio.GetClip("player_switch_weapon");
		outClip = ManagedAudio.GetClip("player_outofbullets");
		
		foreach(PlayerWeapon p in weapons)
		{
			keys.Add(p, "Weapon" + p.selectionKey);
		}
	}
	
	private void Update()
	{
		if(input.GetButtonDown("ToggleWeaponReadiness"))
		{
			ToggleWeaponReadiness();
		}
		else 
		{
			CheckSelectWeapon();
		}
		
		CheckStrafe();
	}
	
	private void CheckStrafe()
	{
		if(this.weaponState == WeaponReadyState.raised &&
			this.currentLookMode == WeaponLookMode.strafe)
		{
			character.movementAnimation.allowStrafe = true;
		}
		else
		{
			character.movementAnimation.allowStrafe = false;
		}
	}
	
	private void CheckSelectWeapon()
	{
		foreach (PlayerWeapon w in weapons)
		{
			// Indexing throws for any weapon added to the list after Start, since the key map is
			// built only there.
			string key = keys[w];
			
			// If two keys are pressed in one frame, the first SelectWeapon usually sets
			// togglingWeapon at once, so the second is ignored.
			if (input.GetButtonDown(key))
			{
				SelectWeapon(w);
			}
		}
		
		float scrollDelta = input.GetAxis("Mouse ScrollWheel");
		
		// Scroll switching is gated by scrollwheelTimer, which is restarted with 0.5 after each
		// switch.
		if(Mathf.Abs(scrollDelta) > 0 && scrollwheelTimer == false)
		{
			ToggleWeapon();
			scrollwheelTimer = new Timer(0.5f);
		}
	}

    void ToggleWeapon()
    {
		if(! control.allowWeaponSelect)
		{
			return;
		}
	
		if(togglingWeapon || weapons.Count == 0) return;
		
		if(switchClip != null)
			switchClip.PlayOnce(transform.position);
		
		// The weapon after the one held, however it was selected; this wraps to the first after the last.
		weaponIndex = weapons.IndexOf(currentWeapon) + 1;
		// With three weapons and index 2 held, 3 % 3 gives 0. A current weapon that is missing
		// from the list gives IndexOf -1, which also gives 0.
		weaponIndex = weaponIndex % weapons.Count;

		SelectWeapon(weapons[weaponIndex]);
    }

	void ToggleWeaponReadiness()
	{
		if(! control.allowWeaponSelect)
		{
			return;
		}
	
		WeaponReadyState s = weaponReadyState;
		s = Arrays.CycleEnum(s);
	
		SetWeaponReadiness(s);
	}
	
	public WeaponReadyState readyState 
	{
		get { return this.weaponReadyState; }
	}
	
	public void ForceWeaponReadiness(WeaponReadyState state)
	{
		// Requests made during a transition are dropped, not queued.
		if(this.togglingWeapon || this.togglingReadiness)
		{
			return;
		}
		
		SetWeaponReadiness(state);
	}
	
	// Raise / lower weapons
	Coroutine SetWeaponReadiness(WeaponReadyState state)
	{
		if(! control.allowWeaponSelect)
		{
			return null;
		}
	
		// The string form of StartCoroutine is used with the state as its argument.
		return StartCoroutine("SetWeaponReadinessImpl", state);
	}
	
	System.Collections.IEnumerator SetWeaponReadinessImpl(WeaponReadyState state)
	{
		while(togglingReadiness || togglingWeapon)
		{
			yield return null;
		}
		
		// With no weapon there is nothing to raise or lower.
		if(currentWeapon == null)
		{
			yield break;
		}
		
		// These permissions are turned back on only after the 0.5 second hold at the end.
		control.allowCharacterSwitch.Off(this);
		control.allowZoom.Off(this);
		
		// Set before any work begins, so selection, forced readiness and attacks are blocked until
		// the hold ends.
		togglingReadiness = true;
		
		hud.UpdateHolstered(control.status.character, currentWeapon, 
			state == WeaponReadyState.lowered);
			
		if(control.playerControlMode == PlayerControlMode.player)
		{
			// The crosshair alpha is 0 when lowered and 1 when raised.
			hud.SetCrosshair(currentWeapon.crosshair,
				state == WeaponReadyState.lowered ? 0 : 1);
		}
		
		FadeOutCurrentAnimation();
	
		string nextAnim = string.Empty;
		bool useFixedTime = false;
		
		if(state == WeaponReadyState.lowered)
		{
			nextAnim = currentWeapon.loweredAnimation;
			currentWeapon.LowerWeapon();
			currentWeapon.OnLowerWeapon();
		}
		else if(state == WeaponReadyState.raised)
		{
			nextAnim = currentWeapon.raisedAnimation;
			useFixedTime = currentWeapon.useFixedTimeForWeaponRaise;
			currentWeapon.RaiseWeapon();
			currentWeapon.OnRaiseWeapon();
		}
		
		AnimationState animState = anim[nextAnim];
		
		if(animState != null && !string.IsNullOrEmpty(nextAnim))
		{
			// Time is reset and speed forced positive, so the clip plays forward from its start
			// even after a reversed holster.
			animState.normalizedTime = 0;
			animState.normalizedSpeed = Mathf.Abs(animState.normalizedSpeed);
			
			// Raising with fixed time fades in over 0.1; every other case uses the per-animation
			// fade time from AnimationProperties.
			anim.CrossFade(nextAnim, useFixedTime ? 
				0.1f : animProps.GetFadeInTime(nextAnim));

			currentAnimation = nextAnim;
		}
		
		// Stored before the look mode and animation mode are read below, so both reflect the new
		// state.
		this.weaponReadyState = state;
		
		torsoControl.SetTargetMode(currentWeapon, this.currentLookMode);
	
		if(control.playerControlMode == PlayerControlMode.player)
		{
			// Strafe raises and offsets the camera by 0.5; other modes reset both to 0.
			if(this.currentLookMode == WeaponLookMode.strafe)
			{
				cameraScript.extraHeight = 0.5f;
				cameraScript.horizontalOffset = 0.5f;
			}
			else
			{
				cameraScript.extraHeight = 0.0f;
				cameraScript.horizontalOffset = 0.0f;
			}
		}
		
		character.movementAnimations.currentMode = 
			this.currentAnimationMode;
			
		yield return new WaitForSeconds(0.5f);
		
		togglingReadiness = false;
		
		control.allowCharacterSwitch.On(this);
		control.allowZoom.On(this);
	}
	
	/// <summary>
	/// None without a weapon, the raised mode when raised, and the lowered mode in any other state.
	/// </summary>
	public CharacterAnimationSets.AnimationMode currentAnimationMode 
	{
		get 
		{
			var mode = CharacterAnimationSets.AnimationMode.none;
			
			if(currentWeapon != null)
			{
				if(this.weaponReadyState == WeaponReadyState.raised)
				{
					mode = currentWeapon.raisedAnimationMode;
				}
				else if(this.weaponReadyState == WeaponReadyState.lowered)
				{
					mode = currentWeapon.loweredAnimationMode;
				}
				else
				{
					mode = currentWeapon.loweredAnimationMode;
				}
			}
			
			return mode;
		}
	}
	
	/// <summary>
	/// The weapon's own look mode applies only while raised; in every other case it is free.
	/// </summary>
	public WeaponLookMode currentLookMode
	{
		get 
		{
			if(currentWeapon != null)
			{
				if(this.weaponReadyState == WeaponReadyState.raised)
				{
					return currentWeapon.weaponLookMode;
				}
				else if(this.weaponReadyState == WeaponReadyState.lowered)
				{
					return WeaponLookMode.free;
				}
				else
				{
					return WeaponLookMode.free;
				}
			}
			else
			{
				return WeaponLookMode.free;
			}
		}
	}

    // Changing weapon / draw state
    public void SelectWeapon(PlayerWeapon wp)
    {
		if(this.togglingWeapon || !control.allowWeaponSelect || 
			this.togglingReadiness)
		{
			return;
		}
		
		// Choosing the weapon already held toggles its readiness instead of reselecting it.
		if(this.currentWeapon == wp)
		{
			ToggleWeaponReadiness();
		}
		else
		{
        	StartCoroutine("DoSelectWeapon", wp);
		}
    }

    System.Collections.IEnumerator DoSelectWeapon(PlayerWeapon wp)
    {
		while(this.togglingReadiness || this.togglingWeapon)
		{
			yield return null;
		}
		
		// When no wait is needed this is set in the same call as StartCoroutine, so it blocks
		// other requests immediately.
		togglingWeapon = true;
		// ShowWeapon reads selectingWeapon, not currentWeapon.
		selectingWeapon = wp;		
		
		if(currentWeapon != null)
		{
			currentWeapon.OnHolsterWeapon();
			currentWeapon.OnLowerWeapon();
		}
		
		yield return StartCoroutine("HolsterWeapon");
		FadeOutCurrentAnimation();
		
		anim.CrossFade("idle", animProps.GetFadeInTime("idle"));

		// Hiding runs before currentWeapon is replaced, so it is the old weapon's graphic that is
		// hidden.
		HideWeapon();
		currentWeapon = wp;
		
		yield return StartCoroutine("DrawWeapon", wp);	

		ShowWeapon();
		
		if(control.playerControlMode == PlayerControlMode.player)
		{
			hud.SetCrosshair(currentWeapon.crosshair, 
				currentWeapon.crosshair == null ? 0 : 1);
		}
		
		hud.UpdateWeapon(control.status.character, wp);
		
		currentWeapon.OnDrawWeapon();

		// togglingWeapon is still true here, so the readiness coroutine waits until the flag
		// clears below, then raises the new weapon.
		SetWeaponReadiness(WeaponReadyState.raised);
	
		ShowWeapon();

		togglingWeapon = false;
    }
	
	///<summary>
	///Coroutine to put away the current weapon.
	///Call this before switching weapons.
	///</summary>
	System.Collections.IEnumerator HolsterWeapon()
	{
		if(currentWeapon == null) 
		{
			yield break;
		}
		
		control.allowCharacterSwitch.Off(this);
		control.allowZoom.Off(this);
		
		FadeOutCurrentAnimation();
		
		currentWeapon.LowerWeapon();

		string holsterAnim = currentWeapon.holsterAnimation;

		if (holsterAnim != string.Empty)
		{
			AnimationState animState = anim[holsterAnim];
			
			if(animState != null)
			{
				animState.normalizedTime = 1;
				// The holster plays the draw motion backwards: it starts at time 1 with a negative
				// speed, and the loop waits until the time reaches 0.
				animState.normalizedSpeed = Mathf.Abs(animState.normalizedSpeed) * -1;
			
				anim.CrossFade(holsterAnim, animProps.GetFadeInTime(holsterAnim));
				currentAnimation = holsterAnim;
				
				while(animState.normalizedTime > 0)
				{
					yield return null;
				}
			}
			else 
				yield return null;
		}
		else
		{
				FadeOutCurrentAnimation();
		}
		
		control.allowCharacterSwitch.On(this);
		control.allowZoom.On(this);
	}
	
	///<summary>
	///Coroutine to draw a weapon.
	///Call this when switching weapons.
	///</summary>
	System.Collections.IEnumerator DrawWeapon(PlayerWeapon wp)
	{
		FadeOutCurrentAnimation();
		
		control.allowCharacterSwitch.Off(this);
		control.allowZoom.Off(this);
		
		string drawAnim = wp.drawAnimation;

		if (drawAnim != string.Empty)
		{
			AnimationState animState = anim[drawAnim];
			
			if(animState != null)
			{
				animState.normalizedTime = 0;
				animState.normalizedSpeed = Mathf.Abs(animState.normalizedSpeed);
				// Blend to full weight instead of CrossFade, so other animations keep their
				// weights; the loop then waits for one full play.
				anim.Blend(drawAnim, 1.0F);
				currentAnimation = drawAnim;
				
				while(animState.normalizedTime < 1)
				{
					yield return null;
				}
			}
			else
				yield return null;
		}
		else
		{
			yield return null;
		}
		
		control.allowCharacterSwitch.On(this);
		control.allowZoom.On(this);
	}

	///<summary>
	///Blends the current animation to 0 (fade out)
	///</summary>
	private void FadeOutCurrentAnimation()
	{
		if (currentAnimation != string.Empty)
		{
			anim.Blend(currentAnimation, 0.0f);
		}
	}
	
    void HideWeapon()
    {
        if (currentWeapon != null)
        {
			if(currentWeapon.graphic)
			{
            	currentWeapon.graphic.enabled = false;
			}
        }
    }
    
    void ShowWeapon()
    {
        if (selectingWeapon != null)
        {
			if(selectingWeapon.graphic)
			{
				selectingWeapon.graphic.enabled = true;
			}
        }
    }
	
	bool attacking = false;
	
	public void Attack()
	{ 
		if (currentWeapon == null)
		{
			return;
		}
		
		if(weaponReadyState == WeaponReadyState.raised)
		{
			// When the weapon is out of ammunition the clip plays once, until CeaseFire resets
			// notPlayingClip. The first weapon is then selected.
			if(currentWeapon.useAmmunition && currentWeapon.ammunition <= 0 && 
				outClip != null && notPlayingClip)
			{
				outClip.PlayOnce(transform.position);
				notPlayingClip = false;
				
				if(! control.allowWeaponSelect)
				{
					return;
				}
				
				this.weaponIndex = 0;
				SelectWeapon(weapons[weaponIndex]);
				
			}
			
			if(canAttack)
			{
				StartCoroutine(AttackImpl());
			}
		}
		else if (weaponReadyState == WeaponReadyState.lowered)
		{
			// Attacking with a lowered weapon toggles readiness instead of attacking.
			ToggleWeaponReadiness();
		}
	}
	
	
	System.Collections.IEnumerator AttackImpl()
	{
		// The loop always runs at least once and repeats while the held weapon has chainAttack
		// set.
		bool chainAttack = true;
		
		while(chainAttack)
		{
			attacking = true;
			
			// Each read advances the weapon's animation index, so it is read exactly once per
			// pass.
			var attackAnim = 
				currentWeapon.currentAttackAnim;
			
			AnimationState state = anim[attackAnim];
			
			// The weapon is captured so that a switch during the attack still finishes on this
			// weapon.
			var pw = currentWeapon;
			if(pw.canFire)
			{
				pw.OnAttackStarted();
				
				// Waits for the weapon's fire coroutine before starting the animation.
				yield return pw.Fire();
				
				if(state != null)
				{
					state.normalizedTime = 0;
					anim.Blend(attackAnim, 1.0F);
					
					// Waits first for the blend to give the clip weight, then until it finishes,
					// fades out or is disabled.
					while (state.weight == 0)
					{
						yield return null;
					}
						
					while(state.normalizedTime < 1 && 
						state.weight > 0 && state.enabled == true)
					{
						yield return null;
					}
				}
				
				pw.OnAttackFinished();
				
				anim.Blend(attackAnim, 0.0F);
			}
				
			yield return null;
			
			attacking = false;
			
			if(this.currentWeapon == pw)
			{
				chainAttack = pw.chainAttack;
			}
		}
	}
	
	///<summary>
	///Stops firing the current weapon.
	///</summary>
	public void CeaseFire()
	{
		// Resetting notPlayingClip lets the out-of-ammunition clip play again on the next attack.
		if(currentWeapon != null)
		{
			currentWeapon.CeaseFire();
			notPlayingClip = true;
		}
	}
	
	public void PlayHolsterWeaponSound()
	{
		if(holsterSounds.Length > 0)
		{
			var clip = Arrays.PickRandom(holsterSounds).ToString();
			ManagedAudio.GetClip(clip).PlayOnce(
				this.currentWeapon.transform.position);
		}
	}
	
	public void PlayDrawWeaponSound()
	{
		// Draw sounds are skipped for AI control; holster sounds play for any control mode.
		if(control.playerControlMode == PlayerControlMode.ai)
		{
			return;
		}
	
		if(drawSounds.Length > 0)
		{
			var clip = Arrays.PickRandom(drawSounds).ToString();
			ManagedAudio.GetClip(clip).PlayOnce(
				this.currentWeapon.transform.position);
		}
	}
	
	private void SendToWeapon(string message)
	{
		if(this.currentWeapon != null)
		{
			// DontRequireReceiver means no error is raised when the weapon has no matching method.
			this.currentWeapon.SendMessage(message, 
				SendMessageOptions.DontRequireReceiver);
		}
	}
}
