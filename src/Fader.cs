/*
 * Draws a full-screen colored quad whose alpha is animated to fade the view in or out, with one
 * lazily created component driving everything through static members. Callers use the static
 * FadeIn, FadeOut, FadeTo, Clear and Maxxed, which start or stop a coroutine on that component.
 * Fade changes the shared alpha each frame, and OnRenderObject reads it to draw the quad with a
 * material built from the embedded shader. The same file also holds the Aspect helpers, which move
 * and scale a pixel rect when its containing context rect changes size.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Fader : MonoBehaviour
{
	public const string shader = @"Shader ""Hidden/Fader""{
	Properties
	{
	}
	Category
	{
	    Tags { ""Queue""=""Overlay"" }
	    Lighting Off
		Blend SrcAlpha OneMinusSrcAlpha
		ZWrite Off
	    ColorMask RGB
	    BindChannels 
	    {
	        Bind ""Color"", color
	        Bind ""Vertex"", vertex
	    }
	    SubShader
	    {
	        Pass
	        {
	        }
	    }
	}}";

	/// <summary>
	/// Where the quad sits between the clip planes: 1 puts it at the near plane, 0 at the far
	/// plane.
	/// </summary>
	public static float depth = 1.0f;

	static Fader _instance = null;
	static Material _material = null;

	/// <summary>
	/// Set only while a Fade coroutine runs, so the public calls know whether to stop the running
	/// one first.
	/// </summary>
	static bool _fading = false;
	static Color fadeColor = Color.black;

	/// <summary>
	/// Creates a GameObject holding the component on first access, and again after OnDestroy clears
	/// the field.
	/// </summary>
	public static Fader instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("Fader");
				_instance = (Fader)go.AddComponent(typeof(Fader));
			}
			return _instance;
		}
	}

	public static Material material
	{
		get
		{
			if (_material == null)
			{
				_material = new Material(shader);
				GameObject.DontDestroyOnLoad(_material);
			}
			return _material;
		}
	}

	public static bool fading
	{
		get
		{
			return _fading;
		}
	}

	/// <summary>
	/// Copies only RGB, because the alpha belongs to the fade routines and must not be changed from
	/// outside.
	/// </summary>
	public static Color color
	{
		get
		{
			return fadeColor;
		}
		set
		{
			fadeColor.r = value.r;
			fadeColor.g = value.g;
			fadeColor.b = value.b;
		}
	}

	/// <summary>
	/// Resets the shared state so the next access starts a fresh, fully transparent instance.
	/// </summary>
	void OnDestroy() { _instance = null; _fading = false; fadeColor.a = 0f; }

	void OnRenderObject()
	{
		// Skips cameras whose culling mask includes the named layer, and skips the draw while the
		// overlay is invisible.
		if (Physical.ContainsLayer(Camera.current.cullingMask, "InvisiWallAndRefraction") || fadeColor.a == 0f)
			return;

		GL.PushMatrix();
		GL.LoadOrtho();
		
		material.SetPass(0);
		GL.Begin(GL.QUADS);
		GL.Color(fadeColor);
		// Each corner uses the same z, taken from depth between the current camera's far and near
		// planes.
		GL.Vertex(new Vector3(0,0, Mathf.Lerp(Camera.current.farClipPlane, Camera.current.nearClipPlane, depth)));
		GL.Vertex(new Vector3(0,1, Mathf.Lerp(Camera.current.farClipPlane, Camera.current.nearClipPlane, depth)));
		GL.Vertex(new Vector3(1,1, Mathf.Lerp(Camera.current.farClipPlane, Camera.current.nearClipPlane, depth)));
		GL.Vertex(new Vector3(1,0, Mathf.Lerp(Camera.current.farClipPlane, Camera.current.nearClipPlane, depth)));
		GL.End();

		GL.PopMatrix();
	}

	public static Coroutine FadeIn(float time)
	{
		instance.enabled = true;
		if (_fading)
			instance.StopAllCoroutines();
		// Starts from the current alpha rather than 1, so a fade that is cut off partway continues
		// smoothly.
		return instance.StartCoroutine(instance.Fade(fadeColor.a, 0f, time));
	}

	public static Coroutine FadeOut(float time)
	{
		instance.enabled = true;
		if (_fading)
			instance.StopAllCoroutines();
		return instance.StartCoroutine(instance.Fade(fadeColor.a, 1f, time));
	}

	public static Coroutine FadeTo(float to, float time)
	{
		if (_fading)
			instance.StopAllCoroutines();
		return instance.StartCoroutine(instance.Fade(fadeColor.a, to, time));
	}

	/// <summary>
	/// Hides the overlay at once and disables the component, so nothing draws until the next fade.
	/// </summary>
	public static void Clear()
	{
		instance.StopAllCoroutines();
		_fading = false;
		fadeColor.a = 0f;
		instance.enabled = false;
	}

	/// <summary>
	/// Makes the overlay fully opaque at once, with no animation.
	/// </summary>
	public static void Maxxed()
	{
		instance.enabled = true;
		instance.StopAllCoroutines();
		_fading = false;
		fadeColor.a = 1f;
	}
	
	IEnumerator Fade(float sourceAlpha, float targetAlpha, float time)
	{
		instance.enabled = true;
		_fading = true;
		fadeColor.a = sourceAlpha;
		// Waits one frame so the starting alpha is drawn before timing begins.
		yield return null;

		// Real time ignores Time.timeScale, so fades still run while the game is paused; with time
		// 2, source 0 and target 1, alpha is 0.25 after 0.5 seconds.
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < time)
		{
			yield return null;
			fadeColor.a = Mathf.Lerp(sourceAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime)/time);
		}

		yield return null;

		// Snaps to the exact target, because the last lerp step can stop short of it; a time of 0
		// skips the loop and lands here directly.
		fadeColor.a = targetAlpha;
		_fading = false;
		// Fully transparent means nothing is left to draw, so the component turns itself off.
		if (fadeColor.a == 0f) instance.enabled = false;
	}
}

[Serializable]
public class AnchorSettings
{
	public PivotType anchorType = PivotType.fixedAlign;
	public Vector2 anchorPoint = new Vector2(0.5f, 0.5f);
}

[Serializable]
public class AspectSettings
{
	public AspectType aspectType;
	public float scalePercentage = 1f;

	[HideInInspector]
	public float dpiFactor = 1f;
}

[Serializable]
public class Aspect
{
	public bool scaleWithDPI = false;
	public AnchorSettings anchor = new AnchorSettings();
	public AspectSettings aspect = new AspectSettings();

	/// <summary>
	/// TransformToRect gives a point's fractional position inside the rect, and TransformFromRect
	/// is its inverse.
	/// </summary>
	public static Vector2 TransformToRect(Vector2 vec, Rect bbx)
	{
		return new Vector2((vec.x - bbx.x)/bbx.width, (vec.y - bbx.y)/bbx.height);
	}

	public static Vector2 TransformFromRect(Vector2 vec, Rect bbx)
	{
		return new Vector2(bbx.x + vec.x * bbx.width, bbx.y + vec.y * bbx.height);
	}

	/// <summary>
	/// With anchor (0.5,0.5), rect (0,0,100,100), old context 200x200 and new context 400x400: the
	/// point is (50,50), the fraction is (0.25,0.25), the new point is (100,100), and the offset is
	/// (50,50).
	/// </summary>
	public Vector2 GetAnchorPointOffset(Rect oldPixelRect, Rect oldContext, Rect newContext)
	{
		Vector2 pt = TransformFromRect(anchor.anchorPoint, oldPixelRect);	// Get point
		Vector2 pct = TransformToRect(pt, oldContext);						// Convert to block
		pct = TransformFromRect(pct, newContext);							// Convert to new block
		return pct - pt;													// return the offset
	}
	
	Vector2 GetScaleMultiplier(AspectType type, Rect oldPixelRect, Rect oldContext, Rect newContext)
	{
		Vector2 scale = new Vector2(1, 1);
		// In scaleWidth and scaleHeight the derived axis works out equal to the driven one, so the
		// rect keeps its aspect ratio.
		float aspectRatio = oldPixelRect.width / oldPixelRect.height;
		
		switch (type)
		{
			case AspectType.scaleWithResolution:
				// The scale is (1+scalePercentage) raised to log2 of the context growth: with 0.5,
				// doubling the width gives 1.5, and halving it gives 1/1.5.
				scale.x = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.width/oldContext.width, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				scale.y = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.height/oldContext.height, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				break;
			case AspectType.keepPixelSize:
				scale.x *= (scaleWithDPI ? aspect.dpiFactor : 1);
				scale.y *= (scaleWithDPI ? aspect.dpiFactor : 1);
				break;
			case AspectType.scaleWidth:
				scale.x = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.width/oldContext.width, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				scale.y = oldPixelRect.width * scale.x / aspectRatio / oldPixelRect.height;
				break;
			case AspectType.scaleHeight:
				scale.y = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.height/oldContext.height, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				scale.x = oldPixelRect.height * scale.y * aspectRatio / oldPixelRect.width;
				break;
			case AspectType.scaleHeightOnly:
				scale.y = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.height/oldContext.height, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				break;
			case AspectType.scaleWidthOnly:
				scale.x = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.width/oldContext.width, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
				break;
			case AspectType.scaleSmart:
				float contextAspectRatio = newContext.width/newContext.height;
				// When the new context is narrower than the rect, height drives the scale;
				// otherwise width does.
				if (contextAspectRatio < aspectRatio)	// Context type diff, so we scale up height
				{
					scale.y = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.height/oldContext.height, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
					scale.x = oldPixelRect.height * scale.y * aspectRatio / oldPixelRect.width;
				}
				else
				{
					scale.x = Mathf.Pow(1 + aspect.scalePercentage, Mathf.Log(newContext.width/oldContext.width, 2)) * (scaleWithDPI ? aspect.dpiFactor : 1);
					scale.y = oldPixelRect.width * scale.x / aspectRatio / oldPixelRect.height;
				}
				break;
		}
		return scale;
	}
	
	/// <summary>
	/// Shifts by the anchor's share of the size change so the anchor point stays fixed: with anchor
	/// x 0.5, width 100 and scale 2, x moves by -50 and width becomes 200.
	/// </summary>
	public Rect ScaleAroundAnchor(Rect r, Vector2 scale)
	{
		r.x -= anchor.anchorPoint.x * (r.width * (scale.x - 1));
		r.y -= anchor.anchorPoint.y * (r.height * (scale.y - 1));
		r.width *= scale.x;
		r.height *= scale.y;
		return r;
	}
	
	/// <summary>
	/// Translates the rect so its anchor point lands on screenPos, with the size left unchanged.
	/// </summary>
	public Rect MoveToPoint(Rect r, Vector2 screenPos)
	{
		Vector2 pt = TransformFromRect(anchor.anchorPoint, r);
		Vector2 dif = screenPos - pt;
		r.x += dif.x;
		r.y += dif.y;
		return r;
	}
	
	public Rect ConvertRectToNewContext(Rect oldPixelRect, Rect oldContext, Rect newContext)
	{
		Rect r = oldPixelRect;
        
		// step 0: Compute anchor point movement between contexts
		Vector2 diff = GetAnchorPointOffset(oldPixelRect, oldContext, newContext);
		r.x += diff.x; r.y += diff.y;

		// step 1: Get scale multiplier
		Vector2 scale = GetScaleMultiplier(aspect.aspectType, oldPixelRect, oldContext, newContext);

		// step 2: Apply scale multiplier with respect to anchor already present on rect
		r = ScaleAroundAnchor(r, scale);
		
		return r;
	}
}
