/*
 * Turns the listed image effects off where they are not supported and tracks which state each
 * effect has been asked for. SetEnabled stores a request in a static table, and UpdateEnabled
 * applies every stored request, overriding it to off when IsSupported says no. IsSupported treats
 * fullscreen (when supportedWhenFullscreen is set), an unlisted platform or a version outside the
 * supportedUnder/supportedOver window as supported. Otherwise it rejects the types listed in
 * unsupportedEffects. Update reapplies the table whenever fullscreen changes, because the answer
 * depends on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupportImageEffects : MonoBehaviour
{
    public bool supportedWhenFullscreen = true;
    public bool disableUnsupported = true;
    public RuntimePlatform[] unsupportedPlatforms;
    public MonoBehaviour[] unsupportedEffects;
    public float supportedUnder;
    public float supportedOver;

    private static SupportImageEffects instance;
    /// <summary>
    /// Static and shared by all callers, keyed by effect component; cleared when this instance is
    /// destroyed.
    /// </summary>
    private static Dictionary<MonoBehaviour, bool> effectStatus = new Dictionary<MonoBehaviour, bool>();
    private List<System.Type> unsupportedTypes;
    private float unityVersion;
    private bool wasFullscreen;

    private void Awake()
    {
        instance = this;
        unityVersion = GetUnityVersion();
        Debug.Log("Unity Version: " + unityVersion);
        unsupportedTypes = new List<System.Type>();
        foreach (MonoBehaviour behaviour in unsupportedEffects)
        {
            unsupportedTypes.Add(behaviour.GetType());
            // Records each listed type first so IsSupported can match it, then stores a false
            // request for effects that are unsupported now.
            if (!IsSupported(behaviour.GetType()))
            {
                SetEnabled(behaviour, false);
            }
        }
        
    }

    public static void SetEnabled(MonoBehaviour behaviour, bool value)
    {
        if (!effectStatus.ContainsKey(behaviour))
        {
            effectStatus.Add(behaviour, value);
        }
        // Adding when missing and then assigning leaves exactly one entry per effect, holding the
        // latest value.
        effectStatus[behaviour] = value;

        if (instance != null)
        {
            instance.UpdateEnabled();
        }
    }

    private void UpdateEnabled()
    {
        foreach (var kvp in effectStatus)
        {
            bool value = kvp.Value;
            if (!IsSupported(kvp.Key.GetType()))
            {
                value = false;
            }
            // The stored request is kept even when forced off, so the effect comes back if support
            // changes.
            kvp.Key.enabled = value;
        }
    }

    private void Update()
    {
        // wasFullscreen starts false, so a game already in fullscreen triggers one update on the
        // first frame.
        if (wasFullscreen != Screen.fullScreen)
        {
            UpdateEnabled();
        }
        wasFullscreen = Screen.fullScreen;
    }

    private void OnDestroy()
    {
        effectStatus.Clear();
    }

    private float GetUnityVersion()
    {
        string value = string.Empty;
        string v = Application.unityVersion;
        for (int i = 0; i < v.Length; i++)
        {
            char c = v[i];
            int result;
            if (int.TryParse(c.ToString(), out result))
            {
                value += c;
            }
        }
        // Keeps only the digit characters and divides so that one digit stays before the point.
        // "5.3.4f1" gives "5341", and 5341 / 10^3 = 5.341.
        return int.Parse(value)/Mathf.Pow(10f, value.Length - 1);
    }

    public static bool IsSupported(System.Type type)
    {
        // Returns before the other checks whenever both flags hold.
        if (instance.supportedWhenFullscreen && Screen.fullScreen)
        {
            return true;
        }
        if (IsSupportedPlatform() || IsSupportedVersion())
        {
            return true;
        }
        foreach (System.Type behaviour_type in instance.unsupportedTypes)
        {
            if (behaviour_type == type)
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsSupported<T>()
    {
        return IsSupported(typeof(T));
    }

    private static bool IsSupportedVersion()
    {
        if (instance.unityVersion < instance.supportedUnder)
        {
            return true;
        }
        // A supportedOver of 0 or less turns off the upper bound.
        if (instance.supportedOver > 0 && instance.unityVersion > instance.supportedOver)
        {
            return true;
        }
        return false;
    }

    private static bool IsSupportedPlatform()
    {
        foreach (RuntimePlatform platform in instance.unsupportedPlatforms)
        {
            if (platform == Application.platform)
            {
                return false;
            }
        }
        return true;
    }
}
