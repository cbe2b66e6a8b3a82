using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves along the curve over duration once OnStartMoving is called, facing along the curve's
/// direction.
/// </summary>
public class CameraFollowSpline : TargetedCameraScript
{
    public CurveObject curve;

    public EasingType easingType = EasingType.easeInOut;
    float time = 0.0f;

    IEnumerator Start()
    {
        enabled = false;

        yield return LevelInitialization.WaitUntilReady();

        enabled = true;
    }

    public override void OnStartMoving()
    {
        base.OnStartMoving();
        // Started by name so that StopCoroutine by name can stop it.
        StartCoroutine("FollowSpline");
    }

    public override void OnStopMoving()
    {
        base.OnStopMoving();
        StopCoroutine("FollowSpline");
    }

    IEnumerator FollowSpline()
    {
        time = 0;
        Timer timer = new Timer(duration);
        while (timer)
        {
            float ease = timer.progress;

            switch (easingType)
            {
                case EasingType.none:
                    ease = timer.progress;
                    break;
                case EasingType.easeIn:
                    ease = EasingFunction.easeIn.Ease(timer.progress);
                    break;
                case EasingType.easeOut:
                    ease = EasingFunction.easeOut.Ease(timer.progress);
                    break;
                case EasingType.easeInOut:
                    ease = EasingFunction.easeInOut.Ease(timer.progress);
                    break;
                case EasingType.easeInOutMild:
                    ease = EasingFunction.easeInOutMild.Ease(timer.progress);
                    break;
            }
            time = ease;
            yield return null;
        }
        // Snaps to the curve's end, because the timer can finish before progress reaches 1.
        time = 1;
    }

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up)
    {
        float useTime = curve.curve.Reparameterize(time, 100);
        pos = curve.curve.Evaluate(useTime);
        // Position and direction use the same reparameterized value so that they agree.
        forward = curve.curve.Derivative(useTime);

        forward = Math.FlattenY(forward);

        up = Vector3.up;
    }
}
