/*
 * The dead state for an AI. Enter stops movement, sight and navigation, sends AttackerDied to the
 * current target, broadcasts PlayDeathSound and picks a random death animation. If an Animation
 * exists it starts AnimateVanish; otherwise the object is destroyed at once. AnimateVanish waits
 * until the clip is half played and removes every collider in the hierarchy. It then either builds
 * a ragdoll aligned to ragroot or waits timeBeforeFade seconds, and finally destroys the object.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
 
public class AIDead : MonoBehaviour, AIStateScript {
	
	private AIObject ai;
	
	public GameObject ragdoll;
	
	public Transform ragroot;
	
	public string[] deathAnimations = new string[] {"fall","death"};
	
	private string deathAnim = string.Empty;
	
	private ManagedClip snd_capture;
	
	public float timeBeforeFade = 5.0f;
	
	public AIState implementsState {
		get {
			return AIState.dead;
		}
	}
	
	void Awake () {
		ai = GetComponent<AIObject>();
	}
	
	public void Enter () {
		
		if(ai.movement != null) {
			ai.movement.Freeze();
		}
		ai.eyes.isActive = false;
		
		foreach(Renderer r in ai.renderers) {
			r.enabled = true;
		}
		
		if(ai.currentTarget != null) {
			ai.currentTarget.SendMessage("AttackerDied",ai,SendMessageOptions.DontRequireReceiver);
		}
		
		gameObject.BroadcastMessage("PlayDeathSound",SendMessageOptions.DontRequireReceiver);
		
		ai.navigation.FocusOff();
		
		ai.navigation.enabled = false;
		
		deathAnim = deathAnimations.PickRandom();
		
		
		if(ai.anim != null) {
			ai.anim.CrossFade(deathAnim,ai.props.GetFadeInTime(deathAnim));
			
			StartCoroutine(AnimateVanish());
			
		} else {
			Hierarchy.SafeDestroy(gameObject);
		}
	}
	
	
	
	IEnumerator TimeFreeze () {
		
		
		TimeManager.AddTimeModifier(this,0.1f);
		
		Timer timer = new Timer(0.5f,true);
		
		while(timer) {
			yield return null;
		}
		
		TimeManager.RemoveTimeModifier(this);
		
	}
	
	
	IEnumerator AnimateVanish () {
		// deathAnim must already be set by Enter, since the animation state is looked up by that
		// name.
		while(ai.anim[deathAnim].normalizedTime < 0.5f) {
			yield return null;
		}
		
		Collider[] cols = GetComponentsInChildren<Collider>();
		
		foreach(Collider c in cols) {
			Destroy(c);
		}
		
		if(ragdoll != null) {
			
			yield return Ragdoll.CreateAlignedRagdoll(ragroot.gameObject,ragdoll);
			
		} else {
			yield return new WaitForSeconds(timeBeforeFade);
		}
		
		Hierarchy.SafeDestroy(gameObject);
	}
	
	void OnSafeDestroy () {
		
	}
	
	public void Exit () {
	}
	
}
