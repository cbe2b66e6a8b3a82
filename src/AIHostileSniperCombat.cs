/*
 * Sniper combat. StartFighting ducks and starts Snipe, which after an initial delay repeatedly
 * stands, plays the attack animation, and fires one aimed shot at fireMoment through it. It then
 * ducks and waits timeBetweenShots before the next shot. Duck and Stand resize the capsule and
 * copy its height and center onto bodyCollider. Shoot aims through AIAim, draws a trail, plays a
 * random fire sound, notifies OnShoot receivers and damages any CharacterStatus above the hit
 * collider. StartShootingRepeatedly runs a separate four-shot burst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIHostileSniperCombat : AICombat
{
	private AIAim			aim;
	
	public CapsuleCollider	capsule;
	public CapsuleCollider	bodyCollider;
	public float			duckedHeight		= 0;
	
	public float			timeBetweenShots	= 3;
	public float			timeBeforeFirstShot	= 0.3f;
	public float			firstShotVariation	= 0.5f;
	
	public float			shotDuration		= 0.5f;
	
	public float			minimumAngle		= 0.65f;
	
	private float			normalHeight		= 0;
	
	public float			damage				= 4.0f;
	
	public float			fireMoment			= 0.7f;
	
	public GameObject		shotQuad			= null;
	
	public MuzzleFlash		muzzleFlash			= null;
	
	public string[]			fireSounds			= new string[] { "enemy_sniperriflefire" };
	
	private BulletImpact	bulletImpact		= null;
	
	private AIHostileSniperMovement _sniperMovement = null;
	
	/// <summary>
	/// Resolved by string lookup on first use and cached; while no such component is attached it
	/// stays null and is looked up again on each access.
	/// </summary>
	private AIHostileSniperMovement sniperMovement
	{
		get
		{
			if (_sniperMovement == null)
			{
				_sniperMovement = ((AIHostileSniperMovement) GetComponent("AIHostileSniperMovement"));
			}
			
			return _sniperMovement;
		}
	}
	
	private void Awake()
	{
		// capsule must be assigned before Awake; Duck and Stand check it for null, this line does
		// not.
		normalHeight = capsule.height;
		
		aim			= GetComponent<AIAim>();
		bulletImpact	= GetComponent<BulletImpact>();
		muzzleFlash	= GetComponent<MuzzleFlash>();
		
		// Randomized once per instance: with the defaults 0.3 and 0.5 the first shot comes 0.3 to
		// 0.8 seconds after Snipe starts.
		timeBeforeFirstShot += Random.Range(0, firstShotVariation);
	}
	
	private void Duck()
	{
		if (capsule != null)
		{
			capsule.height						= duckedHeight;
			// Centering at half the height keeps the capsule's base in place; duckedHeight 1 gives
			// center y 0.5.
			capsule.center						= new Vector3(capsule.center.x, duckedHeight * 0.5f, capsule.center.z);
			
			bodyCollider.height					= capsule.height;
			bodyCollider.center					= capsule.center;
		}
		
		ai.anim.Blend("attack", 0.0f);
		ai.anim.CrossFade("crouch", ai.props.GetFadeInTime("crouch"));
	}
	
	private void Stand()
	{
		ai.anim.Blend("crouch", 0.0f);
		
		if (capsule != null)
		{
			capsule.height					= normalHeight;
			capsule.center					= new Vector3(capsule.center.x, normalHeight * 0.5f, capsule.center.z);
			
			bodyCollider.height					= capsule.height;
			bodyCollider.center					= capsule.center;
		}
		
		ai.anim.Blend("stand", 0.0f, ai.props.GetFadeInTime("stand"));
	}
	
	private void OnCover()
	{
		StartCoroutine("Snipe");
	}
	
	private void OnLeaveCover()
	{
		Stand();
		StopCoroutine("Snipe");
	}
	
	private void Shoot(Navigator target)
	{
		if (ai.state == AIState.dead)
		{
			return;
		}
		
		Vector3			aimFrom, aimAt;
		Collider		hitCollider;
		GameObject		targetGO = target.connectedGameObject;
		
		// Without a true result from GetAim nothing happens, not even the sound. A true result
		// with a null hitCollider still draws the trail and plays the sound, but deals no damage.
		if (aim.GetAim(targetGO, out aimFrom, out aimAt, out hitCollider))
		{
			MachineGunTrail.Create(shotQuad, aimFrom, aimAt);
			
			string soundName = Arrays.PickRandom(fireSounds);
			
			ManagedClip clip		= ManagedAudio.GetClip(soundName);
			
			if (clip != null)
			{
				clip.PlayOnce(gameObject);
			}
						
			SendMessage("OnShoot", null, SendMessageOptions.DontRequireReceiver);
			
			if (hitCollider != null)
			{
				bulletImpact.Impact(hitCollider.tag, aimAt);
				
				CharacterStatus	cs			= Hierarchy.GetComponentInParents<CharacterStatus>(hitCollider.transform);
				if (cs != null)
				{
					cs.Damage(damage, WeaponType.firearm, gameObject);
				}
			}
		}
	}
	
	private IEnumerator Snipe(Navigator target)
	{
		yield return new WaitForSeconds(timeBeforeFirstShot);
		while(true)
		{
			while (ai.state == AIState.disabled)
			{
				yield return null;
			}
			Stand();
			ai.anim.CrossFade("attack", ai.props.GetFadeInTime("attack"));
			
			// Splits the attack clip at fireMoment: for a 2-second clip and fireMoment 0.7, the
			// shot comes 1.4 seconds in and 0.6 seconds play out before ducking.
			float			animTime				= ai.anim["attack"].length;
			
			float			fireTime				= fireMoment * animTime;
			
			float			remainder				= (1.0f - fireMoment) * animTime;
			
			yield return new WaitForSeconds(fireTime);
			// The shot is held back while _takingHit is set.
			while (_takingHit)
			{
				yield return null;
			}
			Shoot(target);
			
			yield return new WaitForSeconds(remainder);
			
			Duck();
			
			yield return new WaitForSeconds(timeBetweenShots);
		}
	}
	
	public override Coroutine StartFighting(Navigator target)
	{
		Duck();
		return StartCoroutine("Snipe", target);
	}
	
	public Coroutine StartShootingRepeatedly(Navigator target)
	{
		return StartCoroutine("FireAway", target);
	}
	
	private IEnumerator FireAway(Navigator target)
	{
		yield return new WaitForSeconds(0.2f);
		
		// Four shots 0.5 seconds apart after a 0.2-second delay, about 2.2 seconds in all. The
		// coroutine then ends, so a caller yielding on it resumes.
		int rounds = 4;
		while (rounds > 0)
		{
			while (_takingHit)
			{
				yield return null;
			}
			
			ai.anim.CrossFade("attack", ai.props.GetFadeInTime("attack"));
			
			Shoot(target);
			
			rounds--;
			
			yield return new WaitForSeconds(0.5f);
			
			ai.anim.Blend("attack", 0.0f, ai.props.GetFadeInTime("attack"));
		}
		
		yield return null;
	}
	
	public Coroutine StopShootingRepeatedly()
	{
		StopCoroutine("FireAway");
		Stand();
		return null;
	}

	public override Coroutine StopFighting()
	{
		StopCoroutine("Snipe");
		Stand();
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
	
	private void OnDeath()
	{
		StopAllCoroutines();
	}
	
	private struct VisualRay
	{
		public Vector3 origin;
		public Vector3 destination;
		public Vector3 obstruction;
		
		public VisualRay(Vector3 origin, Vector3 destination, Vector3 obstruction)
		{
			this.origin = origin;
			this.destination = destination;
			this.obstruction = obstruction;
		}
	}
}
