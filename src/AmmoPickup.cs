/*
 * An ammo pickup. When Deactivate runs, it adds clips to the firearm of the character that set off
 * its trigger and plays a pickup sound if one is found. It then fades, rises and spins for 0.3
 * seconds before destroying itself.
 */
using UnityEngine;
using System.Collections;

public class AmmoPickup : TriggeredEvent {
	
	public int extraClips = 1;
	
	private GameObject character;
	public GameObject outline;
	public Material fadeMaterial;
	private ManagedClip ammoClip;
	
	private void Start(){
		Activate();
	}
	
	public override void Activate(){
		//do nothing
	}
	
	public override void Deactivate(){
		TriggerEventOnTrigger trigger = GetComponent<TriggerEventOnTrigger>();
		// The character is the object recorded by the TriggerEventOnTrigger on this same object; a
		// Weapon_Firearm must exist among its children.
		character = trigger.triggerObject;
		Weapon_Firearm characterWeapon = character.GetComponentInChildren<Weapon_Firearm>();
		
		// Ammunition grows by whole clips: extraClips 1 with a clipSize of 30 adds 30 rounds.
		characterWeapon.ammunition += extraClips * characterWeapon.clipSize;
		
		ammoClip = ManagedAudio.GetClip("pickup_ammo");
		if(ammoClip != null){
			ammoClip.PlayOnce(transform.position);
		}
		
		StartCoroutine(PickedUp());
	}
	
	private IEnumerator PickedUp(){
		// Taken: its trigger is off while it rises and spins away, so it is taken once.
		collider.enabled = false;
		//switch to new material and do outro
		outline.active = false;
		renderer.material = fadeMaterial;
		
		Timer timer = new Timer(0.3f);
		
		Color endColor = Color.clear;
		// The fade starts from fadeMaterial's own color, because it is read after the swap.
		Color startColor = renderer.material.color;
		Vector3 destination = new Vector3(0, 1, 0);
		destination = transform.position + destination;
		
		while(timer){
			renderer.material.color = Color.Lerp(startColor, endColor, timer.progress);
			// Each frame lerps from the current position with a rising factor, so the pickup
			// speeds up as progress grows.
			transform.position = Vector3.Lerp(transform.position, destination, timer.progress);
			
			float degreesPerSecond = 1000f;
			transform.localRotation = Quaternion.AngleAxis(degreesPerSecond * Time.time, Vector3.up);
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
}
