using UnityEngine;

/// <summary>
/// A member of a Flock: members inside each other's influenceRange push each other apart.
/// </summary>
public interface FlockMember {
	Vector3 position { get; }

	float influenceRange { get; }

	Vector3 desiredVelocity { get; }

	/// <summary>
	/// Once true, the flock drops the member on its next update.
	/// </summary>
	bool removeFromFlock { get; set; }

	bool isActive { get; }

	void ApplyRepulseForce(Vector3 force);

	void ApplyQueueForce(Vector3 force);
}
