/*
 * Runs the melee attack loop. Unless combat is disabled or hitting is already set, StartFighting
 * starts Hitting, which plays a random attack animation to its end, pauses 0.2 seconds and repeats
 * until StopFighting sets interrupt. InterruptFighting starts a Dizzy spell of dizzyTime: it
 * incapacitates the AI, clears hitting and holds every wait in Hitting until it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIMeleeCombat : AICombat
{
	public GameObject weapon 						= null;
					
	private bool		hitting						= false;
	
	protected bool		dizzy						= false;
	private bool		interrupt					= false;
	
	public float		radius						= 0.15f;
	public float		height						= 0.85f;
	public float		dizzyTime					= 0.5f;
	
	public string[]		attackAnimations			= new string[] { "attack 1", "attack 2" };
	private string		lastAttackAnim				= string.Empty;
	
	public Vector3		capsuleCenter				= new Vector3(0.0f, 0.1f, 0.0f);
	
	public bool			combatEnabled				= true;
	
	private void Awake()
	{
	}
	
	public override Coroutine StartFighting(Navigator target)
	{
		if (!combatEnabled)
		{
			return null;
		}
		if (hitting)
		{
			return null;
		}
		
		interrupt = false;
		
		// A loop still running from an earlier fight (or one a dizzy spell left) ends here.
		StopCoroutine("Hitting");
		return StartCoroutine("Hitting");
	}
	
	public override Coroutine StopFighting()
	{
		if (ai.anim != null)
		{
			if (lastAttackAnim != string.Empty)
			{
				ai.anim.Blend(lastAttackAnim, 0.0f,  ai.props.GetFadeInTime(lastAttackAnim));
			}
			ai.anim.CrossFade("run", ai.props.GetFadeInTime("run"));
		}
		
		// The outer loop ends only after the current attack animation finishes, not immediately.
		interrupt = true;
		hitting = false;
		return null;
	}
	
	public override Coroutine InterruptFighting()
	{
		if (dizzy)
		{
			StopCoroutine("Dizzy");
		}
		
		// A call during a spell restarts it, so dizziness lasts dizzyTime from the latest
		// interrupt.
		return StartCoroutine("Dizzy", dizzyTime);
	}
	
	public override Coroutine ResumeFighting()
	{
		return null;
	}
	
	private IEnumerator Dizzy(float dizzyDuration)
	{
		Incapacitate(dizzyDuration);
		
		// Reaches SetUnlethal receivers on this object and its children, such as the
		// CombatCollider on each limb, so a staggered attacker's limbs stop dealing damage.
		BroadcastMessage("SetUnlethal");
		
		dizzy = true;
		hitting = false;
		
		yield return new WaitForSeconds(dizzyDuration);
		
		dizzy = false;
	}
	
	private IEnumerator Hitting()
	{
		hitting = true;
		
		while(dizzy)
		{
			yield return null;
		}
		
		while (!interrupt)
		{
			while(dizzy)
			{
				yield return null;
			}
			
			string attackAnim = Arrays.PickRandom(attackAnimations);
			lastAttackAnim = attackAnim;
			
			// Rewinds the clip so the wait for its end starts from zero, even if the same attack
			// was picked last time.
			ai.anim[attackAnim].normalizedTime = 0.0f;
			ai.anim.CrossFade(attackAnim, ai.props.GetFadeInTime(attackAnim));
			
			while(ai.anim[attackAnim].normalizedTime < 1.0f && !dizzy)
			{
				yield return null;
			}
			
			while(dizzy)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		hitting = false;
	}
}
