using UnityEngine;

/// <summary>
/// The states an AIObject switches between; each has AIStateScripts that implement it. asleep comes
/// first, so an enemy starts asleep until a hero comes within its sleepRange.
/// </summary>
public enum AIState {
	asleep,
	idle,
	hostile,
	dead,
	disabled,
	leash
}
