/*
 * Reacts to a health pack being touched. When the trigger reports a player-controlled character
 * with a Medic component, that character gets a medkit, a sound and a pick-up animation; a
 * player-controlled character without one only gets a notification. Activate is empty and is
 * called from Start. Deactivate does the work, reading who touched the pack from the
 * TriggerEventOnTrigger on the same object. PickedUp disables the collider, fades and lifts the
 * pack for 0.3 seconds, then destroys it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class for controlling what happens when picking
/// up health packs
/// </summary>
#region
public class HealthPickup : TriggeredEvent {

    public GameObject outline;
    public Material fadeMaterial;
    private GameObject character;
    private ManagedClip kitClip;

    private Notifications _notifications;
    private Notifications notifications {
        get {
            if (_notifications == null)
                _notifications = Hierarchy.GetComponentWithTag<Notifications>();
            return _notifications;
        }
    }

    // Call Activate here, because we want this behaviour run without its
    // activation event being called
    private void Start() {
        Activate();
    }

    public override void Activate( ) {
    }

    // When we pick up health
    public override void Deactivate( ) {
        TriggerEventOnTrigger trigger = GetComponent<TriggerEventOnTrigger>();
        character = trigger.triggerObject;
		PlayerControl pc = character.GetComponentInChildren<PlayerControl>();
		// Only player-controlled characters are handled; for AI-controlled ones both checks fail
		// and nothing happens.
		if(pc.playerControlMode == PlayerControlMode.player && character.GetComponent<Medic>()) {
            StartCoroutine(Notify("health_watson"));
            Medic medic = character.GetComponent<Medic>();
            medic.medKits++;
            kitClip = ManagedAudio.GetClip("pickup_medkit");
            if (kitClip != null)
                kitClip.PlayOnce(transform.position);
			StartCoroutine(PickedUp());
		}
		if (pc.playerControlMode == PlayerControlMode.player && !character.GetComponent<Medic>()) {
            StartCoroutine(Notify("health_sherlock"));
		}
    }
    
    /// <summary>
    /// Notifications translates the key and shows it for 2 seconds without the typewriter effect,
    /// queued behind any message already on screen.
    /// </summary>
    private IEnumerator Notify(string message) {
        yield return notifications.DisplayMessage(
            false,
            false,
            2f,
            new string[] { message });
    }
    
    private IEnumerator PickedUp()
    {
        // Taken: its trigger is off while it rises and spins away, so it is taken once.
        collider.enabled = false;
        outline.active = false;
        renderer.material = fadeMaterial;
        Timer timer = new Timer(0.3f);
		Color endColor = Color.clear;
		Color startColor = renderer.material.color;
        Vector3 destination = new Vector3(0, 1, 0);
        destination = transform.position + destination;
        timer = new Timer(0.3f);
       
        while (timer)
        {
            renderer.material.color = Color.Lerp(startColor, endColor, timer.progress);
            // The lerp starts from the current, already moved position, so each frame covers a
            // growing share of what remains; at progress 1 the pack sits 1 unit above where it
            // started.
            transform.position = Vector3.Lerp(transform.position, destination, timer.progress);
            float degreesPerSecond = 500;
            transform.localRotation = Quaternion.AngleAxis(degreesPerSecond * Time.time, Vector3.up);
            yield return null;
        }
        Destroy(gameObject);
    }
    
}
#endregion
