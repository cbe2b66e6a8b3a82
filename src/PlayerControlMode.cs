using UnityEngine;

/// <summary>
/// Who controls a hero: the player's input or the companion AI. both is only a filter value
/// (TriggerEventOnTrigger: triggered by a hero in either mode).
/// </summary>
public enum PlayerControlMode {
	player,
	ai,
	both
}
