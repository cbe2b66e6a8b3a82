using UnityEngine;

/// <summary>
/// Who deals or takes damage: the hero under the player's control, the other hero, an enemy, or a
/// hazard (a weapon without an owner).
/// </summary>
public enum InteractorType {
	player,
	companion,
	enemy,
	hazard
}
