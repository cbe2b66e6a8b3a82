using UnityEngine;
using System.Collections;

public class HitFlash : MonoBehaviour
{
	public Material flashMaterial;
	public Renderer ren;
	
	// Time in seconds
	public float flashDuration = 0.15f;
	public float targetAlpha = 1f;

	void Start()
	{
		// Prefers the skinned mesh, the usual body of a character, and falls back to any child
		// renderer.
		if (ren == null)
		{
			ren = GetComponentInChildren<SkinnedMeshRenderer>();
		
			if (ren == null)
				ren = GetComponentInChildren<Renderer>();
		}
	}
	
	/// <summary>
	/// Message receiver for hits; a body is needed before any flash shows.
	/// </summary>
	void OnHit()
	{
	}
	
	System.Collections.IEnumerator Flash()
	{
		yield break;
	}
	               
}
