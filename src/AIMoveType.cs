using UnityEngine;

/// <summary>
/// How an AI moves: AIMovement gives walk and run their speeds; stand and crouch do not move.
/// </summary>
public enum AIMoveType {
	stand,
	walk,
	run,
	crouch
}
