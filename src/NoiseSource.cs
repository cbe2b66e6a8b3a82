/*
 * Emits a noise with noiseRange at this object's position to the AuditorySystem. For the scene
 * view, it also animates a circle growing to that range over 0.3 seconds and keeps it visible
 * another half second.
 */
using UnityEngine;
using System.Collections;

public class NoiseSource : MonoBehaviour {
	public float noiseRange = 50;
	
	public void MakeNoise() {
		Noises.Noise noise = new Noises.Noise(transform.position, noiseRange, gameObject);
		AuditorySystem.instance.RegisterNoise(noise);

		StopCoroutine("VisualiseNoise");
		StartCoroutine("VisualiseNoise", noise);
	}

	private bool audible = false;
	private float noiseDist = 0;
	IEnumerator VisualiseNoise(Noises.Noise n) {
		audible = true;
		Timer timer = new Timer(0.3f);
		noiseDist = 0;
		while(timer) {
			// Squaring progress makes the radius grow slowly at first: progress 0.5 gives a
			// quarter of noiseRange, 12.5 of the default 50.
			noiseDist = Mathf.Lerp(0, noiseRange, timer.progress * timer.progress);
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		audible = false;
	}

	void OnDrawGizmos() {
		if(audible) {
			GizmosUtils.DrawCircleXZ(transform.position, noiseDist);
		}
	}
}
