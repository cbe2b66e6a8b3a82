/*
 * Shows a quick-time prompt at a world position. A random key from qteKeys is drawn as a letter
 * beside a progress icon. The caller yields the returned Coroutine and then reads
 * QTEResult.success. Start must run first, since it builds one letter texture per key and finds
 * the QTE element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QTE : MonoBehaviour
{
    public class QTEResult
    {
        public bool success;
    }
    public HUDIcon letter;
    public HUDIcon progress;
    private Dictionary<KeyCode, Texture2D> qteLookup = new Dictionary<KeyCode, Texture2D>();
    private Renderer progressRenderer;
    Element2D element;

    private TextGenerator _textGenerator;

    private PlayerControl mainCharacter;
    private PlayerControl companion;

    TextGenerator textGenerator
    {
        get { return _textGenerator ? _textGenerator : (_textGenerator = Hierarchy.GetComponentWithTag<TextGenerator>()); }
    }

    public List<KeyCode> qteKeys;
    /// <summary>
    /// The amount of the total duration that the hud icon will fade in and out.
    /// 0 means no fading.
    /// </summary>
    public float fadePercentage = 0.15f;

    void Start()
    {
        foreach (KeyCode kc in qteKeys)
            qteLookup.Add(kc, textGenerator.GetText(kc.ToString(), 64, new Color(0.79f, 0.92f, 1f, 1f), new Vector2[] { Vector3.one }));
		
		letter.alpha = 0;
		progress.alpha = 0;
		
        progressRenderer = progress.renderer;
        element = Master2D.GetElement2D("QTE");
    }

    private List<KeyCode> wrongKeys = new List<KeyCode>();
    public Coroutine Show(Vector3 worldPosition, float duration, QTEResult result)
    {
        return StartCoroutine(ShowImpl(worldPosition, duration, result));
    }

    IEnumerator ShowImpl(Vector3 worldPosition, float duration, QTEResult result)
    {
        wrongKeys.Clear();
        KeyCode key = Arrays.PickRandom<KeyCode>(qteKeys);
        // Every other key in the list counts as wrong, and pressing one ends the prompt as a
        // failure.
        foreach (KeyCode kc in qteKeys)
            if (key != kc) wrongKeys.Add(kc);

        Vector2 pos = Camera.main.WorldToScreenPoint(worldPosition);
        result.success = false;
        Rect r = element.rect;
        // Centers the element on the projected point. For example, a 100-wide element at screen x
        // 400 gets x 350.
        r.x = pos.x - r.width * 0.5f;
        r.y = pos.y - r.height * 0.5f;
        element.rect = r;


        letter.texture = qteLookup[key];
		letter.alpha = 0f;
		progress.alpha = 0f;
		
        // Fades take fadePercentage of the duration. With 0.15 and 2 seconds, each fade lasts 0.3
        // seconds.
        progress.FadeAlphaTo(1f, duration * fadePercentage, true);
        letter.FadeAlphaTo(1f, duration * fadePercentage, true);
        bool done = false;
        for (Timer t = new Timer(duration, true); t && !done; )
        {
            foreach (KeyCode kc in wrongKeys)
                if (Input.GetKeyDown(kc)) done = true;
            // A wrong key pressed in the same frame as the right one wins, because done is already
            // set.
            if (!done && Input.GetKeyDown(key))
            {
                result.success = true;
                done = true;

            }
            // The progress shader cut follows the elapsed fraction, running from 0 to 1.
            progressRenderer.sharedMaterial.SetFloat("_AlphaCut", t.progress);
            yield return null;
        }
        progress.FadeAlphaTo(0f, duration * fadePercentage, true);
        // Only the letter fade is awaited, so the caller resumes once it finishes.
        yield return letter.FadeAlphaTo(0f, duration * fadePercentage, true);
    }
}
