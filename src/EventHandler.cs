/*
 * Acts as a static hub of game events. Each raise method checks its event for subscribers and, if
 * there are any, invokes it with the arguments plus Time.time as the timestamp. Because the events
 * are static, subscriptions persist across scene loads until removed with -=.
 */
using UnityEngine;

public static class EventHandler {

	public enum EventType {
		LEVEL_START,
		PLAYER_DEATH,
		LEVEL_COMPLETE,
		PLAYER_RESPAWN
	}

	public delegate void GeneralEventHandler( EventType eventType, float timeStamp );
	public delegate void PlayerSwithEvent( GameObject activePlayer, float timeStamp );
	public delegate void CharacterHitEvent( InteractorType attacker, InteractorType receiver, WeaponType weaponType, float timeStamp ); //attacker, receiver, weapon, timestamp
	public delegate void CharacterAttackEvent( InteractorType attacker, WeaponType weaponType, float timeStamp );
	public delegate void CharacterDeathEvent( InteractorType deceased, CharacterStatus.CharacterType deceasedType, float timeStamp );


	public static event GeneralEventHandler onGeneralEvent;
	public static event PlayerSwithEvent onPlayerSwitchEvent;
	public static event CharacterHitEvent onCharacterHit;
	public static event CharacterAttackEvent onCharacterDidAttack;
	public static event CharacterDeathEvent	onCharacterDied;

	public static void GeneralStateChanged ( EventType eventType ) {
		// Invoking an event with no subscribers would throw NullReferenceException, hence the same
		// check in every raise method.
		if( onGeneralEvent != null ) {
			// Time.time is seconds since the game started, so listeners can order or space events
			// by it.
			onGeneralEvent( eventType, Time.time );
		}
	}

	public static void PlayerSwitched ( GameObject player ) {
		if( onPlayerSwitchEvent != null ) {
			onPlayerSwitchEvent( player, Time.time );
		}
	}

	public static void CharacterHit ( InteractorType attacker, InteractorType receiver, WeaponType weaponType ) {
		if( onCharacterHit != null ) {
			onCharacterHit( attacker, receiver, weaponType, Time.time );
		}
	}

	public static void CharacterDoAttack( InteractorType attacker, WeaponType weaponType ) {
		if( onCharacterDidAttack != null ) {
			onCharacterDidAttack( attacker, weaponType, Time.time );
		}
	}

	public static void CharacterDied( InteractorType deceased, CharacterStatus.CharacterType characterType )
	{
		if( onCharacterDied != null ) {
			onCharacterDied( deceased, characterType, Time.time);
		}
	}

}
