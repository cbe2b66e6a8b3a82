/*
 * Shows a muzzle light and muzzle mesh for flashTime seconds after each shot, and restarts the
 * flash if the gun fires again while it is still on.
 */
using UnityEngine;
using System.Collections;

public class MuzzleFlash : MonoBehaviour
{
	public Light muzzleFlashLight;
	public float flashTime = 0.1f;
	public Renderer muzzleFlash;
	Color matCol;
	
	/// <summary>
	/// Starts true; Start's SetFlash(false) clears it before any shot.
	/// </summary>
	bool flashing = true;
	
	void Start()
	{
		matCol = muzzleFlash.material.color;
		SetFlash(false);
	}
	
	/// <summary>
	/// When off, the material colour is also set to fully transparent, and the stored colour comes
	/// back when it is turned on.
	/// </summary>
	void SetFlash(bool on)
	{
		flashing = on;
		if (muzzleFlashLight != null)
			muzzleFlashLight.enabled = on;
		muzzleFlash.enabled = on;

        if (on)
            muzzleFlash.material.color = matCol;
        else
            muzzleFlash.material.color = new Color(0, 0, 0, 0);
	}
	
	public void OnShoot()
	{
		if (flashing)
			StopCoroutine("Flash");
		
		StartCoroutine("Flash");
	}
	
	System.Collections.IEnumerator Flash()
	{
		// Turning the flash off for one frame before turning it on makes back-to-back shots show
		// as separate flashes.
		SetFlash(false);
	
		yield return null;
		
		SetFlash(true);
		
		yield return new WaitForSeconds(flashTime);
		
		SetFlash(false);
	}

}
