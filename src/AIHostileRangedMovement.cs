/*
 * Drives a ranged AI while it is hostile. Each Run pass moves it to shootRange of the target, and
 * falls back to the closest reachable point if the destination is blocked. It then fires through
 * the machine-gun combat script while WhileAtRange, given timeBeforeRelocate, runs, and starts the
 * next pass.
 */
using UnityEngine;
using System.Collections;

public class AIHostileRangedMovement : MonoBehaviour, AIStateScript
{
	public float shootRange = 0.0f;
	
	public float timeBeforeRelocate = 5.0f;
	
	private AIObject		ai;
	
	private Navigator		target;
	
	public  AIState     implementsState
	{
		get { return AIState.hostile; }
	}
	
	private void Awake()
	{
		ai			= GetComponent<AIObject>();
	}
	
	private void Start()
	{
	}
	
	private IEnumerator Run()
	{
		while(true)
		{
			ai.navigation.FocusOff();
			
			yield return ai.movement.SetRangedTarget(ai.targetNavigator, shootRange, AIMoveType.run);
			
			bool	closeEnoughToFire = true;
			if (ai.navigation.destinationBlocked)
			{
				yield return ai.movement.SetClosestTarget(ai.targetNavigator, 100.0f, AIMoveType.run, true);
				closeEnoughToFire = false;
			}
			
			// Throws InvalidCastException unless ai.combat is an AIMachineGunCombat. A blocked
			// route sets doLuckyShot, which lets Hitting skip its range wait; StopFighting clears
			// it again.
			AIMachineGunCombat combat = (AIMachineGunCombat) ai.combat;
			if (!closeEnoughToFire)
			{
				combat.doLuckyShot = true;
			}
			
			combat.StartFighting(ai.targetNavigator);
			
			ai.navigation.FocusOn(ai.targetNavigator.connectedGameObject);
			yield return ai.movement.WhileAtRange(ai.targetNavigator, timeBeforeRelocate);
			
			combat.StopFighting();
		}
	}
	
	public void Enter()
	{
		ai.eyes.isActive = false;
		
		foreach(Renderer r in ai.renderers)
		{
			r.enabled = true;
		}
		
		StartCoroutine("Run");
	}
	
	public void Exit()
	{
		ai.combat.StopFighting();
		
		StopAllCoroutines();
		ai.navigation.FocusOff();
	}
}
