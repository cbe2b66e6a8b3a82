/*
 * The asleep state for an AI: entering it freezes movement if there is any, turns its eyes off and
 * hides every renderer, and leaving does nothing.
 */
using UnityEngine;

 
public class AIAsleep : MonoBehaviour, AIStateScript {
	
	
	private AIObject ai;
	
	public AIState implementsState {
		get {
			return AIState.asleep;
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
			r.enabled = false;
		}
	}
	
	public void Exit () {
	}
	
}
