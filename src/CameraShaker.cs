/*
 * Adds shake and pivot effects on top of another camera pose. Shake runs a coroutine that sets a
 * vertical offset from a square wave that fades to zero over its duration. PivotShake tilts the
 * view forward and lets it return to level. GetPositionOffset applies both effects.
 */
using UnityEngine;
using System.Collections;

public class CameraShaker : AdditiveCameraScript {
	public const float shakeAmplitude =0.7f;
	public const float shakeDuration = 0.4f;
	private float shakeMagnitude;
	public int shocks = 5;
	public const float maxAngle = 30.0f;
	private float angle;

	public void Shake(float power){
		Shake (power, shocks, shakeDuration);
	}
	public void Shake(float power,int shocks){
		Shake (power, shocks, shakeDuration);
	}
	public void Shake(float power,int shocks,float shakeDuration){
		StartCoroutine (ShakeIt (power,shocks,shakeDuration));
	}
	public void PivotShake(float power){
		// Stops the running pivot so that only one coroutine writes the angle.
		StopCoroutine ("PivotIt");
		StartCoroutine ("PivotIt",power);
	}

	System.Collections.IEnumerator ShakeIt(float power,int shocks,float shakeDuration){
		var t = new Timer (shakeDuration,true);
		while (t) {
			// The envelope fades linearly: at progress 0.5 with power 1, it is 0.7 × 0.5 = 0.35
			// times the wave.
			shakeMagnitude = shakeAmplitude * power * Math.SquareWave(t.progress * shocks) * (1 - t.progress);
			yield return null;
		}
		shakeMagnitude = 0.0f;
	}
	System.Collections.IEnumerator PivotIt(float power){
		// Repeated pivots add up, clamped to 0–30 degrees.
		float to = Mathf.Clamp(angle + power,0.0f,maxAngle);
		angle = to;
		// Larger angles return faster; for example, an angle of 10 gives 0.04 seconds.
		var t = new Timer (shakeDuration / to);
		while (t) {
			angle = Mathf.Lerp(to,0.0f,t.progress);
			yield return null;
		}
		angle = 0.0f;
	}

	public override void GetPositionOffset(ref Vector3 offset, ref Vector3 fwd, Vector3 up) {
		offset += up * shakeMagnitude;
		fwd = Quaternion.AngleAxis(angle,Vector3.Cross(fwd,up)) * fwd;
	}
}
