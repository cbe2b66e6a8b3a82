using UnityEngine;
using System.Collections;

/// <summary>
/// Implements firearm-specific functionality, including rate of fire and
/// aiming animations
/// </summary>
public class Weapon_Firearm : PlayerWeapon {
	// The way in which automatic-ness is handled is unique among PlayerWeapon
	// implementations.  We can manage it with a 'canFire' property on the weapon
	// class, and let the base class implement it's main loop.

	// Whether to use cheap animation-based aiming, or force the weapon's
	// rotation
	public bool useAnimationsForAiming = false;

	// May or may not be defined, depending on whether the firearm type uses
	// animations to aim or not
	public string aimUpAnimation = string.Empty;
	public string aimForwardAnimation = string.Empty;
	public string aimDownAnimation = string.Empty;

	public bool automatic = true;

	public float aimingAnimBlendFadeInTime = 0.2f;
	public float muzzleFlashTime = 0.1f;

	public int rateOfFire = 10;

	// Passed to the bullet spawner to indicate which layers should be left alone
	// when spawning bullet objects
	public LayerMask ignoreLayersForDamage;

	public bool allowFriendlyFire = false;

	public string[] fireSounds = {
		"player_weapon_pistol_fire_1",
		"player_weapon_pistol_fire_2",
		"player_weapon_pistol_fire_3",
		"player_weapon_pistol_fire_4",
	};

	public string fireAnimation = "fire1";

	// Damage multiplier for companions controlled by the AI
	private readonly float companionHandicap = 0.2f;

	// Referenced by children to orient appropriately, and spawn
	// muzzle flashes after firing
	public Renderer muzzleFlash;

	private float fireInterval;

	// The bullet effect that gets spawned.  This can be
	// parameratized at run-time, because it's ok to pass in a clone
	// of this
	public GameObject decal;

	public GameObject shotQuad;
	public GameObject bulletImpact;
	public GameObject hitEnemyImpact;
	public GameObject fireParticles;

	private ManagedClip fireClip;

	private NoiseSource noise;

	// This is the light we blink when firing
	private Light _muzzleFlashLight;

	private Light muzzleFlashLight
	{
		get {
			if (_muzzleFlashLight == null)
			{
				_muzzleFlashLight = muzzleFlash.GetComponentInChildren<Light>();
			}

			return _muzzleFlashLight;			
		}
	}
	
	private CharacterInputAI _aiInput = null;
	private CharacterInputAI aiInput {
		get {
			if (_aiInput == null) {
				_aiInput = Hierarchy.GetComponentInParents<CharacterInputAI>(transform);
			}
			return _aiInput;
		}
	}

	private Animation _anim = null;
	private Animation anim {
		get {
			if (_anim == null) { _anim = owner.character.weaponControl.anim; }
			return _anim;
		}
	}

	private PlayerTargeting playerTargeting = null;
	private AITargeting aiTargeting = null;
	
	public Targeting targeting {
		get {
			if (playerTargeting == null) {
				playerTargeting = Hierarchy.GetComponentInParents<PlayerTargeting>(transform);
			}
			if (aiTargeting == null) {
				aiTargeting = Hierarchy.GetComponentInParents<AITargeting>(transform);
			}

			// The active character aims with the player targeting, every other character with the
			// AI targeting; both lookups are cached after the first call.
			return aiInput.isActiveChar ? playerTargeting : aiTargeting as Targeting;
		}
	}
	
	public float damageAmount {
		get {
			// AI companions deal a fifth of the listed damage, e.g. 50 becomes 10.
			return playerControl.playerControlMode == PlayerControlMode.ai ? damage * companionHandicap : damage;
		}
	}

	void Start() {
		// Seconds between shots; rateOfFire 10 gives 0.1s. A rateOfFire of zero makes this
		// infinity, so the weapon would never re-arm.
		fireInterval = 1f / rateOfFire;
		noise = GetComponent<NoiseSource>();
	}

	protected override IEnumerator DoFire() {
		canFire = false;
		firing = true;

		Vector3 hitPos = targeting.GetTargetPosition();

		// A zero target position is treated as "no target"; firing flags are restored at once so
		// the base loop can try again next frame.
		if (hitPos == Vector3.zero) {
			// Not gonna do anything, so loop as if nothing actually happened.
			canFire = true;
			firing = false;
			yield break;
		}

		MachineGunTrail.Create(shotQuad, muzzle.position, hitPos);
		
		Instantiate(fireParticles, muzzle.position, muzzle.rotation);

		fireClip = ManagedAudio.GetClip(fireSounds.PickRandom());

		if (fireClip != null) {
			fireClip.PlayOnce(transform.position);
		}

		if (targeting.hasTarget) {
			RaycastHit hit = targeting.impactPoint;
			GameObject impact;

			// Hit.  Now attempt to damage whatever we hit.
			if (hit.collider != null &&
				((1 << hit.collider.gameObject.layer) & ignoreLayersForDamage.value) == 0) {
				// Enemy?
				CharacterStatus stat = Hierarchy.GetComponentInParents<CharacterStatus>(hit.collider.transform);

				// Enemies are always hit; players only when friendly fire is on. Anything else
				// just gets a surface impact.
				bool interactorHit = (stat != null && stat.interactorType == InteractorType.enemy) ||
									 (allowFriendlyFire && stat != null && stat.interactorType == InteractorType.player);

				if (interactorHit) {
					// No decal; you'll fall through floor
					stat.Damage(damageAmount, weaponType, hit.point, owner.gameObject);
					
					impact = (GameObject)Instantiate(hitEnemyImpact, hit.point, Quaternion.identity);
					impact.transform.up = hit.normal;
				}
				else {
					impact = (GameObject)Instantiate(bulletImpact, hit.point, Quaternion.identity);
					impact.transform.up = hit.normal;
				}
			}
		}

		MuzzleFlash();

		if (noise != null) {
			noise.MakeNoise();
		}

		// Holding here is what enforces the rate of fire, since canFire stays false until the wait
		// ends.
		yield return new WaitForSeconds(fireInterval);

		firing = false;

		// Semi-automatic weapons re-arm here only if the trigger was released meanwhile (CeaseFire
		// skips re-arming while firing), else in CeaseFire, so each trigger press fires once.
		if (automatic || !attacking) {
			canFire = true;
		}
	}

	public override void CeaseFire() {
		// Let the base finish this request
		base.CeaseFire();

		// Then manage whether we can fire or not
		if (!firing) { canFire = true; }
	}

	public override void OnRaiseWeapon() {
		base.OnRaiseWeapon();

		// Animation aiming is only used when the character is under direct control.
		if (useAnimationsForAiming && playerControl.playerControlMode == PlayerControlMode.player) {
			StartCoroutine(AimWeapon());
		}
	}

	// Crossfades between aiming animations with the current aim vector
	IEnumerator AimWeapon() {
		// Force
		anim.Play(aimUpAnimation);
		anim.Play(aimDownAnimation);

		Timer t = new Timer(aimingAnimBlendFadeInTime);

		// Weight 1 plays the up pose, 0 the down pose; the timer ramps both in over the fade-in
		// time.
		while (readyState == WeaponReadyState.raised) {
			float weight = GetWeight(0.5f, -1f);

			anim.Blend(aimUpAnimation, weight * t.progress, 0f);
			anim.Blend(aimDownAnimation, (1f - weight) * t.progress, 0f);

			yield return null;
		}

		anim.Stop(aimUpAnimation);
		anim.Stop(aimDownAnimation);
	}

	private float GetWeight(float topDot, float bottomDot) {
		float dot = GetLookDot();

		// Maps the dot product from [-1, 0.5] to [0, 1]; a dot of -0.25 gives 0.5, and values past
		// either end clamp.
		return Mathf.Clamp01((dot - bottomDot) / (topDot - bottomDot));
	}

	private float GetLookDot() {
		Vector3 dir = Camera.main.transform.forward;

		Vector3 characterUp = playerControl.trans.up;

		Debug.DrawRay(trans.position, characterUp, Color.red);
		Debug.DrawRay(trans.position, dir, Color.blue);

		// Cosine between the character's up axis and the camera view: positive when looking up,
		// negative when looking down.
		return Vector3.Dot(characterUp, dir);
	}

	void MuzzleFlash() {
		StartCoroutine("DoMuzzleFlash");
	}

	IEnumerator DoMuzzleFlash() {
		Timer timer = new Timer(muzzleFlashTime);

		muzzleFlash.enabled = true;
		muzzleFlashLight.enabled = true;

		while (timer) {
			// The light goes out halfway through the flash while the flash renderer stays on to
			// the end.
			if (timer.progress > 0.5f) {
				muzzleFlashLight.enabled = false;
			}

			yield return null;
		}

		muzzleFlash.enabled = false;
		muzzleFlashLight.enabled = false;
	}
}
