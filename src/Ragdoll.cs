using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts a ragdoll in the place of a dying character.
/// </summary>
public static class Ragdoll 
{
	/// <summary>
	/// Creates the ragdoll prefab where root stands and poses each of its bones like the bone of the
	/// same name under root, so the body goes limp from the pose the character was in. Returns the
	/// ragdoll; yielding it waits one frame.
	/// </summary>
	public static GameObject CreateAlignedRagdoll(GameObject root, GameObject ragdollPrefab) 
	{
		Transform rootTransform = root.transform;
		GameObject ragdoll = (GameObject)Object.Instantiate(ragdollPrefab, rootTransform.position, rootTransform.rotation);

		Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
		foreach (Transform bone in root.GetComponentsInChildren<Transform>())
		{
			// The first bone of a name wins.
			if (!bones.ContainsKey(bone.name))
			{
				bones.Add(bone.name, bone);
			}
		}

		foreach (Transform part in ragdoll.GetComponentsInChildren<Transform>())
		{
			Transform bone;
			if (part != ragdoll.transform && bones.TryGetValue(part.name, out bone))
			{
				part.position = bone.position;
				part.rotation = bone.rotation;
			}
		}
		return ragdoll;
	}
}
