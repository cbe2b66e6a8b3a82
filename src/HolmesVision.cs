/*
 * Runs a quick-time-event finishing sequence when the player comes close to a marked enemy. Update
 * checks distance and height to targeting.holmesTarget; in player control mode, and while not
 * busy, it calls TriggerVision, which clears the enemy's flag and starts HolmesVisionImpl. That
 * coroutine locks the enemy's AI, makes both heroes invulnerable, takes away control, walks both
 * characters face to face, fades in effects and camera focus, then steps through numberOfQTE
 * prompts timed on the player animation. Success replays faster and kills the enemy; failure makes
 * it hostile.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HolmesVision : MonoBehaviour {
	
	private PlayerMeleeTargeting targeting;
	private	Transform trans;
	private Animation anim;
	private AnimationProperties props;
	private	PlayerControl playerControl;
	
	static string playerAnimation = "HolmesVision";
	static string enemyAnimation = "Take 001";
	
	public float distance = 3.0f;
	public float fadeInTime = 0.3f;
	public float maxYDistance = 0.2f;
	
	private QTE qte;
	
	private bool busy = false;
	
	public int numberOfQTE = 3;
	
	/// <summary>
	/// These are normalized animation times, one per prompt, and the list needs at least
	/// numberOfQTE entries. Each wait passes as soon as the clip reaches its value, so they are
	/// meant in rising order.
	/// </summary>
	public List<float> qteTimes;
	
	public string notify = "QTEnotification";
	
	public string sound_init			= "holmesvision_init";
	public string sound_correct_key		= "holmesvision_correct";
	public string sound_wrong_key		= "holmesvision_incorrect";
	
	private PlayerControl pct;
	
	void Start () {
		qte = Hierarchy.GetComponentWithTag<QTE>();
		props = GetComponentInChildren<AnimationProperties>();
		anim = props.anim;
		trans = transform;
		targeting = GetComponentInChildren<PlayerMeleeTargeting>();
		playerControl = GetComponentInChildren<PlayerControl>();
		pct = GetComponent<PlayerControl>();
	}
	
	void TriggerVision (Transform target) {
		HolmesVisionEnemy hve = target.GetComponent<HolmesVisionEnemy>();
		hve.useHolmesVision = false;
		StartCoroutine("HolmesVisionImpl",target);
	}
	
	IEnumerator FocusCharacters (Transform a, Transform b,float dur) {
		
		// This shadows the field: the two characters end 1 unit apart, each 0.5 from the midpoint,
		// facing each other.
		float distance = 0.5f;
		
		Vector3 midPoint = (a.position + b.position) / 2.0f;
		Timer t = new Timer(dur);
		
		Vector3 asrc = Math.FlattenY(a.position);
		Vector3 bsrc = Math.FlattenY(b.position);
		Vector3 afwd = Math.FlattenY((bsrc - midPoint)).normalized;
		Vector3 bfwd = Math.FlattenY((asrc - midPoint)).normalized;
		Vector3 atgt = Math.FlattenY(midPoint + distance * bfwd);
		Vector3 btgt = Math.FlattenY(midPoint + distance * afwd);
		Vector3 aface = Math.FlattenY(a.forward);
		Vector3 bface = Math.FlattenY(b.forward);
		
		// Targets are computed flat, then each character keeps its own height, so only horizontal
		// position changes.
		asrc.y = a.position.y;
		bsrc.y = b.position.y;
		
		atgt.y = a.position.y;
		btgt.y = b.position.y;
		
		CharacterController ctrlA = a.GetComponent<CharacterController>();
		CharacterController ctrlB = b.GetComponent<CharacterController>();
		
		while(t) {
			
			Vector3 pa = Vector3.Lerp(asrc,atgt,t.progress);
			Vector3 pb = Vector3.Lerp(bsrc,btgt,t.progress);
			// A CharacterController is moved by the delta so its collisions apply; otherwise the
			// transform is set directly.
			if(ctrlA) {
				ctrlA.Move(pa-a.position);
			} else {
				a.position = pa;
			}
			
			if(ctrlB) {
				ctrlB.Move(pb-b.position);
			} else {
				b.position = pb;
			}
			
			a.forward = Vector3.Slerp(aface,afwd,t.progress);
			b.forward = Vector3.Slerp(bface,bfwd,t.progress);
			
			yield return null;
		}
	}
	
	IEnumerator FadeEffectsTo (float mvTgt, float cceTgt, float duration) {
		Camera c = Camera.main;
		
		MappedVignetting mv 			= c.GetComponent<MappedVignetting>();
		ColorCorrectionEffect cce 		= c.GetComponent<ColorCorrectionEffect>();
		
		float mvFrom 					= mv.effectStrength;
		float cceFrom					= cce.lerp;
		
		SupportImageEffects.SetEnabled(mv,true);
		SupportImageEffects.SetEnabled(cce,true);
		
		Timer t = new Timer(duration);
		
		while(t) {
			
			mv.effectStrength 			= Mathf.Lerp(mvFrom,mvTgt,t.progress);
			cce.lerp					= Mathf.Lerp(cceFrom,cceTgt,t.progress);
			
			yield return null;
		}
		
		// An effect faded to zero is switched off; any other target leaves it on.
		if(mvTgt == 0) { SupportImageEffects.SetEnabled(mv,false); }
		if(cceTgt == 0) { SupportImageEffects.SetEnabled(cce,false); }
		
	}
	
	private bool visited = false;
	
	IEnumerator ShowFirstTimeExplanation () {
		// visited makes the explanation show once per component instance.
		if(visited) {
			yield break;
		}
		
		visited = true;
		
		TimeManager.AddTimeModifier(this,0.0f);
		
		Notifications notifications = Hierarchy.GetComponentWithTag<Notifications>();
		
		yield return notifications.DisplayMessage(notify,KeyCode.Space);
		
		TimeManager.RemoveTimeModifier(this);
		
		yield break;
	}
	
	IEnumerator HolmesVisionImpl (Transform tgt) {
		busy = true;
		
		
		
		HolmesVisionEnemy hve = tgt.GetComponent<HolmesVisionEnemy>();
		
		FocusOnCharacters foc 	= Hierarchy.GetComponentWithTag<FocusOnCharacters>("CameraSystem");
		CameraControl ctrl 		= Hierarchy.GetComponentWithTag<CameraControl>("CameraSystem");
		
		
		
		ManagedClip	initClip	= ManagedAudio.GetClip(sound_init);
		
		Music m					= Hierarchy.GetComponentWithTag<Music>("Music");
		
		Transform ptrans		= pct.transform;
		
		CharacterStatus status = GetComponent<CharacterStatus>();
		CharacterStatus buddyStatus = GetComponent<CharacterInputAI>().buddy.GetComponent<CharacterStatus>();
		
		AnimationProperties enemyProps = tgt.GetComponentInChildren<AnimationProperties>();
		Animation enemyAnim = enemyProps.anim;
		
		m.Fade(0,0.5f);
		
		initClip.PlayOnce();
		
		
		
		foc.target = trans;
		foc.otherTarget = tgt;
		
		pct.allowControl.Off(this);
		
		status.invulnerable = true;
		buddyStatus.invulnerable = true;
		
		AIObject targetAI = tgt.GetComponent<AIObject>();
		// The enemy is put into the disabled state first and then locked, so nothing switches its
		// state until allowStateSwitch is restored on either outcome.
		targetAI.AttemptStateSwitch(AIState.disabled);
		targetAI.allowStateSwitch = false;
		
		StartCoroutine(FocusCharacters(tgt,ptrans,fadeInTime));
		
		StartCoroutine(FadeEffectsTo(1,1,fadeInTime));
		
		yield return ctrl.CrossFade(foc,fadeInTime,2);
		
		
		// Waiting on this means the prompts start only after the explanation message is dismissed.
		yield return StartCoroutine("ShowFirstTimeExplanation");
		
		
		
		
		// Both clips are rewound so the qteTimes thresholds are measured from the start of this
		// play.
		anim[playerAnimation].time = 0;
		
		anim.CrossFade(playerAnimation,props.GetFadeInTime(playerAnimation));
		
		enemyAnim[enemyAnimation].time = 0;
		
		enemyAnim.CrossFade(enemyAnimation,enemyProps.GetFadeInTime(enemyAnimation));
		
		
		QTE.QTEResult result = new QTE.QTEResult();
		
		for(int i = 0; i < numberOfQTE; i++) {
			// The loop waits until the player clip reaches qteTimes[i], for example 0.3 of its
			// length, then shows a one-second prompt at a random bone of the enemy.
			while(anim[playerAnimation].normalizedTime < qteTimes[i]) {
				yield return null;
			}
			
			TimeManager.AddTimeModifier(this,0.05f);
			yield return qte.Show(hve.bones.PickRandom().position,1.0f,result);
			TimeManager.RemoveTimeModifier(this);
			
			// Each prompt counts as a player melee attack and each success as a hit, so prompt
			// results feed Scoring's accuracy.
			EventHandler.CharacterDoAttack(InteractorType.player, WeaponType.melee);
			
			// A failure breaks out of the loop, so the check after it sees that failure; if none
			// fails, it sees the last prompt's result.
			if(!result.success) {
				AudioSource sound = ManagedAudio.GetClip(sound_wrong_key).PlayOnce();
				sound.pitch = Random.Range(0.9f,1.1f);
				break;
			} else {
				
				EventHandler.CharacterHit(InteractorType.player, InteractorType.enemy, WeaponType.melee);
				
				AudioSource sound = ManagedAudio.GetClip(sound_correct_key).PlayOnce();
				sound.pitch = Random.Range(0.9f,1.1f);
			}
			
		}
		
		if(!result.success) {
			
			targetAI.allowStateSwitch = true;
			targetAI.AttemptStateSwitch(AIState.hostile);
			
			enemyAnim.Blend(enemyAnimation,0,enemyProps.GetFadeInTime(enemyAnimation));
			
			
			// Setting normalizedTime to 1 jumps the player clip to its end.
			anim[playerAnimation].normalizedTime = 1;
			
			yield return StartCoroutine(FadeEffectsTo(0,0,fadeInTime));
			
		} else {
			while(anim[playerAnimation].normalizedTime < 1) {
				yield return null;
			}
			
			// Under a brief fade to black, the camera offset swaps to the other side (x and z
			// negated and scaled) and the effects are cut instantly. Both clips then restart at
			// 1.5 times speed for a replay.
			yield return Fader.FadeOut(0.1f);
			
			Vector3 offset = foc.offset;
			
			foc.offset = new Vector3(-offset.x*1.5f,offset.y*1.2f,-offset.z*0.7f);
			
			yield return StartCoroutine(FadeEffectsTo(0,0,0));
			
			anim[playerAnimation].time = 0;
			enemyAnim[enemyAnimation].time = 0;
			
			Fader.FadeIn(0.1f);
			
			props.MultiplyAnimSpeed(1.5f,playerAnimation);
			enemyProps.MultiplyAnimSpeed(1.5f, enemyAnimation);
			
			while(anim[playerAnimation].normalizedTime < 1) {
				yield return null;
			}
			
			TimeManager.RemoveTimeModifier(this);
			
			props.MultiplyAnimSpeed(1f,playerAnimation);
			enemyProps.MultiplyAnimSpeed(1f, enemyAnimation);
			
			
			
			// Reported as the death of a rifle enemy, whatever the target's real type; Scoring adds
			// that type's points.
			EventHandler.CharacterDied(InteractorType.enemy, CharacterStatus.CharacterType.EnemyRifle);
			
			// The saved offset is restored so later use of foc keeps its original framing.
			foc.offset = offset;
			
			targetAI.allowStateSwitch = true;
			// The AI's dead state then plays a death animation and later destroys the enemy.
			targetAI.AttemptStateSwitch(AIState.dead);
		}
		
		m.Fade(1,0.5f);
		
		anim.Blend(playerAnimation,0,enemyProps.GetFadeInTime(enemyAnimation));
		
		// This removes layer 2, the same value that was passed to ctrl.CrossFade when the sequence
		// began.
		ctrl.RemoveLayer(2);
		
		pct.allowControl.On(this);
		
		status.invulnerable = false;
		buddyStatus.invulnerable = false;
		
		busy = false;
		
		yield break;
	}
	
	void Update () {
		
		
		Transform target = targeting.holmesTarget;
		
		if(target != null) {
			
			// Squared lengths avoid a square root: with distance 3, anything within 9 squared
			// units passes.
			if((trans.position - target.position).sqrMagnitude <= distance*distance) {
				// The height test is signed, so it passes whenever the player is less than
				// maxYDistance above the target, however far below.
				if(trans.position.y - target.position.y < maxYDistance && !busy) {
					
					if(playerControl.playerControlMode == PlayerControlMode.player) {
						TriggerVision(target);	
					}
					
					
				}
			}
			
		}
		
		
		
	}
	
	
}
