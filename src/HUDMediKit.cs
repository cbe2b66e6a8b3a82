/*
 * Shows a medkit panel (background, bag image, use-hint text and a count) while the player-tagged
 * medic has kits. Start waits for the translator, builds the icons hidden and sets initialized,
 * then loops once per frame to pick the hint text and show or hide the whole panel. The medic and
 * its PlayerControl are looked up only once, so if no medic is found at that point the panel stays
 * hidden.
 */
using System.Collections;


using UnityEngine;



public class HUDMediKit : MonoBehaviour
{
    Medic medic;

    TextGenerator _textGenerator;
    TextGenerator textGenerator
    {
        get {
            if (_textGenerator == null)
                _textGenerator = Hierarchy.GetComponentWithTag<TextGenerator>();
            return _textGenerator;
        }
    }

    public bool initialized { get; private set; }

    public string elem_background;
    public string elem_icon;
    public string elem_text;
    public string elem_number;

    public Texture2D background;
    public Texture2D medicbag;

    HUDIcon icon_image;
    HUDIcon icon_text;
    HUDIcon icon_bg;
    public HUDNumber icon_number;

    /// <summary>
    /// Runs as a coroutine whose loop has no exit of its own, so it keeps checking every frame for
    /// as long as the coroutine runs.
    /// </summary>
    IEnumerator Start()
    {
        var t = Localization.GetTranslator();
        yield return Localization.WaitForTranslator();

        icon_bg = CreateHudIcon(elem_background, background, 0, HUDIcon.ContentStretch.stretch);
        icon_image = CreateHudIcon(elem_icon, medicbag, 0.5f, HUDIcon.ContentStretch.stretch);
        // The text icon starts with no texture; the loop below assigns one of the generated hint
        // textures.
        icon_text = CreateHudIcon(elem_text, null, 0.5f, HUDIcon.ContentStretch.fitWidthCenterAligned);

        icon_bg.alpha = 0;
        icon_image.alpha = 0;
        icon_text.alpha = 0;
        icon_number.UpdateAlpha(0);

        initialized = true;

        medic = Hierarchy.GetComponentWithTag<Medic>("Player");
        PlayerControl control = null;
        if (medic != null) control = medic.GetComponent<PlayerControl>();

        // Both hint textures are generated once, before the loop, so each frame only swaps between
        // them.
        var healText = textGenerator.GetText(t.Translate("medic_useText"));
        var healCompanionText = textGenerator.GetText(t.Translate("medic_useCompanionText"));

        while (true)
        {
            yield return null;
            if (medic != null) icon_text.texture = medic.allowCompanionHeal ? healCompanionText : healText;
            // The medic null check comes first, so control is read only when a medic was found; a
            // kit count of 0 hides the panel, including the number.
            if (medic != null && control.playerControlMode == PlayerControlMode.player && medic.medKits > 0)
            {
                icon_bg.alpha = 1;
                icon_image.alpha = 1;
                icon_text.alpha = 1;
                icon_number.UpdateAlpha(1);
                icon_number.UpdateNumber(medic.medKits);
            }
            else
            {
                icon_bg.alpha = 0;
                icon_image.alpha = 0;
                icon_text.alpha = 0;
                icon_number.UpdateAlpha(0);
            }
        }
    }

    /// <summary>
    /// Builds a child GameObject on this object's layer whose HUDIcon is placed by the named
    /// Element2D rectangle.
    /// </summary>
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

}
