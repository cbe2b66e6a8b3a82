/*
 * Holds a character's health and turns incoming damage into HUD updates, scoring events, hit
 * reactions and death. Every Damage overload ends in Damage(DamageData, Vector3). That method
 * raises the hit event, plays the impact sound, honors invulnerable and applies the damage
 * modifier, and unless immortal it subtracts health. The health setter clamps to maxHealth and
 * pushes each value to the HUD. Player and companion instances listen for player switches, so
 * interactorType follows which character is under direct control.
 */
using UnityEngine;
using System.Collections;

public class CharacterStatus : MonoBehaviour, StatusScript {

	private HUD _hud;
	
	private HUD hud {
		get {
			if(_hud == null) {
				_hud = Hierarchy.GetComponentWithTag<HUD>();
			}
			return _hud;
		}
	}
	
	private PlayerControl _control;
	
	private PlayerControl control {
		get {
			if(_control == null) {
				_control = GetComponent<PlayerControl>();
			}
			return _control;
		}
	}
	
	public enum CharacterType {
		
		Unknown,
		Sherlock,
		Watson,
		
		EnemyMelee,
		EnemyRifle,
		EnemySniper,
		EnemyGatling,
	};
		
	public CharacterType characterType = CharacterType.Unknown;
	
	public HUD.Character character = HUD.Character.Sherlock;
	
	public float _health = 30.0f;
	
	public float health {
		get {
			return _health;
		}
		set {
			// Only the upper bound is clamped; health can drop below zero, and Damage treats any
			// value at or below zero as death.
			_health = value;
			if(_health > maxHealth) {
				_health = maxHealth;
			}
			
			hud.UpdateHealth(character,health);
		}
	}
	
	public float maxHealth = 30.0f;
	
	public float maxShield = 30.0f;
	
	public float lowHealthPercentage = 0.35f;
	
	private Notifications _notifications;
	private Notifications notifications {
		get {
			if(_notifications == null) {
				_notifications = Hierarchy.GetComponentWithTag<Notifications>();
			}
			return _notifications;
		}
	}
		
	
	public InteractorType interactorType;
	
	public bool immortal;
	
	public bool invulnerable;
	
	public bool reportHits;
	
	private bool dead = false;
	
	private bool hit = false;
	
	public bool sendDeathMessage = true;
	
	public StatusMode statusMode {
		get {
			if(dead) {
				return StatusMode.dead;
			}
			if(hit) {
				return StatusMode.hit;
			}
			return StatusMode.idle;
		}
	}
	
	public WeaponImpact weaponImpact;
	
	private CharacterDamageModifier damageModifier;
	
	void Awake () {
		if( interactorType == InteractorType.player 	|| 
			interactorType == InteractorType.companion) {
				// OnDestroy unsubscribes under the same condition; OnSwitch only ever swaps
				// between player and companion, so both still match there.
				EventHandler.onPlayerSwitchEvent += this.OnSwitch;
		}
	}
	
	void OnDestroy () {
		if( interactorType == InteractorType.player 	|| 
			interactorType == InteractorType.companion) {
				EventHandler.onPlayerSwitchEvent -= this.OnSwitch;
		}
	}
	
	public void OnSwitch (GameObject newPlayer, float timestamp) {
		if(newPlayer == gameObject) {
			interactorType = InteractorType.player;
		} else {
			interactorType = InteractorType.companion;
		}
	}
	
	
	IEnumerator Start () {
		
		damageModifier = GetComponent<CharacterDamageModifier>();
		
		yield return null;
		
		hud.UpdateHealth(character,health);
		
	}
	
	IEnumerator Hit (DamageData damageData) {
		// For 0.2 seconds statusMode reports hit, unless dead is set.
		hit = true;
		BroadcastMessage("TakeHit",damageData,SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		hit = false;
	}
	
	
	public void Damage (float amount,GameObject culprit) {
		
		CharacterStatus culpritStatus = culprit.GetComponentInChildren<CharacterStatus>();
		// A culprit with no CharacterStatus on itself or its children counts as an enemy attacker.
		InteractorType attackerType = culpritStatus == null ? InteractorType.enemy : culpritStatus.interactorType;
		Damage(new DamageData(WeaponType.none,amount,culprit,attackerType),transform.position);
	}
	
	public void Damage (float amount,WeaponType weaponType,GameObject culprit) {
		CharacterStatus culpritStatus = culprit.GetComponentInChildren<CharacterStatus>();
		InteractorType attackerType = culpritStatus == null ? InteractorType.enemy : culpritStatus.interactorType;
		Damage(new DamageData(weaponType,amount,culprit,attackerType),transform.position);
	}
	
	public void Damage (float amount,WeaponType weaponType,Vector3 impactPoint,GameObject culprit) {
		CharacterStatus culpritStatus = culprit.GetComponentInChildren<CharacterStatus>();
		InteractorType attackerType = culpritStatus == null ? InteractorType.enemy : culpritStatus.interactorType;
		Damage(new DamageData(weaponType,amount,culprit,attackerType),impactPoint);
	}
	
	public void BringToLife () {
		// Going through the setter updates the HUD, and clearing dead lets the next fatal hit
		// report the death again.
		health = maxHealth;
		dead = false;
	}
	
	IEnumerator NotifyHealthLow () {
		// The low-health check is repeated when the coroutine runs; the message appears only for a
		// player-flagged character whose control mode is ai.
		if( interactorType 		== InteractorType.player 
		&&  control.playerControlMode == PlayerControlMode.ai
		&&  health 				<= maxHealth * lowHealthPercentage) {
				yield return notifications.DisplayMessage(false,false,2.0f,"AI_health_low");
		}
		
	}
	
	private readonly float companionHandicap = 0.5f;
	
	
	public void Damage (DamageData damageData) {
		Damage(damageData, transform.position);
	}
	
	public void Damage (DamageData damageData, Vector3 impactPoint) {
		
		WeaponType weaponType = damageData.weaponType;
		float amount = damageData.amount;
		
		
		// The hit event fires before the invulnerable check, so Scoring counts hits even on
		// invulnerable targets.
		EventHandler.CharacterHit(damageData.attackerType, interactorType, damageData.weaponType);
		
		
		if(weaponImpact != null) {
			weaponImpact.OnImpact(weaponType,impactPoint);
		}
		
		
		if(invulnerable) {
			return;
		}
		
		
		if(damageModifier != null) {
			float modifier = damageModifier.GetModifierForDamageType(weaponType);
			// The modifier scales the amount, for example 10 damage with a modifier of 0.5 becomes
			// 5.
			amount *= modifier;
		}
		
		SendMessage("OnHit",damageData,SendMessageOptions.DontRequireReceiver);
		
		if(immortal == false) {
			
			
			// This applies when the character is flagged player but is under ai control: after the
			// modifier, 10 damage becomes 5.
			if( interactorType 		== InteractorType.player 
			&&  control.playerControlMode == PlayerControlMode.ai) {
				amount *= companionHandicap;
			}
			
			health -= amount;
			
			if(health <= maxHealth * lowHealthPercentage) {
				StartCoroutine(NotifyHealthLow());
			}
			
		}
		
		// Immortal characters still reach this point: they get the hit reaction, or the death
		// branch if health is already at or below zero.
		if(health > 0) {
			
			// The check avoids starting a coroutine on an inactive object.
			if(gameObject.active) {
				StartCoroutine(Hit(damageData));
			}
			
			
		} else if(health <= 0) {
			
			
			// dead latches, so the death event, the OnDeath broadcast and the respawn happen once;
			// later fatal hits only set dead again, until BringToLife clears it.
			if(!dead) {
				
				EventHandler.CharacterDied(interactorType, characterType);
				
				if(sendDeathMessage) {
					gameObject.BroadcastMessage("OnDeath",null,SendMessageOptions.DontRequireReceiver);
				}
				
				if(interactorType == InteractorType.player ||
				   interactorType == InteractorType.companion) {
					control.CallRespawnOnDeath();
				}
				
			}
			dead = true;
			
		}
	}
	
}
