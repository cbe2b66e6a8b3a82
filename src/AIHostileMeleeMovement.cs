/*
 * Drives a melee AI while it is hostile. Enter starts Run, which focuses on the target and chases
 * it to meleeRange. After the chase, Run either freezes and waits while the target's eyes are
 * inactive, or fights until melee contact ends and the AI is no longer incapacitated.
 * MonitorTarget runs alongside and interrupts the chase when the AI's target navigator stops
 * matching the one recorded in tgt. Exit stops all coroutines, clears tgt and restarts
 * MonitorTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIHostileMeleeMovement : MonoBehaviour, AIStateScript
{
	public float meleeRange = 0.0f;
	
	private float combatRange = 0.0f;
	
	private AIObject		ai;
	
	public bool			movementEnabled = true;
	
	public bool			hitting = false;
	
	/// <summary>
	/// Set only while SetMeleeTarget is being awaited and null otherwise, so MonitorTarget cannot
	/// interrupt outside a chase.
	/// </summary>
	private Navigator	tgt			= null;
	
	public bool			fadeAnimation = false;
	
	public  AIState     implementsState
	{
		get { return AIState.hostile; }
	}
	
	private void Awake()
	{
		ai				= GetComponent<AIObject>();
		
		StartCoroutine("MonitorTarget");
	}
	
	private IEnumerator WhileNotInvisible()
	{
		while(ai.currentTargetEyes.isActive)
		{
			yield return null;
		}
		
		ai.movement.Freeze();
	}
	
	/// <summary>
	/// Started in Awake and again after Exit stops the coroutines, so it runs in every state; it
	/// interrupts the chase whenever the AI's target changes mid-approach.
	/// </summary>
	private IEnumerator MonitorTarget()
	{
		while(true)
		{
			if (ai.targetNavigator != tgt && tgt != null)
			{
				ai.movement.Interrupt();
			}
			
			yield return null;
		}
	}
	
	private IEnumerator Run()
	{
		while(true)
		{
			ai.navigation.FocusOn(ai.targetNavigator.connectedGameObject);
			// Started for each chase and stopped right after it, so the freeze only fires if the
			// target's eyes go inactive mid-approach.
			StartCoroutine("WhileNotInvisible");
			
			if (movementEnabled)
			{
				tgt = ai.targetNavigator;
				yield return ai.movement.SetMeleeTarget(ai.targetNavigator, meleeRange, AIMoveType.run);
				tgt = null;
			}
			
			StopCoroutine("WhileNotInvisible");
			
			// Inactive eyes make the AI stand still until they are active again; the outer loop
			// then restarts the chase from the top.
			if (!ai.currentTargetEyes.isActive)
			{
				ai.movement.Freeze();
				ai.navigation.FocusOff();
				
				while(!ai.currentTargetEyes.isActive)
				{
					yield return null;
				}
			}
			else
			{
				ai.combat.StartFighting(ai.targetNavigator);
				yield return ai.movement.WhileInMelee(ai.targetNavigator, 0.0f);
				yield return ai.combat.WhileIncapacitated();
				ai.combat.StopFighting();
			}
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
		tgt = null;
		StartCoroutine("MonitorTarget");
		ai.navigation.FocusOff();
	}
}
