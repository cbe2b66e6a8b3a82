/*
 * Renders strings to textures offscreen. Awake turns this object into a disabled orthographic
 * camera carrying a GUILayer, a foreground GUIText, dropShadowCount shadow GUITexts and a
 * GradientMultiplier, all on textRenderLayer. GetText caches results by string, so CreateText runs
 * once for each distinct text. CreateText sets up the GUITexts, measures their combined screen
 * rect and renders into a temporary render texture. It can then tint the result with the gradient
 * before copying the pixels into a new Texture2D.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextGenerator : MonoBehaviour {
	public LayerMask textRenderLayer;
	public Font font;
	public Color foregroundColor = Color.white;
	public Color dropshadowColor = Color.black;
	public int fontSize = 22;
	public int dropShadowCount = 8;
	public Vector2[] offsets;
	
	private GUIText foreground;
	private GUIText[] dropshadows;
	private Camera cam;
	private GradientMultiplier gradient;
	private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Detaching and resetting the transform puts the GUITexts at viewport position (0, 1), the
	/// top-left corner, wherever the object was spawned.
	/// </summary>
	private void Awake() {
		transform.parent = null;
		transform.position = Vector3.up;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		gameObject.layer = Physical.ToLayerNumber(textRenderLayer);
		cam = gameObject.AddComponent<Camera>();
		cam.isOrthoGraphic = true;
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.backgroundColor = Color.clear;
		// The camera sees only the text layer and clears to transparent, so only the text carries
		// alpha in the result.
		cam.cullingMask = (int)textRenderLayer;
		
		gameObject.AddComponent<GUILayer>();
		foreground = gameObject.AddComponent<GUIText>();
		
		dropshadows = new GUIText[dropShadowCount];
		for(int i = 0; i < dropShadowCount; i++) {
			GameObject realDropshadow = new GameObject("dropshadow " + i);
			realDropshadow.layer = Physical.ToLayerNumber(textRenderLayer);
			realDropshadow.transform.parent = transform;
			// The small negative z places the shadows behind the foreground text in GUI draw
			// order.
			realDropshadow.transform.position = Vector3.up + Vector3.forward * -0.1f;
			dropshadows[i] = realDropshadow.AddComponent<GUIText>();
		}
		
		gradient = gameObject.AddComponent<GradientMultiplier>();
		// Disabled so it never renders on its own; CreateText triggers the render explicitly.
		cam.enabled = false;
	}
	
	public void SetFont(Font newFont) {
		font = newFont;
	}
	
	public Texture2D GetText(string text) {
		return GetText(text, font, fontSize, foregroundColor, dropshadowColor, offsets);
	}
	public Texture2D GetText(string text, int fontSize) {
		return GetText(text, font, fontSize, foregroundColor, dropshadowColor, offsets);
	}
	public Texture2D GetText(string text, int fontSize, params Vector2[] offsets) {
		return GetText(text, font, fontSize, foregroundColor, dropshadowColor, offsets);
	}
	public Texture2D GetText(string text, int fontSize, Color foreground, params Vector2[] offsets) {
		return GetText(text, font, fontSize, foreground, dropshadowColor, offsets);
	}
	public Texture2D GetText(string text, Font font, int fontSize, Color foregroundColor, Color dropshadowColor, params Vector2[] offsets) {
		return GetText (text, font, fontSize, foregroundColor, dropshadowColor, Color.white, Color.white, offsets);
	}
	public Texture2D GetText(string text, Font font, int fontSize, Color foregroundColor, Color dropshadowColor, Color gradientBottom, Color gradientTop, params Vector2[] offsets) {
		// The cache key is only the text, so a later call with the same string but a different
		// font, size, colors or offsets returns the first texture.
		if(!textures.ContainsKey(text)) {
			textures.Add(text, CreateText(text, font, fontSize, foregroundColor, dropshadowColor, gradientBottom, gradientTop, offsets));
		}
		return textures[text];
	}
	
	private Texture2D CreateText(string text, Font font, int fontSize, Color foregroundColor, Color dropshadowColor, Color gradientBottom, Color gradientTop, params Vector2[] offsets) {
		foreground.font = font;
		foreground.material.color = foregroundColor;
		foreground.fontSize = fontSize;
		foreground.text = text;
		
		for(int i = 0; i < dropshadows.Length; i++) {
			GUIText dropshadow = dropshadows[i];
			dropshadow.fontSize = fontSize;
			dropshadow.text = text;
			dropshadow.font = font;

			// Only the first offsets.Length shadows get an offset and the shadow color; the rest
			// are made transparent.
			if(i < offsets.Length) {
				dropshadow.pixelOffset = offsets[i];
				dropshadow.material.color = dropshadowColor;
			} else {
				dropshadow.material.color = Color.clear;
			}
		}
		
		// The render size is the union of the foreground rect and each used shadow rect, as
		// combined by Math.Merge.
		Rect rect = foreground.GetScreenRect(cam);
		for(int i = 0; i < offsets.Length; i++) {
			rect = Math.Merge(rect, dropshadows[i].GetScreenRect(cam));
		}
		
		cam.targetTexture = RenderTexture.GetTemporary((int)rect.width, (int)rect.height, 16);
		camera.Render();
		
		// The gradient pass runs only when a non-white end is requested, since white at both ends
		// would leave the image unchanged; it reads and writes the same render texture.
		if(gradientBottom != Color.white || gradientTop != Color.white) {
			gradient.top = gradientTop;
			gradient.bottom = gradientBottom;
			gradient.OnRenderImage(camera.targetTexture, camera.targetTexture);
		}
		
		RenderTexture.active = cam.targetTexture;
		Texture2D textTexture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
		textTexture2D.wrapMode = TextureWrapMode.Clamp;
		
		if(Application.platform == RuntimePlatform.OSXDashboardPlayer ||
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer) {
			// On OS X the text is read from the top of the render texture, one extra column
			// beyond the measured width; elsewhere the whole texture is read.
			rect.y = RenderTexture.active.height - rect.height;
			rect.width++;
		} else {
			rect = new Rect(0, 0, RenderTexture.active.width, RenderTexture.active.height);
		}
		textTexture2D.ReadPixels(rect, 0, 0, false);
		textTexture2D.Apply(false);
		
		// The active target is cleared and the temporary texture released after ReadPixels, which
		// has already copied the pixels into the returned Texture2D.
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(cam.targetTexture);
		
		return textTexture2D;
	}
}
