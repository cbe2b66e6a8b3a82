using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Composites the layers from the highest layerNumber down, then adds the additive offsets. The
/// result is written to mainCamera, and the field of view goes to every camera under it.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public Camera mainCamera;

    Camera[] allCameras;

    public CameraScript mainScript;
    public AdditiveCameraScript defaultAdditiveScript;
    public List<CameraLayer> layers = new List<CameraLayer>(4);
    Dictionary<int, CameraLayer> layerIndex = new Dictionary<int, CameraLayer>(4);

    List<AdditiveCameraScript> additiveCameraScripts = new List<AdditiveCameraScript>(2);

    void Awake()
    {
        if (mainCamera == null)
            mainCamera = camera;

        allCameras = this.mainCamera.GetComponentsInChildren<Camera>();
    }

    IEnumerator Start()
    {
        if (defaultAdditiveScript)
            AddAdditiveCamera(defaultAdditiveScript);

        if (mainScript)
            HardCut(mainScript);

        // LateUpdate stays off until the level is ready, so the camera is not moved before then.
        // The initial HardCut above still takes effect at once.
        enabled = false;

        yield return LevelInitialization.WaitUntilReady();

        enabled = true;
    }

    public void AddAdditiveCamera(AdditiveCameraScript c)
    {
        additiveCameraScripts.Add(c);
    }

    public void RemoveAdditiveCamera(AdditiveCameraScript c)
    {
        additiveCameraScripts.Remove(c);
    }

    public Coroutine CrossFade(CameraScript script, float duration, int layer,
        EasingType t, bool useTimeScale)
    {
        CameraLayer lyr = null;
        // Any layer number is valid, and its layer is created on first use.
        if (!layerIndex.TryGetValue(layer, out lyr))
        {
            lyr = CreateLayer(layer);
        }

        return lyr.CrossFade(script, duration, t, useTimeScale);
    }
    public Coroutine CrossFade(CameraScript script, float duration)
    {
        return CrossFade(script, duration, 0, EasingType.none, true);
    }

    public Coroutine CrossFade(CameraScript script, float duration, int layer)
    {
        return CrossFade(script, duration, layer, EasingType.none, true);
    }

    public Coroutine CrossFade(CameraScript script, float duration, EasingType t)
    {
        return CrossFade(script, duration, 0, t, true);
    }

    public Coroutine HardCut(CameraScript script, int layer)
    {
        CameraLayer lyr = null;
        if (!layerIndex.TryGetValue(layer, out lyr))
        {
            lyr = CreateLayer(layer);
        }

        return lyr.HardCut(script);
    }

    public Coroutine HardCut(CameraScript script)
    {
        return HardCut(script, 0);
    }

    /// <summary>
    /// Sorts in descending order, so higher layer numbers composite first and claim weight first.
    /// </summary>
    static int CompareCameraLayers(CameraLayer a, CameraLayer b)
    {
        return b.layerNumber.CompareTo(a.layerNumber);
    }

    CameraLayer CreateLayer(int i)
    {
        CameraLayer lyr = new CameraLayer(this, i);

        layers.Add(lyr);
        layerIndex.Add(i, lyr);

        // The list is re-sorted on each add, so LateUpdate can rely on the descending order.
        layers.Sort(CompareCameraLayers);

        return lyr;
    }

    public void RemoveLayer(int i)
    {
        if(layerIndex.ContainsKey(i))
        {
            CameraLayer lyr = layerIndex[i];

            layerIndex.Remove(i);
            layers.Remove(lyr);
        }
    }

    void LateUpdate()
    {
        Vector3 pos = mainCamera.transform.position;
        Vector3 forward = mainCamera.transform.forward;
        Vector3 up = mainCamera.transform.up;
        
        Vector3 scratchPos = Vector3.zero;
        Vector3 scratchFwd = Vector3.zero;
        Vector3 scratchUp = Vector3.zero;

        float fov = 0.0f;

        // composite layers
        float w = 0.0f;

        foreach (CameraLayer lyr in layers)
        {
            // compute position for this layer
            Vector3 layerPos = pos;
            Vector3 layerFwd = forward;
            Vector3 layerUp = up;
            float layerFOV = mainCamera.fieldOfView;

            // The first layer in order gets the first crack at what weight it uses.
            // As long as there's weight remaining on screen (only ever relevant
            // for crossfading), layers below it only get what's left on-screen.
            float allowedW = Mathf.Clamp01(
                lyr.weight +
                Mathf.Min(1 - (w + lyr.weight), 0.0f)
                );

            // Example: we get layers 1, 2. Layer 1 is at 0.33, layer 2 is set to 1.0.
            // Layers 1 and 2 must always sum to 1, so Layer 2's weight is adjusted to 0.67.

            if (allowedW > 0.0f)
            {
                // If the total stays below 1, the Lerps below keep the rest of the previous
                // frame's pose. For example, a lone layer at weight 0.4 keeps 60% of last frame.
                w += allowedW;

                lyr.GetPositionAndLookVector(ref layerPos, ref layerFwd, ref layerUp, ref layerFOV);

                scratchPos += layerPos * allowedW;
                scratchFwd += layerFwd * allowedW;
                scratchUp += layerUp * allowedW;
                fov += layerFOV * allowedW;
            }

            // Once the screen is fully covered, lower layers are not evaluated at all.
            if (w >= 1.0f)
                break;
        }

        // The sums are weighted by each layer's share already, so they are divided by the total
        // before the Lerps below weight them by it.
        if (w > 0.0f)
        {
            scratchPos /= w;
            scratchFwd /= w;
            scratchUp /= w;
            fov /= w;
        }

        // Ensure that we don't do weird things to pos, fwd, etc.,
        // when there is zero weight somehow
        pos = Vector3.Lerp(mainCamera.transform.position, scratchPos, w);
        forward = Vector3.Lerp(forward, scratchFwd, w);
        up = Vector3.Lerp(up, scratchUp, w);

        fov = Mathf.Lerp(mainCamera.fieldOfView, fov, w);

        // Draw additive scripts
        Vector3 offset = Vector3.zero;

        foreach (AdditiveCameraScript c in additiveCameraScripts)
        {
            // Additive scripts run in the order they were added. They share one accumulated offset
            // and may also change forward.
            c.GetPositionOffset(ref offset, ref forward, up);
        }

        pos += offset;

        // set outputs on the main camera
        this.mainCamera.transform.position = pos;

        // A zero forward vector has no look rotation, so the previous rotation is kept.
        if (forward.magnitude != 0.0f)
            this.mainCamera.transform.rotation = Quaternion.LookRotation(forward, up);

        // Every child camera gets the same FOV so they stay matched.
        foreach (Camera c in allCameras)
        {
            c.fieldOfView = fov;
        }
    }
}
