/*
 * Acts as the scene-wide noise hub: Awake stores the latest instance in a static field, and
 * listeners subscribe without duplicates. Each registered noise is handed to every subscribed
 * AIEars, in subscription order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AuditorySystem : MonoBehaviour {
	List<AIEars> listeners = new List<AIEars>();
	
	public static AuditorySystem instance;
	void Awake() {
		instance = this;
	}
	
	public void SubscribeListener (AIEars ears) {
		if(listeners.Contains(ears)) {
			return;
		}
		listeners.Add(ears);
	}
	
	public void UnsubscribeListener (AIEars ears) {
		if(!listeners.Contains(ears)) {
			return;
		}
		listeners.Remove(ears);
	}
	
	public void RegisterNoise(Noises.Noise noise) {
		foreach(AIEars ears in listeners) {
			ears.ListenForNoise(noise);
		}
	}
}
