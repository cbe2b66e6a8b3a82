using UnityEngine;

/// <summary>
/// A character's status (CharacterStatus is one): whether it is idle, hit or dead.
/// </summary>
public interface StatusScript {
	StatusMode statusMode { get; }
}
