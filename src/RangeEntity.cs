using UnityEngine;

/// <summary>
/// Takes part in the RangeSystem: sleepers wake when an activator comes within their range and
/// sleep again when the last one leaves it.
/// </summary>
public interface RangeEntity {
	float range { get; }

	void OnEnterRange(RangeEntity other);

	void OnExitRange(RangeEntity other);
}
