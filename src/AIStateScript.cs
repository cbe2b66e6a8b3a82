using UnityEngine;

/// <summary>
/// A component that runs an AIObject's behaviour in one AIState: AIObject calls Enter when it
/// switches to that state and Exit when it leaves it.
/// </summary>
public interface AIStateScript {
	AIState implementsState { get; }

	void Enter();

	void Exit();
}
