using UnityEngine;

/// <summary>
/// The kind of damage a weapon deals; CharacterDamageModifier scales damage by it.
/// </summary>
public enum WeaponType {
	none,
	melee,
	firearm,
	explosion
}
