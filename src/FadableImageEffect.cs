using UnityEngine;
using System.Collections;

/// <summary>
/// Image effect that can be switched off/ faded when not needed
/// </summary>
[ExecuteInEditMode]
public abstract class FadableImageEffect : ImageEffectBase {
    public float effectStrength = 1f;

    /// <summary>
    /// Fade in or out the effect strength to target amount
    /// </summary>
    /// <param name="targetStrength">strength of the effect</param>
    /// <param name="duration">time it takes to reach target amount</param>
    public Coroutine FadeStrength(float targetStrength, float duration)
    {
        // The coroutine is started and stopped by its string name so that a new fade can cancel a
        // running one; renaming Fade would silently break that cancellation.
        StopCoroutine("Fade");
        return StartCoroutine("Fade", new FadeInfo(targetStrength, duration));
    }
    private IEnumerator Fade(FadeInfo info)
    {
        Timer timer = new Timer(info.duration, true);
        // The fade begins at the current strength, so a fade that interrupts another one carries
        // on from the value it reached.
        float start = effectStrength;
        while (timer) {
            effectStrength = Mathf.Lerp(start, info.targetValue, timer.progress);
            yield return null;
        } 
        // The target is set exactly at the end because the last lerp step may land just short of
        // it.
        effectStrength = info.targetValue;
    }
}
/// <summary>
/// Easy parameter struct
/// </summary>
public struct FadeInfo {
    public float targetValue;
    public float duration;
    public FadeInfo(float targetValue, float duration)
    {
        this.targetValue = targetValue;
        this.duration = duration;
    }
}
