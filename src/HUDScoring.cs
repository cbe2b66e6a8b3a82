/*
 * Builds the score panel once the level is ready and the translator exists: a tinted background
 * plus translated score and accuracy labels rendered to textures. The score and accuracy digits
 * live in two HUDNumber components, and UpdateScore and UpdateAccuracy simply pass values on to
 * them.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class HUDScoring : MonoBehaviour
{
    public HUDNumber scoreNumbers;
    public HUDNumber accuracyNumbers;
    public Texture2D background;

    HUDIcon score_bg;
    HUDIcon score_text;
    HUDIcon accu_text;

    Texture2D _plain;
    Texture2D plain
    {
        get {
            // The 1x1 texture is built on first use and filled with backgroundColor as it is at
            // that moment; later changes to the color do not reach it.
            if (_plain == null)
            {
                _plain = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                _plain.SetPixel(0, 0, backgroundColor);
                _plain.Apply();
            }
            return _plain;
        }
    }

    /// <summary>
    /// The default is a dark grey at 60% opacity.
    /// </summary>
    public Color backgroundColor = new Color(0.2f, 0.2f, 0.2f, 0.6f);

    TextGenerator _textGenerator;
    TextGenerator textGenerator
    {
        get {
            if (_textGenerator == null)
            {
                _textGenerator = Hierarchy.GetComponentWithTag<TextGenerator>();
            }
            return _textGenerator;
        }
    }

    IEnumerator Start()
    {
        // Both waits must finish before the translator and text generator are used.
        yield return LevelInitialization.WaitUntilReady();
        yield return Localization.WaitForTranslator();

        var translator = Localization.GetTranslator();
        score_bg = CreateHudIcon("SCORING", plain, 0f, HUDIcon.ContentStretch.stretch);
        score_bg.alpha = 1;
        // The background texture given here is replaced a few lines below by the generated score
        // label.
        score_text = CreateHudIcon("SCORE_TEXT", background, 0.1f, HUDIcon.ContentStretch.fitWidthRightAligned);
        // Both labels are tinted to 60% grey at full opacity.
        score_text.mainColor = new Color(0.6f, 0.6f, 0.6f, 1);
        var scoreStr = translator.Translate("hud_score");
        score_text.texture = textGenerator.GetText(scoreStr);
        score_text.alpha = 1;
        var accuStr = translator.Translate("hud_accuracy");
        accu_text = CreateHudIcon("ACCURACY_TEXT", null, 0.2f, HUDIcon.ContentStretch.fitWidthRightAligned);
        accu_text.mainColor = new Color(0.6f, 0.6f, 0.6f, 1);
        accu_text.texture = textGenerator.GetText(accuStr);
        accu_text.alpha = 1;
    }

    public void UpdateScore(int score)
    {
        scoreNumbers.UpdateNumber(score);
    }

    public void UpdateAccuracy(int accuracy)
    {
        accuracyNumbers.UpdateNumber(accuracy);
    }

    /// <summary>
    /// Creates a child GameObject on this layer whose icon follows the named Element2D and carries
    /// the given texture, depth and stretching.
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
