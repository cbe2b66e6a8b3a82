/*
 * Scales the crosshair icon toward the active player's current aim deviation. It does so only when
 * that player holds a Weapon_Firearm whose targeting is a PlayerTargeting.
 */
using UnityEngine;

public class HUDCrosshair : MonoBehaviour{
	
	private PlayerToggling _toggle;
	private PlayerToggling toggle{
		get{
			// The cast to object makes this a plain reference check, so the tag search repeats
			// only until a component has been cached.
			return _toggle = (object)_toggle != null ? _toggle : Hierarchy.GetComponentWithTag<PlayerToggling>();
		}
	}
	
	public HUDIcon crossHair;
	public float size = 0.3f;
	public float minScale = 0.8f;
	public float maxScale = 1.2f;
	public float updateSpeed = 2f;
	
	public void Update(){
		PlayerControl target = toggle.activePlayer;
		if(target == null){ return; }
		
		Weapon_Firearm weapon = target.character.weaponControl.currentWeapon as Weapon_Firearm;
		if(weapon == null){ return; }
		
		PlayerTargeting targeting = weapon.targeting as PlayerTargeting;
		if(targeting == null){ return; }
		
		// Deviation times size, kept within minScale..maxScale: a deviation of 2 with size 0.3
		// gives 0.6, which is raised to 0.8.
		float desired = Mathf.Clamp(targeting.currentDeviation * size, minScale, maxScale);
		
		crossHair.scale = Mathf.Lerp(crossHair.scale, desired, Time.deltaTime * updateSpeed);
	}
}
