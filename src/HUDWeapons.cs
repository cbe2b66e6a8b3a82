/*
 * Shows the selected character's weapon panel: a background, a firearm or fists image, and either
 * a bullet icon with an ammo count or an infinity icon. Each character's state (ammo, chosen
 * weapon, holstered) lives in the inspector's CharWeaponInfo entries. Every public setter writes
 * that state and then redraws through UpdateWeapons. FlashAmmo blinks the ammo count for a given
 * time, and any redraw cancels that blinking.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class HUDWeapons : MonoBehaviour
{
    TextGenerator _textGenerator;
    TextGenerator textGenerator
    {
        get {
            if (_textGenerator == null)
                _textGenerator = Hierarchy.GetComponentWithTag<TextGenerator>();
            return _textGenerator;
        }
    }

    public string elem_background;
    public string elem_icon;
    public string elem_text;
    public string elem_bullet;
    public string elem_infinite;

    public Texture2D background;
    public Texture2D bullet;
    public Texture2D infinite;

    public CharWeaponInfo[] weaponInfo;
    public HUDNumber ammo;

    HUD.Character selectedChar;
    HUD.Weapon selectedWeapon;

    HUDIcon icon_image;
    HUDIcon icon_bg;
    HUDIcon icon_bullet;
    HUDIcon icon_infinite;

    bool initialized = false;

    /// <summary>
    /// The ammo count, bullet and infinity icons start hidden. Start does not redraw, so state set
    /// earlier appears only on the next setter call.
    /// </summary>
    void Start()
    {
        icon_bg = CreateHudIcon(elem_background, background, 0, HUDIcon.ContentStretch.stretch);
        icon_image = CreateHudIcon(elem_icon, null, 0.5f, HUDIcon.ContentStretch.fitWidthLeftAligned);
        icon_bullet = CreateHudIcon(elem_bullet, bullet, 0.5f, HUDIcon.ContentStretch.stretch);
        icon_infinite = CreateHudIcon(elem_infinite, infinite, 0.5f, HUDIcon.ContentStretch.stretch);

        ammo.UpdateAlpha(0);
        icon_bullet.alpha = 0;
        icon_infinite.alpha = 0;

        initialized = true;
    }

    HUDIcon CreateHudIcon(string elem, Texture2D texture, float depth, HUDIcon.ContentStretch stretching)
    {
        var go = new GameObject("HUDICON: " + elem);
        go.layer = gameObject.layer;
        go.transform.parent = transform;
        var icon = go.AddComponent<HUDIcon>();
        icon.rectangleSettings.useElement2D = true;
        icon.rectangleSettings.element2DName = elem;
        icon.stretching = stretching;

        icon.texture = texture;
        icon.depth = depth;
        return icon;
    }

    public void UpdateAmmo(HUD.Character character, HUD.Weapon weapon, int ammo)
    {
        // Only firearm ammo is stored; counts reported for other weapons are dropped, though the
        // panel is still redrawn.
        if (weapon == HUD.Weapon.Firearm)
            FindInfoForChar(character).ammo = ammo;
        UpdateWeapons();
    }

    public void SwitchWeapon(HUD.Character character, HUD.Weapon selected)
    {
        // Unknown is ignored, so the previous weapon stays selected.
        if (selected == HUD.Weapon.Unknown) return;
        FindInfoForChar(character).selectedWeapon = selected;
        UpdateWeapons();
    }

    public void SetHolstered(HUD.Character character, bool holstered)
    {
        FindInfoForChar(character).holstered = holstered;
        UpdateWeapons();
    }

    public void SwitchCharacter(HUD.Character selected) 
    {
        selectedChar = selected;
        UpdateWeapons();
    }

    void UpdateWeapons()
    {
        // Calls made before Start, or while no character is selected, only store state for a later
        // redraw.
        if (!initialized || selectedChar == HUD.Character.Unknown) return;
        var info = FindInfoForChar(selectedChar);
        // Every redraw cancels a running ammo flash, so that it never blinks a hidden counter and
        // a firearm's counter is shown fully opaque.
        StopCoroutine("FlashImpl");
        flashRunning = false;
        // A holstered weapon hides the whole panel, including the background.
        if (info.holstered)
        {
            icon_image.texture = null;
            icon_bullet.alpha = 0;
            icon_infinite.alpha = 0;
            icon_bg.alpha = 0;
            ammo.UpdateAlpha(0);
        }
        else
        {
            icon_bg.alpha = 1;
            switch (info.selectedWeapon)
            {
                case HUD.Weapon.Firearm:
                    icon_image.texture = info.icon_firearm;
                    icon_bullet.alpha = 1;
                    icon_infinite.alpha = 0;

                    ammo.UpdateAlpha(1);
                    // Ammo is kept as a float and rounded down for display, so 12.9 shows as 12.
                    ammo.UpdateNumber(Mathf.FloorToInt(info.ammo));
                    break;
                case HUD.Weapon.Fists:
                    icon_image.texture = info.icon_fists;
                    icon_bullet.alpha = 0;
                    icon_infinite.alpha = 1;

                    ammo.UpdateAlpha(0);
                    break;
                // Any other weapon value shows only the background and leaves the image, bullet,
                // infinity icon and count as they were.
                default: break;
            }
        }
    }

    bool flashRunning = false;
    public Coroutine FlashAmmo(float dur)
    {
        // A second request while a flash is running returns null and does not extend the first
        // flash.
        if (flashRunning) return null;
        // Started by name so that UpdateWeapons can stop it with StopCoroutine("FlashImpl").
        return StartCoroutine("FlashImpl", dur);
    }

    IEnumerator FlashImpl(float dur)
    {
        flashRunning = true;
        var t = new Timer(dur);
        while (t)
        {
            ammo.UpdateAlpha(Math.BlockWave(t.time * 5));
            yield return null;
        }

        // Once the timer runs out, the count is left fully visible.
        ammo.UpdateAlpha(1);
        flashRunning = false;
    }

    CharWeaponInfo FindInfoForChar(HUD.Character character)
    {
        // The first entry for the character wins; if there is none, the exception names the
        // character so the missing inspector entry can be added.
        var options = weaponInfo.Where(c => c.character == character).ToArray();
        if (options.Length <= 0)
            throw new Exception(String.Format("You dont have a 'CharWeaponInfo' added in the inspector of 'HUDWeapons' for char {0}, add one.", character));
        return options.First();
    }

    [Serializable]
    public class CharWeaponInfo
    {
        public HUD.Character character;

        public Texture2D icon_firearm;
        public Texture2D icon_fists;

        /// <summary>
        /// Runtime state hidden from the inspector; every character starts holstered with fists
        /// selected.
        /// </summary>
        [HideInInspector]
        public float ammo = 0;

        [HideInInspector]
        public HUD.Weapon selectedWeapon = HUD.Weapon.Fists;
        [HideInInspector]
        public bool holstered = true;
    }

}
