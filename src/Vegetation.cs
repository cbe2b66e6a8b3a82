/*
 * Shows or hides a vegetation object by its distance to the camera, either instantly or with a
 * fade. CheckCull switches every child renderer on or off against the squared cull distance. Show
 * and Hide fade the object's own renderer material alpha to 1 or 0 over 1.5 seconds, and they
 * ignore the call while a fade runs or when already in the target state. The camera, transform and
 * renderers are looked up on first use and kept.
 */
using UnityEngine;
using System.Collections;

public class Vegetation : MonoBehaviour 
{
	public float cullDistance = 20.0f;

	private Transform _camTrans;
	private Transform camTrans
	{
		get 
		{
			if (_camTrans == null)
			{
				GameObject cam = GameObject.FindWithTag("CameraSystem");
				if (cam)
				{
					// Uses the first Camera under the CameraSystem-tagged object; stays null, and
					// is looked up again later, if no such object exists.
					_camTrans = cam.GetComponentInChildren<Camera>().transform;
				}
			}
			return _camTrans;
		}
	}
	
	private Transform _trans;
	public Transform trans
	{
		get 
		{
			if (_trans == null)
			{
				_trans = base.transform;
			}
			return _trans;
		}
	}
	
	private float sqrCull;
	private Renderer[] _renderers;
	private Renderer[] renderers
	{
		get
		{
			if (_renderers == null)
			{
				_renderers = GetComponentsInChildren<Renderer>();
			}
			return _renderers;
		}
	}
	
	private bool fading = false;
	
	void Start()
	{
		// Squared once so that distance checks avoid a square root.
		sqrCull = cullDistance * cullDistance;
	}
	
	public void CheckCull()
	{
		// Compares squared distances; with cullDistance 20, anything under 400 squared units stays
		// visible.
		float sqrDist = Vector3.SqrMagnitude(camTrans.position - trans.position);
		bool enable = sqrDist < sqrCull;
		foreach (Renderer rend in renderers)
		{
			rend.enabled = enable;
		}
	}
	
	public void Show()
	{
		if (fading) return;
		// Show and Hide test only this object's own renderer, not the children that CheckCull
		// switches.
		if (renderer.enabled) return;
		StartCoroutine("Fade", 1.0f);
	}
	
	public void Hide()
	{
		if (fading) return;
		if (!renderer.enabled) return;
		StartCoroutine("Fade", 0.0f);
	}
	
	IEnumerator Fade(float targetAlpha) 
	{
		// Turned on before fading in so the rising alpha can be seen.
		if (targetAlpha == 1.0f) renderer.enabled = true;
		
		fading = true;
		Material m = renderer.material;
		Color c = GetColor(m);
		Color src = c;
		Color dest = new Color(c.r, c.g, c.b, targetAlpha);
		
		Timer timer = new Timer(1.5f);
		while (timer) {
			c = Color.Lerp(src, dest, timer.progress);
			SetColor(m, c);
			yield return null;
		}
		SetColor(m, dest);
		// Only the fade to 0 turns the renderer off, after the final alpha is set.
		if (targetAlpha == 0.0f) renderer.enabled = false;
		else if (targetAlpha == 1.0f) renderer.enabled = true;
		
		fading = false;
	}
	
	Color GetColor(Material m)
	{
		if (m.HasProperty("_Color"))
		{
			return m.GetColor("_Color");
		}
		else if (m.HasProperty("_TintColor"))
		{
			return m.GetColor("_TintColor");
		}
		// A material with neither colour property yields clear, and SetColor then leaves it
		// unchanged.
		return Color.clear;
	}
	
	void SetColor(Material m, Color c)
	{
		if (m.HasProperty("_Color"))
		{
			m.SetColor("_Color", c);
		}
		else if (m.HasProperty("_TintColor"))
		{
			m.SetColor("_TintColor", c);
		}
	}
}
