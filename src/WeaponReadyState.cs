using UnityEngine;

/// <summary>
/// Whether a hero's weapon is lowered or raised to fire; ready is the aiming state that
/// Weapon_Firearm tests.
/// </summary>
public enum WeaponReadyState {
	lowered,
	raised,
	ready
}
