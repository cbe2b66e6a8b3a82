/*
 * An image effect that, each frame, passes a vignette texture and a strength clamped to 0..1 to
 * its material and blits the frame through it.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Mapped Vignetting")]
[ExecuteInEditMode]
public class MappedVignetting : FadableImageEffect{
	public Texture2D vignettingTexture;
	
	private void OnRenderImage(RenderTexture source, RenderTexture destination){
		effectStrength = Mathf.Clamp(effectStrength, 0f, 1f);
		
		material.SetTexture("_VignetteTex", vignettingTexture);
		material.SetFloat("_Strength", effectStrength);
		
		Graphics.Blit(source, destination, material);
	}
	
}
