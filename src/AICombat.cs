/*
 * Base component for AI combat that caches the sibling AIObject and tracks two flags, taking a hit
 * and incapacitated, each driven by a coroutine started by name. It also declares the abstract
 * fight-control coroutines that subclasses implement. TakeHit first makes the AI's eyes acquire or
 * switch to the hitter's PlayerEyesAndRange, then plays one hit reaction unless one is already
 * running. Callers can yield the returned Coroutines to wait until the incapacitation or the hit
 * reaction ends.
 */
using UnityEngine;
using System.Collections;

public abstract class AICombat : MonoBehaviour {
	AIObject _ai;
	protected AIObject ai {
		get {
			if(_ai == null) {
				_ai = GetComponent<AIObject>();
			}
			return _ai;
		}
	}
	
	
	
	
	
	//
	// State
	//
	
	protected bool _takingHit;
	protected bool _incapacitated;
	
	
	
	public bool takingHit {
		get {
			return _takingHit;
		}
	}
	public bool incapacitated {
		get {
			return _incapacitated;
		}
		protected set {
			_incapacitated = value;
		}
	}
	
	
	/// <summary>
	/// Stopping by name before restarting means a new call replaces the running timer, so the flag
	/// lasts for duration from the latest call rather than from the first.
	/// </summary>
	public Coroutine Incapacitate(float duration) {
		StopCoroutine("DoIncapacitate");
		return StartCoroutine("DoIncapacitate", duration);
	}
	
	/// <summary>
	/// Returns null when not incapacitated, so yielding the result waits only one frame; otherwise
	/// the coroutine ends on the frame the flag clears.
	/// </summary>
	public Coroutine WhileIncapacitated() {
		if(!_incapacitated) {
			return null;
		}
		return StartCoroutine("WaitWhileIncapacitated");
	}
	
	IEnumerator WaitWhileIncapacitated() {
		while(_incapacitated) {
			yield return null;
		}
	}
	
	IEnumerator DoIncapacitate(float duration) {
		_incapacitated = true;
		Timer timer = new Timer(duration);
		while(timer) {
			yield return null;
		}
		_incapacitated = false;
	}
	
	
	
	
	
	

	
	//
	// CONTROL FUNCTIONS
	//
	
	public abstract Coroutine StartFighting(Navigator target);
	public abstract Coroutine StopFighting();
	public abstract Coroutine InterruptFighting();
	public abstract Coroutine ResumeFighting();
	
	
	
	
	
	
	
	
	
	
	//
	// HEAVY HIT
	//
	
	public string[] hitAnimations = new string[] { "gethit1", "gethit2" };
	public string[] movingHitAnimations = new string[] { "gethit1_moving" };
	public float waitAfterHit = 0.3f;
	public virtual Coroutine TakeHit(DamageData damageData) {
		
		if(damageData.culprit != null && damageData.culprit != null) {
			PlayerEyesAndRange targetEyes = Hierarchy.GetComponentInParents<PlayerEyesAndRange>(damageData.culprit.transform);
			if(targetEyes != null) {
				// Only a different attacker causes a view change; with an existing target it goes
				// through OnEnterNewView, otherwise through OnEnterView.
				if(ai.currentTargetEyes == null || ai.currentTargetEyes != targetEyes) {
					if(ai.currentTarget != null && ai.currentTargetEyes != targetEyes) {
						ai.eyes.OnEnterNewView(targetEyes);
					} else {
						ai.eyes.OnEnterView(targetEyes);
					}
				}
			}
		}

		// While a hit reaction is running, further hits still update the target but start no new
		// reaction and return null.
		if(!takingHit) {
			StopCoroutine("DoTakeHit");
			return StartCoroutine("DoTakeHit");
		}
		return null;
	}
	public virtual IEnumerator DoTakeHit() {
		_takingHit = true;
		
		// Walking or running picks from movingHitAnimations; any other move type picks from
		// hitAnimations.
		bool moving = ai.movement.moveType == AIMoveType.walk || ai.movement.moveType == AIMoveType.run;
		string[] hitAnims = moving ? movingHitAnimations : hitAnimations;
		string hitAnim = Arrays.PickRandom(hitAnims);
		AnimationState anis = ai.anim != null ? ai.anim[hitAnim] : null;
		if(anis != null) {
			anis.normalizedTime = 0;
			ai.anim.Blend(hitAnim, 1);
			// Waits until the blended clip reaches its end; if the Animation has no clip by that
			// name, this is skipped and only the waitAfterHit delay passes before the flag clears.
			while(anis.normalizedTime < 1) {
				yield return null;
			}
		}
		if(ai.anim != null) {
			ai.anim.Blend(hitAnim, 0);
		}
		
		yield return new WaitForSeconds(waitAfterHit);
		
		_takingHit = false;
	}
}
