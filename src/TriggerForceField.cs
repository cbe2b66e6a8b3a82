/*
 * Force field that stays invisible until a player touches it while it is activated. Awake stores
 * the material colour and clears it, then scales the texture to the object's size. It also makes
 * the listed colliders solid on the CameraOccluder layer when activated, or triggers on the
 * Trigger layer otherwise. Entering fades in to the stored colour and then flashes white; leaving
 * flashes white and then fades to clear. Deactivate runs a last fade out, then switches this
 * object off and flips each child's active state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Activate a forcefield, opaque while a player is in it, transparent otherwise.
/// </summary>
public class TriggerForceField : TriggeredEvent {
    public bool activated;
    public float fadeInTime = 1f;
    public float fadeOutTime = 1f;
    private float textureScaleX = 10f;
    private float textureScaleY = 10f;
    public float scalingPerMeter = 3f;
    protected bool fading;
    protected Color fieldColor;
    public List<Collider> triggerColliders = new List<Collider>();

    void Awake()
    {
        // renderer.material gives this renderer its own material instance, so the colour changes
        // affect only this field.
        Material material = renderer.material;
        fieldColor = material.color;
        material.color = Color.clear;
        
        // Scale the texture so that the uvmap/ texture stretches doesnt
        textureScaleX = transform.localScale.x * scalingPerMeter;
        textureScaleY = transform.localScale.y * scalingPerMeter;
        // Example: a local scale of 4 by 2 with 3 per metre gives a texture scale of 12 by 6.
        material.mainTextureScale = new Vector2(textureScaleX, textureScaleY);
        
        SetColliders(!activated);
    }
    public override void Activate()
    {
        // Stops any fade in progress before switching the colliders to solid.
        StopAllCoroutines();
        activated = true;
        SetColliders(false);
    }
    void OnTriggerEnter(Collider other)
    {
        if (activated)
        {
            StartCoroutine(Fade(fadeInTime, true, false));
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (activated)
        {
            StartCoroutine(Fade(fadeInTime, false, false));
        }
    }
    public override void Deactivate()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(fadeOutTime, false, true));
        // activated is cleared after the last fade starts, so later enter and exit events no
        // longer start fades.
        activated = false;
    }
    private void SetColliders(bool to)
    {
        foreach (Collider c in triggerColliders)
        {
            c.isTrigger = to;
            c.gameObject.layer = to ? LayerMask.NameToLayer("Trigger") : LayerMask.NameToLayer("CameraOccluder");
        }
    }
    protected IEnumerator Fade(float time, bool fadeIn, bool final)
    {
        fading = true;
        Material material = renderer.material;
        Color startColor = material.color;
        Color endColor = fadeIn ? fieldColor : Color.clear;

        // On a fade out the flash runs first, going from white back to the current color over 0.2
        // seconds.
        if(!fadeIn) yield return StartCoroutine(FlashWhite(material, startColor, startColor, final));
        Timer timer = new Timer(time);
        while (timer)
        {
            material.color = Color.Lerp(startColor, endColor, timer.progress);
            yield return null;
        }
        material.color = endColor;
        if(fadeIn) yield return StartCoroutine(FlashWhite(material, startColor, endColor, final));
        
        fading = false;

        if (final) {
            // Children are toggled rather than all switched on, so an active child is turned off
            // and an inactive one on.
            gameObject.active = false;
            foreach (Transform child in transform) {
                child.gameObject.active = !child.gameObject.active;
            }
        }
    }
    private IEnumerator FlashWhite(Material material, Color startColor, Color endColor, bool final)
    {
        Timer timer = new Timer(0.2f);
        // The startColor argument is ignored: the flash always starts from white.
        startColor = Color.white;
        timer = new Timer(0.2f);
        while (timer)
        {
            material.color = Color.Lerp(startColor, endColor, timer.progress);
            yield return null;
        }
    }
}
