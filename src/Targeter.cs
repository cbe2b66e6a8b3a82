using UnityEngine;

/// <summary>
/// Told by AIEyes when they take a new target.
/// </summary>
public interface Targeter {
	void OnTargetAcquired(Eyes target);
}
