using UnityEngine;

/// <summary>
/// Eyes that see (watchers) or are seen (prey) through the VisibilitySystem. objectRoot is the
/// character the eyes belong to.
/// </summary>
public interface Eyes {
	GameObject objectRoot { get; }

	bool isActive { get; }
}
