using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a surface sounds and looks like when something lands on it: the sound IDs to pick from
/// (ManagedAudio clip names) and an optional effect to spawn. FootSteps picks one by the surface
/// under the feet, BulletImpact by the tag of the surface hit.
/// </summary>
[System.Serializable]
public class SoundSet {
	public string surfaceTag = string.Empty;
	public List<string> soundIDs = new List<string>();
	public GameObject impactPrefab;
}
