using UnityEngine;
using System.Collections;
using System.Collections.Generic;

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
	
	// This body's own copy of flashMaterial, so each body fades its flash alone.
	private Material flash;
	
	/// <summary>
	/// Message receiver for hits; a hit during a flash starts it again.
	/// </summary>
	void OnHit()
	{
		StopCoroutine("Flash");
		StartCoroutine("Flash");
	}
	
	/// <summary>
	/// The flash is one more material drawn over the body's own. It fades from targetAlpha to
	/// clear over flashDuration and is then taken off.
	/// </summary>
	System.Collections.IEnumerator Flash()
	{
		if (flash == null)
			flash = new Material(flashMaterial);
		List<Material> materials = new List<Material>(ren.sharedMaterials);
		materials.Remove(flash);
		materials.Add(flash);
		ren.sharedMaterials = materials.ToArray();
		
		Color c = flash.color;
		for (Timer t = new Timer(flashDuration); t; )
		{
			c.a = Mathf.Lerp(targetAlpha, 0f, t.progress);
			flash.color = c;
			yield return null;
		}
		
		materials.Remove(flash);
		ren.sharedMaterials = materials.ToArray();
	}
	               
}
