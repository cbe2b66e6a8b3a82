using UnityEngine;

/// <summary>
/// A character's status as CharacterStatus reports it.
/// </summary>
public enum StatusMode {
	idle,
	hit,
	dead
}
