/*
 * Tracks each character's health and mirrors it onto two bars: the selected character's share goes
 * to the active bar and everyone else's to the inactive bar. UpdateHealth and SwitchCharacter both
 * work out the flash state through UpdateFlash before they redraw the bars. The flashing runs on
 * one HUDIconFlasher shared by all icons.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class HUDHealthBars : MonoBehaviour
{
    public HUDBar activeBar;
    public HUDBar inactiveBar;
    public HUDPortraits portraits;

    HUD.Character selectedChar;

    readonly float maxHealth = 100;
    readonly float flashThreshold = 25;

    Dictionary<HUD.Character, float> charHealth = new Dictionary<HUD.Character, float>();

    HUDIconFlasher flasher = new HUDIconFlasher(0.1f);

    void Start()
    {
        // Both bars must be assigned in the inspector, so a missing one fails at start-up rather
        // than later inside UpdateBars.
        if (activeBar == null) throw new ArgumentNullException("activeBar");
        if (inactiveBar == null) throw new ArgumentNullException("inactiveBar");
    }

    public void UpdateHealth(HUD.Character character, float health)
    {
        if (charHealth.ContainsKey(character)) charHealth[character] = health;
        else charHealth.Add(character, health);
        UpdateFlash(character, selectedChar);
        UpdateBars();
    }

    public void SwitchCharacter(HUD.Character selected)
    {
        // Checks the previously selected character against the new selection, so its flash state
        // moves to the inactive bar once it stops being selected.
        UpdateFlash(selectedChar, selected);
        UpdateFlash(selected, selected);
        selectedChar = selected;
        UpdateBars();
    }
    
    void UpdateFlash(HUD.Character character, HUD.Character current)
    {
        if (!charHealth.ContainsKey(character)) return;
        var health = charHealth[character];
        var icon = portraits.GetHUDIcon(character);
        // Health at or below 25 flashes both the portrait icon and the bar the character occupies;
        // for example, 20 flashes and 26 stops the flash.
        if (health <= flashThreshold)
        {
            flasher.FlashHUDIcon(icon);
            if (character == current) flasher.FlashHUDIcon(activeBar.icon_bar);
            else flasher.FlashHUDIcon(inactiveBar.icon_bar);
        }
        else
        {
            flasher.StopFlash(icon);
            if (character == current) flasher.StopFlash(activeBar.icon_bar);
            else flasher.StopFlash(inactiveBar.icon_bar);
        }
    }

    void UpdateBars()
    {
        foreach (var kv in charHealth)
        {
            // Progress is a fraction of 100, so a health of 40 gives 0.4.
            if (kv.Key == selectedChar) activeBar.UpdateProgress(kv.Value / maxHealth);
            else inactiveBar.UpdateProgress(kv.Value / maxHealth);
        }
    }
}
