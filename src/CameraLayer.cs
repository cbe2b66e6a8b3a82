using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the current script and an incoming one. weight is this layer's share in compositing, and
/// crossfadeFrac blends current towards crossFadeScript.
/// </summary>
[System.Serializable]
public class CameraLayer
{
    CameraScript current;

    CameraScript crossFadeScript;

    public float weight = 0.0f;

    public int layerNumber;

    float crossfadeFrac = 0.0f;

    MonoBehaviour coroutineRunner;

    public CameraLayer(MonoBehaviour runner, int number)
    {
        coroutineRunner = runner;
        layerNumber = number;
    }

    public bool fading = false;

    // Counts the hard cuts, so a fade that a hard cut has overtaken ends where it is.
    int cuts = 0;

    public Coroutine CrossFade(CameraScript r, float duration, EasingType t, bool useTimeScale)
    {
        return coroutineRunner.StartCoroutine(CrossFadeImpl(r, duration, t, useTimeScale));
    }

    IEnumerator CrossFadeImpl(CameraScript r, float duration, EasingType t, bool useTimeScale)
    {
        // The incoming script starts moving before any wait, so it is already running while
        // queued.
        if(r)
            r.StartMoving();
                
        // Waits for a running script crossfade or weight fade to end first, so crossfades on one
        // layer run one after another.
        while (fading)
        {
            yield return null;
        }
        // An empty layer fades its weight in, and a null target fades its weight out. Every other
        // case blends scripts.
        if (current == null && r != null)
        {
            current = r;
            yield return coroutineRunner.StartCoroutine(FadeLayer(1.0f, duration, useTimeScale));
        }
        else if (current != null && r == null)
        {
            yield return coroutineRunner.StartCoroutine(FadeLayer(0.0f, duration, useTimeScale));
        }
        else
        {
            yield return coroutineRunner.StartCoroutine(CrossFadeScript(r, duration, t, useTimeScale));
        }
    }

    public Coroutine HardCut(CameraScript c)
    {
        if (c)
            c.StartMoving();

        cuts++;
        ForceTo(c);

        // Yielding on this null result only waits one frame.
        return null;
    }

    void ForceTo(CameraScript c)
    {
        if(current)
            current.StopMoving();
        
        if(crossFadeScript)
            crossFadeScript.StopMoving();
        
        current = c;
        crossfadeFrac = 0.0f;
        crossFadeScript = null;
        fading = false;
        // Any script gets full weight, and null empties the layer.
        this.weight = c == null ? 0.0f : 1.0f;
    }

    IEnumerator CrossFadeScript(CameraScript c, float duration, EasingType easingType, bool useTimeScale)
    {
        fading = true;
        int cut = cuts;

        crossFadeScript = c;

        Timer timer = new Timer(duration, useTimeScale);

        while (timer && cut == cuts)
        {
            float easedValue = timer.progress;
            switch (easingType)
            {
                case EasingType.none:
                    easedValue = timer.progress;
                    break;
                case EasingType.easeIn:
                    easedValue = EasingFunction.easeIn.Ease(timer.progress);
                    break;
                case EasingType.easeOut:
                    easedValue = EasingFunction.easeOut.Ease(timer.progress);
                    break;
                case EasingType.easeInOut:
                    easedValue = EasingFunction.easeInOut.Ease(timer.progress);
                    break;
                case EasingType.easeInOutMild:
                    easedValue = EasingFunction.easeInOutMild.Ease(timer.progress);
                    break;
            }

            crossfadeFrac = easedValue;

            yield return null;
        }

        if (cut != cuts)
            yield break;

        // Cleared before ForceTo so that ForceTo does not stop the incoming script as it becomes
        // current. ForceTo also resets fading, which releases queued crossfades.
        crossFadeScript = null;
        ForceTo(c);
    }

    IEnumerator FadeLayer(float w, float duration, bool useTimeScale)
    {
        // Fades from whatever weight the layer has now. Crossfades queued meanwhile wait for it.
        fading = true;
        int cut = cuts;
        float from = weight;
        float to = w;
        
        Timer t = new Timer(duration, useTimeScale);
        while(t && cut == cuts)
        {
            weight = Mathf.Lerp(from, to, t.progress);
            yield return null;
        }

        if (cut != cuts)
            yield break;

        // Snaps to the target, since the timer may end short of progress 1.
        weight = w;
        fading = false;
        
        if(weight == 0.0f)
        {
            // A fully faded layer is emptied, which also stops its current script.
            ForceTo(null);
        }
    }

    public void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 fwd, ref Vector3 up, ref float fov)
    {
        // A zero crossfadeFrac means no blend is running. With no current script, the inputs pass
        // through unchanged.
        if(crossfadeFrac == 0.0f)
        {
            if (current)
            {
                current.GetPositionAndLookVector(ref pos, ref fwd, ref up);
                current.GetFieldOfView(ref fov);
            }
                
        }
        else
        {
            // The incoming script starts from the same inputs as the current one.
            Vector3 crossPos = pos;
            Vector3 crossFwd = fwd;
            Vector3 crossUp = up;
            float crossFov = fov;

            if (current)
            {
                current.GetPositionAndLookVector(ref pos, ref fwd, ref up);
                current.GetFieldOfView(ref fov);
            }
            
            if (crossFadeScript)
            {
                crossFadeScript.GetPositionAndLookVector(ref crossPos, ref crossFwd, ref crossUp);
                crossFadeScript.GetFieldOfView(ref crossFov);
            }

            pos = Vector3.Lerp(pos, crossPos, crossfadeFrac);
            // Directions use Slerp so the look vector turns smoothly. Position and FOV blend
            // linearly.
            fwd = Vector3.Slerp(fwd, crossFwd, crossfadeFrac);
            up = Vector3.Slerp(up, crossUp, crossfadeFrac);
            fov = Mathf.Lerp(fov, crossFov, crossfadeFrac);
        }
    }
}
