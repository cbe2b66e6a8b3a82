using UnityEngine;

/// <summary>
/// Whether a hero's weapon is lowered or raised to fire.
/// </summary>
public enum WeaponReadyState {
	lowered,
	raised
}
