using UnityEngine;
using System.Collections.Generic;

public class HolmesVisionEnemy : MonoBehaviour {
	/// <summary>
	/// The QTE prompts show at random ones of these; no entry in bones may be null.
	/// </summary>
	public List<Transform>	bones;
	public bool				useHolmesVision = false;
	
	// Visualize the points we want to glow
	void OnDrawGizmos()
	{
		foreach(var bone in bones)
		{
			Gizmos.DrawSphere(bone.position, 0.05f);
		}
	}
}
