/*
 * An image effect that, each frame, hands its material a ramp texture, two replacement colors and
 * a strength clamped to 0..1, then blits through it. FadeColors blends the two colors toward new
 * values over time.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Grayscale Map")]
public class GrayscaleMapEffect : FadableImageEffect{
	public Texture textureRamp;
	public Color whiteReplacement = Color.white;
	public Color blackReplacement = Color.black;
	
	public Coroutine FadeColors(Color whiteColor, Color blackColor, float fadeDuration){
		// Restarting by name interrupts a running fade, and the new fade starts from the colors
		// the old one left. StartCoroutine by name accepts one argument, so the targets travel
		// together in a ColorFadeInfo.
		StopCoroutine("_FadeColors");
		return StartCoroutine("_FadeColors", new ColorFadeInfo(whiteColor, blackColor, fadeDuration));
	}
	
	private IEnumerator _FadeColors(ColorFadeInfo info){
		Color whiteStart = whiteReplacement;
		Color blackStart = blackReplacement;
		
		Timer t = new Timer(info.duration, true);
		while(t){
			blackReplacement = Color.Lerp(blackStart, info.black, t.progress);
			whiteReplacement = Color.Lerp(whiteStart, info.white, t.progress);
			yield return null;
		}
		
		// Setting the targets after the loop lands exactly on them even if the last frame's
		// progress stopped short.
		blackReplacement = info.black;
		whiteReplacement = info.white;
	}
	
	private void OnRenderImage(RenderTexture source, RenderTexture destination) {
		// The clamp writes back to the field, so after a render the field is always within 0..1.
		effectStrength = Mathf.Clamp(effectStrength, 0f, 1f);
		
		material.SetTexture("_RampTex", textureRamp);
		material.SetColor("_White", whiteReplacement);
		material.SetColor("_Black", blackReplacement);
		material.SetFloat("_Strength", effectStrength);
		
		Graphics.Blit(source, destination, material);
    }

	public struct ColorFadeInfo{
		public Color white;
		public Color black;
		public float duration;
		
		public ColorFadeInfo(Color white, Color black, float duration){
			this.white = white;
			this.black = black;
			this.duration = duration;
		}
	}
	
}
