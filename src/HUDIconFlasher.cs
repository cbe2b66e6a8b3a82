/*
 * Blinks HUD icons by running one coroutine per icon that switches its main color between opaque
 * white and transparent red every duration seconds. The icons list marks which icons should still
 * blink. StopFlash only removes an icon from that list, and the running coroutine sees this at its
 * next step and restores the first color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUDIconFlasher
{
    float duration;

    List<Color> colorSets;
    List<HUDIcon> icons = new List<HUDIcon>();
    // The latest flash of each icon; an older one still running for it stops at its next step.
    Dictionary<HUDIcon, object> flashes = new Dictionary<HUDIcon, object>();

    public HUDIconFlasher(float duration)
    {
        this.duration = duration;
        this.colorSets = new List<Color>() { new Color(1, 1, 1, 1), new Color(1, 0, 0, 0) };
    }

    public Coroutine FlashHUDIcon(HUDIcon icon)
    {
        return FlashHUDIcon(icon, 0);
    }

    public Coroutine FlashHUDIcon(HUDIcon icon, float time)
    {
        // An icon that is already flashing is left alone, and the call returns null instead of
        // starting a second coroutine.
        if (icons.Contains(icon)) return null;
        icons.Add(icon);
        flashes[icon] = new object();
        return Coroutines.Run(Flash(icon, time, flashes[icon]));
    }

    public void StopFlash(HUDIcon icon)
    {
        if (icons.Contains(icon)) icons.Remove(icon);
    }

    IEnumerator Flash(HUDIcon icon, float time, object flash)
    {
        var t = new Timer(time);
        var index = 0;
        // A time of 0 or less means blink until StopFlash; a positive time also ends the loop once
        // the timer converts to false.
        while (icons.Contains(icon) && flashes[icon] == flash && (time > 0 ? t : true))
        {
            icon.mainColor = colorSets[index];

            var wait = new Timer(duration, true);
            while (wait) yield return null;

            index++;
            index %= colorSets.Count;
        }
        // A newer flash owns the icon, so this one must neither reset its color nor remove it.
        if (flashes[icon] != flash) yield break;
        icon.mainColor = colorSets[0];
        if (icons.Contains(icon)) icons.Remove(icon);
    }
}
