/*
 * Shows two portrait icons: one for the selected character and one for the other character. Start
 * must run before UpdateChar, which takes the textures from the inspector's Portraits entries.
 * UpdateChar also records the selection that GetHUDIcon later uses to hand out the active or
 * inactive icon.
 */
using UnityEngine;
using System;

/// <summary>
/// Manages the Portrait element of the HUD.
/// </summary>
public class HUDPortraits : MonoBehaviour
{
    public Portraits[] characters;

    public string elem_portrait_active;
    public string elem_portrait_inactive;

    HUD.Character selectedChar;

    HUDIcon icon_active;
    HUDIcon icon_inactive;

    bool initialized = false;

    public void Start()
    {
        icon_active = CreateHudIcon(elem_portrait_active);
        icon_inactive = CreateHudIcon(elem_portrait_inactive);
        initialized = true;
    }

    HUDIcon CreateHudIcon(string elem)
    {
        var go = new GameObject("HUDICON: " + elem);
        go.layer = gameObject.layer;
        go.transform.parent = transform;
        var icon = go.AddComponent<HUDIcon>();
        icon.rectangleSettings.useElement2D = true;
        icon.rectangleSettings.element2DName = elem;

        return icon;
    }

    public void UpdateChar(HUD.Character selected)
    {
        if (!initialized) throw new Exception("You tried to update a portrait before the 'HUDPortraits' class was initialized");
        Portraits active = null, inactive = null;
        // The entry that matches selected supplies the active texture; any other entry becomes the
        // inactive one, and the last such entry wins when there are several.
        foreach (var c in characters)
        {
            if (c.character == selected) active = c;
            else inactive = c;
        }
        // One matching and one non-matching entry are both required, so a list with a single entry
        // always throws here.
        if (active == null || inactive == null) throw new Exception(String.Format("You did not provide a 'Portraits' setting for {0}, please assign it in the inspector of 'HUDPortraits", selected));
        icon_active.texture = active.activeTexture;
        icon_inactive.texture = inactive.inactiveTexture;
        selectedChar = selected;
    }

    public HUDIcon GetHUDIcon(HUD.Character character)
    {
        // Any character other than the one last passed to UpdateChar gets the inactive icon.
        if (selectedChar == character) return icon_active;
        return icon_inactive;
    }

    [Serializable]
    public class Portraits
    {
        public HUD.Character character;
        public Texture2D activeTexture;
        public Texture2D inactiveTexture;
    }
}
