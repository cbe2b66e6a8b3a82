using UnityEngine;

/// <summary>
/// A hero's component that changes when control of the hero passes between the player and the AI
/// (PlayerToggling broadcasts OnPlayerControlToggled).
/// </summary>
public interface PlayerControlInterface {
	void OnPlayerControlToggled(PlayerControlMode mode);
}
