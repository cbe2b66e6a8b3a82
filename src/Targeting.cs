using UnityEngine;

/// <summary>
/// Aims a firearm: GetTargetPosition gives the point to fire at and sets hasTarget, and
/// impactPoint tells what the aim ray hit.
/// </summary>
public interface Targeting {
	bool hasTarget { get; }

	RaycastHit impactPoint { get; }

	Vector3 GetTargetPosition();
}
