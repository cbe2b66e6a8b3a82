/*
 * Forwards the pre-cull and post-render callbacks on this object to the CharacterShadow on its
 * parent.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CharacterShadowHelper : MonoBehaviour 
{
	CharacterShadow shadow;

	void Start () 
	{
		shadow = transform.parent.GetComponent<CharacterShadow>();
	}

	void OnPreCull()
	{
		shadow.OnPreCull ();
	}

	void OnPostRender()
	{
		shadow.OnPostRender ();
	}
}
