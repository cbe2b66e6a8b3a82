using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws a character's shadow with a camera of its own, a child of this object that carries a
/// CharacterShadowHelper to pass on the camera's OnPreCull and OnPostRender. While that camera
/// renders, the character's renderers are drawn flat in shadowColor; once it has rendered, they
/// get their own materials back.
/// </summary>
public class CharacterShadow : MonoBehaviour 
{
	/// <summary>
	/// The character whose renderers cast the shadow; the parent of this object when left empty.
	/// </summary>
	public Transform character;
	/// <summary>
	/// The flat material the character is drawn with into the shadow texture.
	/// </summary>
	public Material shadowMaterial;
	public Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

	private List<Renderer> casters = new List<Renderer>();
	private Dictionary<Renderer, Material> ownMaterials = new Dictionary<Renderer, Material>();

	void Start() 
	{
		if (character == null)
		{
			character = transform.parent != null ? transform.parent : transform;
		}
		// The shadow's own renderers (the receiver, the helper) are not casters.
		foreach (Renderer r in character.GetComponentsInChildren<Renderer>())
		{
			if (!IsBelowThis(r.transform))
			{
				casters.Add(r);
			}
		}
	}

	private bool IsBelowThis(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t == transform)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The shadow camera is about to render: the casters take the flat shadow material.
	/// </summary>
	public void OnPreCull() 
	{
		if (shadowMaterial == null || ownMaterials.Count > 0)
		{
			return;
		}
		shadowMaterial.color = shadowColor;
		foreach (Renderer r in casters)
		{
			if (r != null)
			{
				ownMaterials.Add(r, r.sharedMaterial);
				r.sharedMaterial = shadowMaterial;
			}
		}
	}

	/// <summary>
	/// The shadow camera has rendered: the casters get their own materials back.
	/// </summary>
	public void OnPostRender() 
	{
		foreach (KeyValuePair<Renderer, Material> own in ownMaterials)
		{
			if (own.Key != null)
			{
				own.Key.sharedMaterial = own.Value;
			}
		}
		ownMaterials.Clear();
	}
}
