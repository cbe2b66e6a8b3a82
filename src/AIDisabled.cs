/*
 * The disabled state: it shows renderers, freezes movement and blocks navigation rotation and
 * forces, and Exit lifts only the two navigation blocks.
 */
using UnityEngine;

 
public class AIDisabled : MonoBehaviour, AIStateScript {
	
	private AIObject ai;
	
	public AIState implementsState {
		get {
			return AIState.disabled;
		}
	}
	
	void Awake () {
		ai = GetComponent<AIObject>();
	}
	
	public void Enter () {
		
		foreach(Renderer r in ai.renderers) {
			r.enabled = true;
		}
		
		if(ai.movement != null) {
			ai.movement.Freeze();
		}
		
		ai.navigation.blockRotation = true;
		ai.navigation.blockForces = true;
	}
	
	public void Exit () {
		
		
		ai.navigation.blockRotation = false;
		ai.navigation.blockForces = false;
	}
	
}
