using UnityEngine;

/// <summary>
/// A sleeper of the RangeSystem (AIObject is one): it is told when the first activator comes
/// within sleepRange and when the last one leaves it.
/// </summary>
public class RangeBase : MonoBehaviour, RangeEntity {
	public float sleepRange = 50f;

	public float range {
		get {
			return sleepRange;
		}
	}

	public virtual void OnEnterRange(RangeEntity other) {
	}

	public virtual void OnExitRange(RangeEntity other) {
	}
}
