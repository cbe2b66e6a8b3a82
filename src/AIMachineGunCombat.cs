/*
 * StartFighting is guarded by the hitting flag. It focuses on the target, plays an attack voice
 * line when an EnemyBattleChatter is tagged, and starts Hitting. StopFighting clears hitting and
 * doLuckyShot and stops the loop. Shoot reports a would-be hit on another enemy through
 * hitFriendly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Machine-gun combat: fires salvos of shotsPerSalvo shots with random pauses in between, and
/// aborts a salvo when a shot would hit another enemy.
/// </summary>
public class AIMachineGunCombat : AICombat
{
	private AIAim		aim;
	
	public  GameObject	shotQuad;
	public	GameObject	impact				= null; // impact quad object prefab
	
	private bool		hitting				= false;
	public  float		timeBeforeFirstShot	= 0.3f;
	public	float		shotDuration		= 0.5f;
	
	public	float		reloadTime			= 3.0f;
	public	float		salvoIntervalTime	= 0.1f;
	
	public	float		shootFromRange		= 60.0f;
	
	public	float		damage				= 4.0f;
	
	public	int			shotsPerSalvo		= 5;
	
	public	string[]	fireSounds;
	
	private bool		_doLuckyShot		= false;
	
	private BulletImpact	bulletImpact	= null;
	
	public bool	doLuckyShot
	{
		get { return _doLuckyShot; }
		set { _doLuckyShot = value; }
	}
	
	private void Awake()
	{
		aim			= GetComponent<AIAim>();
		bulletImpact	= GetComponent<BulletImpact>();
	}
	
	public override Coroutine StartFighting(Navigator target)
	{
		// A call while already fighting returns null and starts no second loop.
		if (hitting)
		{
			return null;
		}

		hitting = true;
		
		ai.navigation.FocusOn(ai.currentTarget);
		
		EnemyBattleChatter enemyBattleChatter = Hierarchy.GetComponentWithTag<EnemyBattleChatter>("EnemyBattleChatter");
		if (enemyBattleChatter != null)
		{
			ai.voice.PlayVoice(enemyBattleChatter.GetAttack());
		}
		
		return StartCoroutine("Hitting");
	}
	
	public override Coroutine StopFighting()
	{
		if (ai.anim != null)
		{
			ai.anim.Blend("attack", 0.0f, ai.props.GetFadeInTime("attack"));
		}
		hitting = false;
		doLuckyShot = false;
		
		ai.navigation.FocusOff();
		
		StopCoroutine("Hitting");
		return null;
	}
	
	public override Coroutine InterruptFighting()
	{
		return null;
	}
	
	public override Coroutine ResumeFighting()
	{
		return null;
	}
	
	private void Shoot()
	{
		if (ai.state == AIState.dead)
		{
			return;
		}
		
		hitFriendly = false;
		
		Vector3			aimFrom, aimAt;
		Collider		hitCollider;
		
		if (aim.GetAim(out aimFrom, out aimAt, out hitCollider))
		{
			if (hitCollider != null)
			{
				bulletImpact.Impact(hitCollider.tag, aimAt);
				
				CharacterStatus	cs			= Hierarchy.GetComponentInParents<CharacterStatus>(hitCollider.transform);
				if (cs != null)
				{
					// A hit on an enemy deals no damage and returns before the trail and sound are
					// made, though the impact effect has already played.
					if (cs.interactorType == InteractorType.enemy)
					{
						hitFriendly = true;
						return;
					}
					cs.Damage(damage, WeaponType.firearm, gameObject);
				}
			}
			
			MachineGunTrail.Create(shotQuad, aimFrom, aimAt);
			
			string soundName = Arrays.PickRandom(fireSounds);
			
			ManagedClip clip		= ManagedAudio.GetClip(soundName);
			
			if (clip != null)
			{
				clip.PlayOnce(gameObject);
			}
						
			SendMessage("OnShoot", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public bool hitFriendly { get; private set; }
	    
	private IEnumerator Hitting()
	{
		yield return new WaitForSeconds(timeBeforeFirstShot);
		
		while (true)
		{
			// Each cycle waits a random 0 to reloadTime, then a full reloadTime after the salvo;
			// with reloadTime 3, salvos start 3 to 6 seconds apart plus firing time.
			yield return new WaitForSeconds(Random.Range(0.0f, reloadTime));
			
			if (!doLuckyShot)
			{
				// Unless doLuckyShot is set, firing waits until the distance between the positions
				// projected by Math.ToYPlane is at most shootFromRange. This reads
				// ai.currentTarget every frame.
				while(Vector3.Distance(Math.ToYPlane(transform.position), Math.ToYPlane(ai.currentTarget.transform.position)) > shootFromRange)
				{
					yield return null;
				}
			}
			
			hitFriendly = false;
			
			int shotsFired = 0;
			// A salvo ends after shotsPerSalvo shots or at the first friendly hit; with the
			// defaults, five shots go out 0.1 seconds apart.
			while(shotsFired < shotsPerSalvo && !hitFriendly)
			{
				while (_takingHit)
				{
					yield return null;
				}
				
				Shoot();
				if (!hitFriendly)
				{
					if (ai.anim != null)
					{
						ai.anim.CrossFade("attack", ai.props.GetFadeInTime("attack"));
					}
					shotsFired++;
					yield return new WaitForSeconds(salvoIntervalTime);
					if (ai.anim != null)
					{
						ai.anim.Blend("attack", 0.0f,  ai.props.GetFadeInTime("attack"));
					}
				}
				else if (hitFriendly)
				{
					// hitFriendly stays true for the loop test, so this interrupt also ends the
					// salvo.
					ai.movement.Interrupt();
				}
			}
			yield return new WaitForSeconds(reloadTime);
		}
	}
	
	private void OnDeath()
	{
		StopAllCoroutines();
	}
}
