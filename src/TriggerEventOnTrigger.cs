/*
 * Activates or deactivates one TriggeredEvent when a Player-tagged collider carrying a
 * PlayerControl enters, optionally only once.
 */
using UnityEngine;

public class TriggerEventOnTrigger : MonoBehaviour {
	
	public TriggeredEvent triggerEvent;
	public TriggerAction action;
	public GameObject triggerObject;
	public bool triggerOnce;
	private bool triggered;
	public PlayerControlMode canBeTriggeredBy = PlayerControlMode.both;

	void OnTriggerEnter( Collider other ) {
		if ( triggered ) {return;}
		if( other.gameObject.tag == "Player" ) {
			triggerObject = other.gameObject;
            PlayerControl pc = triggerObject.GetComponent<PlayerControl>();
            if ( pc == null) {return;}
            // both accepts any mode; otherwise the player's playerControlMode must equal
            // canBeTriggeredBy.
            if ( canBeTriggeredBy != PlayerControlMode.both && canBeTriggeredBy != pc.playerControlMode ){return;}
            if ( action == TriggerAction.activate ) {
                triggerEvent.Activate();
            }
            if (action == TriggerAction.deactivate)
            {
                triggerEvent.Deactivate();
            }
			// The latch is set only after a player has passed every check.
			if ( triggerOnce ) {
				triggered = true;
			}
		}
	}


}
