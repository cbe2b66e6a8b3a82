/*
 * Draws a full-screen colour overlay in OnGUI at depth FADE_DEPTH through a lazily created
 * singleton that survives scene loads. The static Clear, Maxxed, FadeIn, FadeOut and FadeTo
 * methods all route to instance.Fade. Fade stops any running fade and interpolates from the
 * current alpha to the target.
 */
using UnityEngine;
using System.Collections;

public class FaderOnGUI : MonoBehaviour {

    public const int FADE_DEPTH = -1000;
    public const float DEFAULT_TIME = 0.3f;

    private static FaderOnGUI _instance = null;
    public static FaderOnGUI instance {
        get {
            if (_instance == null) {
				GameObject go = new GameObject("FaderOnGUI");
                _instance = go.AddComponent<FaderOnGUI>();
				DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    private static Texture2D _blankTexture;
    public static Texture2D blankTexture {
        get {
            if (_blankTexture == null) {
                _blankTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                _blankTexture.SetPixel(0, 0, Color.white);
                _blankTexture.Apply();
            }
            return _blankTexture;
        }
    }
    
    public static Color color = Color.black;
    public static bool fading { get; private set; }

	
	private float _faderAlpha;
	private float faderAlpha {
		get { return _faderAlpha; }
		set { 
			_faderAlpha = value;
			// Setting alpha to 0 disables the component, so OnGUI stops drawing. The fade
			// coroutine keeps running on a disabled component, and any later nonzero alpha turns
			// drawing back on.
			enabled = _faderAlpha > 0f;
		}
	}
	

    #region Public static methods

    public static void Clear()
    {
        FadeTo(0f, 0f);
    }

    public static void Maxxed()
    {
        FadeTo(1f, 0f);
    }

    public static Coroutine FadeIn()
    {
        return FadeIn(DEFAULT_TIME);
    }

	public static Coroutine FadeIn(float time)
    {
        return FadeTo(0f, time);
    }

    public static Coroutine FadeOut()
    {
        return FadeOut(DEFAULT_TIME);
    }

	public static Coroutine FadeOut(float time)
    {
        return FadeTo(1f, time);
    }

	public static Coroutine FadeTo(float to, float time)
    {
        return instance.Fade(to, time);
    }
    #endregion


	#region Private methods
	
	// Interrupt current fade operation and start a new fade to new target.
	Coroutine Fade(float targetValue, float duration)
    {
		// Interrupting a fade does not make the overlay jump, because the new fade starts from the
		// current alpha. For example, a FadeOut halted at 0.5 followed by FadeIn goes from 0.5 to
		// 0.
		StopAllCoroutines();
		return StartCoroutine(_Fade(targetValue, duration));
	}


	// User coroutine when interpolation will take multiple frames
	IEnumerator _Fade(float targetAlpha, float time)
    {
		fading = true;
		float startAlpha = faderAlpha;
		
		Timer t = new Timer(time, true);
		while(t)
        {
			// With a start of 0, a target of 1 and progress 0.25, alpha becomes 0.25.
			faderAlpha = Mathf.Lerp(startAlpha, targetAlpha, t.progress);
			yield return null;
		}
        // The exact target is assigned after the loop, so the final alpha does not depend on the
        // last frame's progress.
        faderAlpha = targetAlpha;
		
		fading = false;
	}
	#endregion


	#region Unity3d hooks

    protected void OnGUI()
    {
		// The rectangle reaches 10 pixels past every screen edge, so the overlay covers the whole
		// screen.
		Rect overlayRect = new Rect(-10f, -10f, Screen.width + 20f, Screen.height + 20f);
		
		GUI.depth = FADE_DEPTH;
		// The texture is white, so GUI.color alone sets both the overlay's colour and its opacity.
		GUI.color = new Color(color.r, color.g, color.b, faderAlpha);
		GUI.DrawTexture(overlayRect, blankTexture);
    }
	#endregion
}
