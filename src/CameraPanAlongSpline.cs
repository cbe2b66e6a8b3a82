using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Pans along the curve. If rotation points exist, the look direction eases between them instead of
/// following the curve's tangent.
/// </summary>
public class CameraPanAlongSpline : CameraPanToTarget
{
    public CurveObject curve;
    float time = 0.0f;

    [System.Serializable]
    public class RotationPoint
    {
        /// <summary>
        /// A fraction from 0 to 1 of duration.
        /// </summary>
        public float startTime=0.0f;

        public Transform transform;

        /// <summary>
        /// A property, so Unity does not serialize it. GetRotations fills it in each time moving
        /// starts.
        /// </summary>
        public Quaternion rotation{get; set;}
    }

    public List<RotationPoint> rotationPoints = new List<RotationPoint>();

    IEnumerator Start()
    {
        enabled = false;

        yield return LevelInitialization.WaitUntilReady();

        enabled=true;
    }

    public override void OnStartMoving()
    {
        base.OnStartMoving();
        // The FOV restarts from startFov on every start.
        currentFov = startFov;

        GetRotations();
        if(rotationPoints.Count > 0)
            StartCoroutine("DoRotations");

        StartCoroutine("PanAlongSpline");
    }

    #region Rotation Points

    /// <summary>
    /// Computes each point's rotation, adds points at 0 and 1 if they are missing, and sorts by
    /// startTime. Added endpoints stay in the list, so later starts find them already set.
    /// </summary>
    void GetRotations()
    {
        if (rotationPoints.Count == 0)
            return;

        bool startTimeIsSet = false;
        bool endTimeIsSet = false;

        foreach (RotationPoint r in rotationPoints)
        {
            // if there's no transform, put the rotation at whatever
            // derivative the curve is at this time.
            if (r.transform == null)
            {
                float thisTime = curve.curve.Reparameterize(r.startTime, 100);
                r.rotation = Quaternion.LookRotation(curve.curve.Derivative(thisTime));
            }
            else     // if there is a transform, put the rotation at the transform's forward vec
            {
                r.rotation = Quaternion.LookRotation(r.transform.forward);
            }

            // Approximately gives the endpoint checks a small tolerance.
            if (Mathf.Approximately(r.startTime, 0.0f))
                startTimeIsSet = true;

            if (Mathf.Approximately(r.startTime, 1.0f))
                endTimeIsSet = true;
        }

        // Always set a first rotation if one isn't set
        if (!startTimeIsSet)
        {
            RotationPoint start = new RotationPoint();
            start.startTime = 0.0f;
            float thisTime = curve.curve.Reparameterize(start.startTime, 100);
            start.rotation = Quaternion.LookRotation(curve.curve.Derivative(thisTime));
            rotationPoints.Add(start);
        }

        // Similar for last
        if (!endTimeIsSet)
        {
            RotationPoint end = new RotationPoint();
            end.startTime = 1.0f;
            float thisTime = curve.curve.Reparameterize(end.startTime, 100);
            end.rotation = Quaternion.LookRotation(curve.curve.Derivative(thisTime));
            rotationPoints.Add(end);
        }

        // Finally, sort them so that we can ease between them more simply
        rotationPoints.Sort(new Sort());
    }

    /// <summary>
    /// Orders by ascending startTime, and equal times compare as equal. List.Sort is not stable, so
    /// the order of ties is not fixed.
    /// </summary>
    internal class Sort : IComparer<RotationPoint>
    {
        public int Compare(RotationPoint lhs, RotationPoint rhs)
        {
            if (lhs.startTime != rhs.startTime)
            {
                if (lhs.startTime > rhs.startTime)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Plays each segment in turn, and a segment lasts (next.startTime - cur.startTime) * duration.
    /// For example, points at 0, 0.25 and 1 over 8 seconds give 2 s and 6 s. The yield break means
    /// the segments run only once.
    /// </summary>
    IEnumerator DoRotations()
    {
        Timer timer = new Timer(duration);
        while (timer)
        {
            for (int i = 0; i < rotationPoints.Count - 1;i++ )
            {
                RotationPoint cur = rotationPoints[i];
                RotationPoint next = rotationPoints[i+1];

                float start = cur.startTime*duration;
                float end = next.startTime * duration;
                float dur = end - start;

                // Waits for each segment to finish before starting the next.
                yield return StartCoroutine("RotateTowards", new RotationData(dur, cur.rotation, next.rotation));   
            }

            yield break;
        }
    }

    #endregion

    public override void OnStopMoving()
    {
        base.OnStopMoving();

        StopCoroutine("PanAlongSpline");
        StopCoroutine("DoRotations");
        StopCoroutine("RotateTowards");
    }

    /// <summary>
    /// Eases time from 0 to 1 over duration and, when zoom is set, moves the FOV from startFov to
    /// destFov.
    /// </summary>
    IEnumerator PanAlongSpline()
    {
        time = 0.0f;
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

            if (zoom)
            {
                currentFov = Mathf.Lerp(startFov, destFov, ease);
            }

            yield return null;
        }
        // Ends exactly on the curve's end.
        time = 1;
    }

    public struct RotationData
    {
        public float duration;
        public Quaternion startRotation;
        public Quaternion targetRotation;

        public RotationData(float duration, Quaternion startRotation, Quaternion targetRotation)
        {
            this.duration = duration;
            this.startRotation = startRotation;
            this.targetRotation = targetRotation;
        }
    }

    IEnumerator RotateTowards(RotationData data)
    {
        Timer timer = new Timer(data.duration);

        Quaternion startRot = data.startRotation;
        Quaternion targRot = data.targetRotation;

        // Applies the start rotation at once, so the first frame matches the segment start.
        currentRotation = startRot;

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

            currentRotation = Quaternion.Slerp(startRot, targRot, ease);

            yield return null;
        }

        // Snaps to the target, since the timer may end short of progress 1.
        currentRotation = targRot;
    }

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up)
    {
        float useTime = curve.curve.Reparameterize(time, 100);
        pos = curve.curve.Evaluate(useTime);
        
        // Rotation points take over the look direction from the curve's tangent.
        if(rotationPoints.Count>0)
            forward = currentRotation* Vector3.forward;
        else
            forward = curve.curve.Derivative(useTime);

        up = Vector3.up;
    }
}
