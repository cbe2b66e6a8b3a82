/*
 * Base for the in-game overlay, where one alpha value drives the GUI tint, the audio/video buttons
 * and the camera image effects together. Setting alpha to zero or below disables this component,
 * the buttons and the map, vignetting and blur effects. Any positive value enables them and passes
 * the value on as vignetting and map strength. Enable and Disable toggle cursor lock and fade
 * alpha over 0.2 s, each new fade replacing the one running. Scene components are found by tag on
 * first use and cached.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// GUI component for the ingame GUI, shows overlay data while in scenes to track info
/// </summary>
public class IngameInterfaceScreen : MonoBehaviour {
    private GrayscaleMapEffect _mapEffect;
    protected GrayscaleMapEffect mapEffect
    {
        get
        {
            return _mapEffect = _mapEffect ?? Hierarchy.GetComponentWithTag<GrayscaleMapEffect>("MainCamera");
        }
    }
    private MappedVignetting _vignetting;
    protected MappedVignetting vignetting
    {
        get
        {
            return _vignetting = _vignetting ?? Hierarchy.GetComponentWithTag<MappedVignetting>("MainCamera");
        }
    }
    private BlurEffect _blurEffect;
    protected BlurEffect blurEffect
    {
        get
        {
            return _blurEffect = _blurEffect ?? Hierarchy.GetComponentWithTag<BlurEffect>("MainCamera");
        }
    }

    private Camera _hudCam;
    protected Camera hudCam
    {
        get
        {
            if (_hudCam == null)
            {
                _hudCam = Hierarchy.GetComponentWithTag<Camera>("HUDCam");
            }
            return _hudCam;
        }
    }
    private Notifications _notifications;
    protected Notifications notifications
    {
        get
        {
            return _notifications = _notifications ?? Hierarchy.GetComponentWithTag<Notifications>();
        }
    }
    private ButtonManager _bm;
    protected ButtonManager bm
    {
        get
        {
            return _bm = _bm ?? Hierarchy.GetComponentWithTag<ButtonManager>();
        }
    }
    private PlayerToggling _players;
    protected PlayerToggling players
    {
        get
        {
            return _players = _players ?? Hierarchy.GetComponentWithTag<PlayerToggling>();
        }
    }
    private AudioVideoButtons _avButtons;
    protected AudioVideoButtons avButtons
    {
        get
        {
            return _avButtons = _avButtons ?? Hierarchy.GetComponentWithTag<AudioVideoButtons>();
        }
    }

    private float effectStrength
    {
        set
        {
            // Write-only, so callers only push values. Zero or below switches the three effects
            // off instead of leaving them at zero strength.
            if (value <= 0f)
            {
                SupportImageEffects.SetEnabled(mapEffect, false);
                SupportImageEffects.SetEnabled(vignetting, false);
                SupportImageEffects.SetEnabled(blurEffect, false);
            }
            else
            {
                
                SupportImageEffects.SetEnabled(mapEffect, true);
                SupportImageEffects.SetEnabled(vignetting, true);
                SupportImageEffects.SetEnabled(blurEffect, true);
                vignetting.effectStrength = value;
                mapEffect.effectStrength = value;
            }
        }
    }
    private float _alpha;
    protected float alpha {
        get
        {
            return _alpha; 
        }
        set
        {
            if (value <= 0f)
            {
                enabled = false;
                avButtons.enabled = false;
            }
            else
            {
                enabled = true;
                avButtons.enabled = true;
            }
            // The effects and avButtons get the same value on every write, including each frame of
            // a fade.
            effectStrength = value;
            avButtons.alpha = value;
            _alpha = value;
        }
    }

    /// <summary>
    /// If busy, some functionality have to wait.
    /// </summary>
    private int _busy = 0;
    /// <summary>
    /// A counter, not a flag: each true adds one and each false takes one away, so after true,
    /// true, false it still reads busy.
    /// </summary>
    protected bool busy {
        get { return _busy > 0; }
        set { _busy += value ? 1 : -1; }
    }

    /// <summary>
    /// Enable the GUI, maybe with some animation
    /// </summary>
    public virtual void Enable()
    {
        Screen.lockCursor = false;
        FadeAlpha(1f, fadeTime);
    }
    /// <summary>
    /// Disable the GUI, maybe with some animation
    /// </summary>
    public virtual void Disable() {
        Screen.lockCursor = true;
        FadeAlpha(0f, fadeTime);
    }


    protected virtual void Start()
    {
        StartCoroutine(_Start());
    }
    private IEnumerator _Start()
    {
        // Setting alpha to 0 first hides the overlay, buttons and effects at once, before the
        // waits below.
        alpha = 0;
        translator = Localization.GetTranslator();
        yield return LevelInitialization.WaitUntilReady();
        yield return Localization.WaitForTranslator();
        initialized = true;
    }
    protected Coroutine FadeAlpha(float to, float time)
    {
        // Stopping by name works because the fade was started by name. The new fade starts from
        // the current alpha, so Disable at alpha 0.6 fades from 0.6 to 0 over 0.2 s.
        StopCoroutine("DoFadeAlpha");
        return StartCoroutine("DoFadeAlpha", new FadeInfo(to, time));
    }
    private IEnumerator DoFadeAlpha(FadeInfo info)
    {
        float startValue = alpha;
        Timer t = new Timer(info.duration, true);
        while (t)
        {
            alpha = Mathf.Lerp(startValue, info.targetValue, t.progress);
            yield return null;
        }
        alpha = info.targetValue;
    }
    protected virtual void OnGUI()
    {
        // A subclass overriding OnGUI gets this check and tint only by calling the base, and this
        // return does not end the subclass's own method.
        if (alpha <= 0f || !initialized) return;
        GUI.color = new Color(1f, 1f, 1f, alpha);
    }
    protected readonly float fadeTime = 0.2f;
    private bool initialized = false;
    protected Translator translator;
}
