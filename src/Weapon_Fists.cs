/*
 * Melee weapon that runs a punch combo. OnAttackStarted blocks further firing and player input,
 * starts watching for a follow-up Attack press and turns the player toward the best melee target;
 * OnAttackFinished gives input back. DoFire only restarts the combo reset timer and makes noise,
 * and CeaseFire sends attackAnimIndex back to 0 once that timer is no longer running. Each hit
 * slows time briefly through TimeManager.
 */
using UnityEngine;
using System.Collections;

public class Weapon_Fists : PlayerWeapon {
	
	// CombatColliders that represent our hands
	public CombatCollider fistRight;
	public CombatCollider fistLeft;

	// time after which our attacks go back to start
	public float attackResetTime = 1.0f;
	/// <summary>
	/// Stays null until the first punch.
	/// </summary>
	private Timer resetTimer = null;
	
	public PlayerMeleeTargeting meleeTargeting;

	public float stepSize = 1.0f;
	public float smallStepSize = 0.6f;
	public float stepDuration = 0.15f;

	public string[] fireSounds = {
		"fight_swoosh_1",
		"fight_swoosh_2",
		"fight_swoosh_3",
		"fight_swoosh_4",
	};

	private ManagedClip swooshClip;

	private Transform _playerTrans = null;

	private Transform playerTrans {
		get {
			if (_playerTrans == null) { _playerTrans = Hierarchy.GetComponentInParents<Player>(transform).transform; }
			return _playerTrans;
		}
	}

	public override void OnRaiseWeapon() {
		meleeTargeting.StartTargeting();
	}

	public override void OnLowerWeapon() {
		meleeTargeting.StopTargeting();
	}

	private NoiseSource noise;

	void Start() {
		noise = GetComponent<NoiseSource>();

		// Collision stuff
		SetUnlethalLeft();
		// Both fists start out unable to deal damage.
		SetUnlethalRight();
	}
	
	protected override IEnumerator DoFire() {
		resetTimer = new Timer(attackResetTime);
		
		if (noise != null) {
			noise.MakeNoise();
		}
		
		yield return null;
	}

	// --- Collision stuff
	private void SetLethalLeft() {
		fistLeft.SetLethal();
	}
	
	private void SetUnlethalLeft() {
		fistLeft.SetUnlethal();
	}

	private void SetLethalRight() {
		fistRight.SetLethal();
	}
	
	private void SetUnlethalRight() {
		fistRight.SetUnlethal();
	}
	// ---

	public override void OnAttackStarted() {
		base.OnAttackStarted();

		canFire = false;
		firing = true;
		chainAttack = false;

		// Restarting keeps a single input watcher per attack.
		StopCoroutine("MonitorInput");
		StartCoroutine("MonitorInput");

		// Keyed by this weapon; OnAttackFinished turns input back on with the same key.
		owner.allowInput.Off(this);

		Transform target = meleeTargeting.bestTarget;
		if (target != null) {
			StopCoroutine("RotateToTarget");
			StartCoroutine("RotateToTarget", target);
		}
	}

	private void PlaySwooshSound() {
		swooshClip = ManagedAudio.GetClip(fireSounds.PickRandom());
		
		if (swooshClip != null) {
			swooshClip.PlayOnce(transform.position);
		}
	}

	IEnumerator MonitorInput() {
		// Waits one frame before polling, so a press read in the frame the coroutine started is
		// not taken as a chain request.
		yield return null;

		while (firing) {
			if (Input.GetButtonDown("Attack")) {
				chainAttack = true;

				break; // from while
			}
			
			yield return null;
		}
	}

	// Smoothly turns the player to face the target
	IEnumerator RotateToTarget(Transform target) {
		Vector3 toTarget = (target.position - playerTrans.position).FlattenY().normalized;
		Vector3 forward = playerTrans.forward;

		Timer timer = new Timer(0.1f, true);

		while (timer) {
			playerTrans.forward = Vector3.Slerp(forward, toTarget, timer.progress);
			yield return null;
		}

		// Snaps to the exact direction, since the last interpolated frame may fall short of it.
		playerTrans.forward = toTarget;
	}

	public override void DoDamage(CharacterStatus stat) {
		// Call base method to avoid sound not playing
		base.DoDamage(stat);

		StopCoroutine("TimeFreeze");
		StartCoroutine("TimeFreeze");
	}

	IEnumerator TimeFreeze() {
		// Stopping the coroutine skips its final removal, so any modifier left by an interrupted
		// run is cleared first.
		TimeManager.RemoveTimeModifier(this);
		TimeManager.AddTimeModifier(this, 0.4f);

		Timer timer = new Timer(0.1f, true);

		while (timer) {
			yield return null;
		}

		TimeManager.RemoveTimeModifier(this);
	}

	private bool stepping = false;
	
	private void StepForward() {
		// stepping is only cleared in OnAttackFinished, so each attack gets one full step at most.
		if (stepping) { return; } // No queueing!
		stepping = true;

		StopCoroutine("PushAhead");
		StartCoroutine("PushAhead", stepSize);
	}

	private void SmallStepForward() {
		// Unlike StepForward, this does not set stepping itself; PushAhead sets it once started.
		if (stepping) { return; }

		StopCoroutine("PushAhead");
		StartCoroutine("PushAhead", smallStepSize);
	}

	IEnumerator PushAhead(float stepsize) {
		stepping = true;

		Timer timer = new Timer(stepDuration, true);

		while (timer) {
			// Spreads the step over its duration: stepSize 1 over 0.15 seconds at 0.01 second
			// frames moves about 0.067 per frame, about 1 unit over 15 frames.
			owner.ForceMove(owner.transform.forward * stepsize * Time.deltaTime / stepDuration);

			yield return null;
		}
	}

	public override void OnAttackFinished ()
	{
		// Clearing firing also ends the MonitorInput loop.
		firing = false;
		owner.allowInput.On(this);
		stepping = false;
	}

	public override void CeaseFire() {
		// Let the base finish this request
		base.CeaseFire();

		// Do we need to reset our attack index? (No punch yet, or the reset time has passed.)
		if (!resetTimer) {
			attackAnimIndex = 0;
		}

		// Return control to player
		if (!firing) { canFire = true; }
	}
}
