/*
 * Gives an AI its hearing: it registers with AuditorySystem at Start and then receives every
 * registered noise and checks its distance. On hearing a noise it pauses patrol and turns the AI's
 * navigation toward the source for five seconds, then relays the noise through the AICommunicator.
 * Noises relayed by others arrive at ReceiveTransmission and skip the range check. lastHeardNoise
 * keeps the same Noise object from being handled twice, and a hostile AI ignores noises.
 */
using UnityEngine;
using System.Collections;

public class AIEars : MonoBehaviour {
	public float hearingQuality = 1;
	
	Noises.Noise lastHeardNoise;
	Vector3 lastHeardPosition;
	AIObject ai;
	AICommunicator comm;
	void Start() {
		ai = GetComponent<AIObject>();
		comm = GetComponent<AICommunicator>();
		AuditorySystem.instance.SubscribeListener(this);
	}

	public void ListenForNoise(Noises.Noise noise) {
		if(ai.state == AIState.hostile) {
			return;
		}
		StartCoroutine("DoListenForNoise", noise);
	}
	
	IEnumerator DoListenForNoise (Noises.Noise noise) {
		float sqrDist = Vector3.SqrMagnitude(transform.position - noise.position);
		// Compares squared distances to avoid a square root; hearingQuality scales the squared
		// range, so 0.25 halves the effective radius, for example a range of 50 becomes 25.
		float sqrRange = noise.range * noise.range * hearingQuality;
		if(sqrDist < sqrRange && noise != lastHeardNoise) {
			// Waits for HearNoise, including its half-second delay, before relaying, so the noise
			// is transmitted only after focus has been scheduled.
			yield return StartCoroutine("HearNoise", noise);
			TransmitNoise(noise);
		}
		yield return null;
	}
	IEnumerator HearNoise (Noises.Noise noise) {
		if(noise == lastHeardNoise) {
			yield break;
		}
		
		// Cancelling any running focus before the delay means a new noise replaces the old one
		// instead of stacking two five-second timers.
		StopCoroutine("FocusOnSource");
		lastHeardNoise = noise;
		lastHeardPosition = noise.position;
		yield return new WaitForSeconds(0.5f);
		StartCoroutine("FocusOnSource", noise);
	}
	
	void TransmitNoise(Noises.Noise noise) {
		comm.TransmitNoise(noise);
	}

	public void ReceiveTransmission (Transmission transmission) {
		if(ai.state == AIState.hostile) {
			return;
		}
		
		NoiseTransmission n = (NoiseTransmission)transmission;
		StartCoroutine("HearNoise", n.noise);
	}
	
	IEnumerator FocusOnSource(Noises.Noise noise) {
		if(ai.state == AIState.hostile) {
			yield break;
		}
		
		ai.idle.StopPatrol();
		ai.navigation.FocusOn(noise.sourceObject);
		Timer timer = new Timer(5);
		while (timer) {
			yield return null;
		}
		// Zero doubles as "nothing heard", which hides the gizmo line.
		lastHeardPosition = Vector3.zero;
		// If the AI turned hostile during the five seconds, focus and patrol are left as they are
		// rather than restored.
		if(ai.state != AIState.hostile) {
			ai.navigation.FocusOff();
			ai.idle.ResumePatrol();
		}
	}
	
	void OnDrawGizmos() {
		DrawGizmos(0.7f);
	}
	void OnDrawGizmosSelected() {
		DrawGizmos(1);
	}
	void DrawGizmos(float alpha) {
		Gizmos.color = Color.red * alpha;
		if(lastHeardPosition != Vector3.zero) {
			Gizmos.DrawLine(transform.position + Vector3.up * 1.5f, lastHeardPosition);
		}
	}
	
	
	void OnDeath() {
		StopAllCoroutines();
		AuditorySystem.instance.UnsubscribeListener(this);
	}
	
	void OnSafeDestroy() {
		StopAllCoroutines();
		AuditorySystem.instance.UnsubscribeListener(this);
	}
}
