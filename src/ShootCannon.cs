/*
 * A cannon that shells every Player-tagged object carrying PlayerControl. activateCannon starts a
 * warm-up that aims 10 units further from the player and then closes in. At the same time a firing
 * loop alternates bursts and cooldowns. During a burst, each shot calls Fire, which picks a
 * jittered ground point near each player, spawns a ball there and hands it start and end points. A
 * player death event, or deactivateCannon, stops all of it.
 */
using UnityEngine;
using System.Collections;

public class ShootCannon : MonoBehaviour {
	
	public LayerMask useLayers;
	public float cannonBallHorOffset = 0.0f;
	private Vector3 cannonBallEndPos;
	private Vector3 cannonBallStartPos;
	public GameObject cannonBalls;
	public ParticleEmitter smoke;
	public Renderer flare;
	public Light barrelLight;
	public ManagedClip fireClip;
	
	public float burstTime = 3.0f;
	public float burstCooldown = 1.0f;
	public float fireTime = 0.2f;
	public float flareTime = 0.05f;
	public float randomOffsetX = 5.0f;
	public float randomOffsetZ = 5.0f;
	public float aimShortValue = 55.0f;
	public float cannonBallDropHeight = 30.0f;
	public bool isActivated = false;
	public float startupDuration = 2.0f;
	
	private GameObject[] possibleTargets;
	private Transform target;
	
	void Start() 
	{
		fireClip = ManagedAudio.GetClip("grenade_fire");
		// Subscribes to a static event, so OnDestroy must unsubscribe or the event would keep
		// calling a destroyed cannon.
		EventHandler.onGeneralEvent += OnGeneralEvent;
	}
	
	void OnDestroy()
	{
		EventHandler.onGeneralEvent -= OnGeneralEvent;
	}
	
	public void activateCannon()
	{
		isActivated = true;
		StartCoroutine("StartupSequence");
	}
	
	public void deactivateCannon()
	{
		Flare(false);
		smoke.emit = false;
		isActivated = false;

		// Ends the warm-up, the firing loop, Shoot and DoFlare at once.
		StopAllCoroutines();
	}

	void Flare(bool on)
	{
		if (barrelLight) barrelLight.enabled = on;
		if (flare) flare.enabled = on;
	}
	
	IEnumerator StartupSequence() 
	{
		// Attack the player at a high estimate at first.
		// Then decrease it to lock onto the player.
		
		float originalAimShort = aimShortValue;
		aimShortValue += 10.0f;
		
		StartCoroutine(HandleFiring());

		Timer timer = new Timer(startupDuration);
		while (timer)
		{
			// Lerps from originalAimShort+10 back toward originalAimShort as timer.progress
			// advances. Fire reads aimShortValue on every shot.
			aimShortValue = Mathf.Lerp(originalAimShort+10.0f, originalAimShort, timer.progress);
			yield return null;
		}
	}
	
	IEnumerator HandleFiring()
	{
		Timer burstTimer = new Timer(burstTime);
		while (true)
		{
			if (burstTimer) 
			{
				// Started by name so StopCoroutine("Shoot") can end it when the burst timer runs
				// out.
				StartCoroutine("Shoot");
				while (burstTimer) yield return null;
				StopCoroutine("Shoot");
				// Shoot may be stopped partway through a flare, so the light is turned off here.
				Flare(false);
			}
			else 
			{
				yield return new WaitForSeconds(burstCooldown);
				// After the cooldown a fresh burstTime timer starts the next burst.
				burstTimer = new Timer(burstTime);
			}
			yield return null;
		}
	}
	
	IEnumerator DoFlare()
	{
		Flare(true);
		yield return new WaitForSeconds(flareTime);
		Flare(false);
	}
	
	public void OnGeneralEvent(EventHandler.EventType type, float timestamp) 
	{
		switch (type) {
		case EventHandler.EventType.PLAYER_DEATH:
			deactivateCannon();
			break;
		}
	}
	
	IEnumerator Shoot() 
	{
		while (true) {
			fireClip.PlayOnce(transform.position);
			Fire();
			smoke.emit = true;
			StartCoroutine("DoFlare");
			yield return new WaitForSeconds(fireTime);
			smoke.emit = false;
			// Stops the previous flare before the next shot starts a new one.
			StopCoroutine("DoFlare");
		};
	}

	void Fire() {
		possibleTargets = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject player in possibleTargets) {
			Vector3 correctedPosition = Vector3.zero;
			// Every hero is targeted, in either control mode.
			if (player.GetComponent<PlayerControl>() != null)
			{
				Transform playerTransform = player.GetComponent<Transform>();
				// Pulls the aim point from the player toward the cannon by aimShortValue. A player
				// 100 units away with aimShortValue 55 is targeted 45 units from the cannon.
				correctedPosition = playerTransform.position + (transform.position - playerTransform.position).normalized * aimShortValue;
				// Random.value lies between 0 and 1, so the jitter lies between -randomOffsetX/2
				// and +randomOffsetX/2. With 5 that is ±2.5.
				correctedPosition.x += Random.value * randomOffsetX - randomOffsetX / 2.0f;
				correctedPosition.z += Random.value * randomOffsetZ - randomOffsetZ / 2.0f;
				Vector3 castStartPos = correctedPosition;
				castStartPos.y += 35.0f;
				RaycastHit info;
				// Casts down from 35 units above, reaching 100 units, for ground on useLayers; the
				// height comes from the hit point.
				if (Physics.Raycast(castStartPos, -Vector3.up, out info, 100.0f, useLayers.value)) {
					correctedPosition.y = info.point.y;
					cannonBallEndPos = correctedPosition;
					// The drop starts cannonBallHorOffset toward the cannon from the landing point
					// and cannonBallDropHeight above it.
					cannonBallStartPos = cannonBallEndPos + (transform.position - cannonBallEndPos).normalized * cannonBallHorOffset;
					cannonBallStartPos.y = correctedPosition.y + cannonBallDropHeight;
				}
				// If the raycast missed, the ball still spawns at the pulled point's original
				// height, and the start and end fields keep their values from the last hit.
				GameObject ballObject = Instantiate(cannonBalls, correctedPosition, playerTransform.rotation) as GameObject;
				// Faces the ball from the player toward the cannon.
				ballObject.transform.forward = transform.position - playerTransform.position;
				CannonBall ball = ballObject.GetComponentInChildren<CannonBall>();
			
				ball.target = playerTransform;
				ball.startPos = cannonBallStartPos;
				ball.endPos = cannonBallEndPos;
				ball.target = playerTransform;
				ball.fallHeight = cannonBallDropHeight;
			}
		}
	}
}
