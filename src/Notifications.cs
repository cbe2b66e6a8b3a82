/*
 * Draws a centered notification panel with translated text through OnGUI and runs the messages
 * that other components queue. Both DisplayMessage overloads start a coroutine that waits until no
 * other message is showing, then fades the background in and shows the text. It then waits either
 * a set time per page or a key press before fading everything out. The component's enabled flag
 * serves as the busy flag and also switches OnGUI on and off, while alpha, textAlpha, totalText
 * and currentText carry the state that OnGUI draws.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Class for displaying notifcations when certain
/// keys are pressed
/// </summary>
#region

public class Notifications : MonoBehaviour {

    public string elem_background = "NOTIFICATION_BACKGROUND";
    public string style_text = "NOTIFICATION_TEXT";

    public string sound_popup;
    public string sound_newPage;
    public string sound_close;

    public Texture2D backgroundMiddle;
    public Texture2D backgroundLeft;
    public Texture2D backgroundRight;
    public float backgroundAlpha = 0.7f;

    public float minBackgroundWidth = 100;
    public float maxBackgroundWidth = 450;

    public float textBorderX = 15;
    public float textBorderY = 40;

    public float fadeInTime = 0.1f;
    public float fadeOutTime = 1f;

    public float textFadeInTime = 0.1f;
    public float textFadeOutTime = 0.1f;

    public float timePerLetter = 0.1f;

    private float alpha = 0f;
    private float textAlpha = 0f;

    private float middleAspect;

    private string totalText;
    private string currentText;

    private int _hide = 0;
    /// <summary>
    /// This is a counter rather than a flag: each true adds one and each false removes one, so
    /// after two sets to true and one to false the panel is still hidden.
    /// </summary>
    public bool hide {
        get { return _hide > 0; }
        set {
            _hide += value ? 1 : -1;
        }
    }

	private Translator translator;

    private readonly string translatorSubject = "localization";
    private bool initialized = false;
    private bool useUserLayout = false;

    private float halfScreenWidth {
        get { return Screen.width / 2f; }
    }

    private Vector2 screenMiddle {
        get {
            return new Vector2(
                Screen.width / 2f,
                Screen.height / 2f
                );
        }
    }

    /// <summary>
    /// Unity keeps running coroutines on a disabled component, so setting enabled to false here
    /// only stops OnGUI and marks the panel free for the first message.
    /// </summary>
    private IEnumerator Start() {
        middleAspect = (float)backgroundMiddle.width / (float)backgroundMiddle.height;
        translator = Localization.GetTranslator(translatorSubject);
        yield return LevelInitialization.WaitUntilReady();
        yield return Localization.WaitForTranslator();
        initialized = true;
        enabled = false;
    }

    public Coroutine DisplayMessage(bool typeWriter, bool useUserLayout, float time, params string[] text) {
        // Calls made before Start has finished both waits throw instead of queueing.
        if (!initialized)
            throw new System.Exception("You called tried to use 'Notifications' before it was done initalizing, sugest waiting for 'LevelInitialization' and 'Localization'");

        return StartCoroutine(DoDisplayMessage(text, useUserLayout, typeWriter, time));
    }

    public Coroutine DisplayMessage(string text, KeyCode key) {
        if (!initialized)
            throw new System.Exception("You called tried to use 'Notifications' before it was done initalizing, sugest waiting for 'LevelInitialization' and 'Localization'");

        return StartCoroutine(DoDisplayMessage(text, false, key));
    }

    /// <summary>
    /// Only one message shows at a time. A waiting coroutine checks enabled each frame, and because
    /// coroutines run one after another, the first to see it false sets it true before the others
    /// check.
    /// </summary>
    private IEnumerator DoDisplayMessage(string text, bool useUserLayout, KeyCode key) {
        // wait until we are allowed to display this notification
        while (enabled)
            yield return null;

        // set enabled; this is so we dont have overlapping notifications
        enabled = true;

        this.useUserLayout = useUserLayout;

        yield return FadeScreen(new FadeInfo(this.backgroundAlpha, fadeInTime));

        PlaySound(sound_popup);

        // In this single-page variant the text fades in at once and stays until the key goes down.
        string screenText = translator.Translate(text);

        totalText = screenText;
        currentText = screenText;
        yield return FadeText(new FadeInfo(1, textFadeInTime));

        // wait for key
        while (!Input.GetKeyDown(key))
            yield return null;

        yield return FadeText(new FadeInfo(0, textFadeOutTime));

        PlaySound(sound_close);

        yield return FadeScreen(new FadeInfo(0, fadeOutTime));

        alpha = 0f;
        textAlpha = 0f;

        currentText = string.Empty;
        totalText = string.Empty;
        enabled = false;
    }

    private IEnumerator DoDisplayMessage(string[] text, bool useUserLayout, bool typeWriter, float time) {
        // wait until we are allowed to display this notification
        while (enabled)
            yield return null;

        // set enabled; this is so we dont have overlapping notifications
        enabled = true;

        this.useUserLayout = useUserLayout;

        yield return FadeScreen(new FadeInfo(this.backgroundAlpha, fadeInTime));

        PlaySound(sound_popup);

        // Each string is one page. Every page after the first plays its own sound, and each page
        // stays for time seconds after its text appears, then fades out.
        int screens = text.Length;
        for (int i = 0; i < screens; i++) {
            if (i > 0)
                PlaySound(sound_newPage);

            string screenText = translator.Translate(text[i]);

            // The typewriter path shows the text at full opacity and reveals it letter by letter
            // instead of fading it in.
            if (typeWriter) {
                textAlpha = 1;
                yield return StartCoroutine(DoTypeWriter(screenText));
            } else {
                totalText = screenText;
                currentText = screenText;
                yield return FadeText(new FadeInfo(1, textFadeInTime));
            }

            // wait for time
            Timer wait = new Timer(time, true);
            while (wait)
                yield return null;


            yield return FadeText(new FadeInfo(0, textFadeOutTime));
        }

        PlaySound(sound_close);

        yield return FadeScreen(new FadeInfo(0, fadeOutTime));

        alpha = 0f;
        textAlpha = 0f;

        currentText = string.Empty;
        totalText = string.Empty;
        enabled = false;
    }

    private void PlaySound(string sound) {
        // An empty sound name plays nothing.
        if (sound == string.Empty) return;
        ManagedClip clip = ManagedAudio.GetClip(sound);
        if (clip != null)
            clip.PlayOnce();
    }

    private IEnumerator DoTypeWriter(string text) {
        text = text.Trim();
        // totalText holds the whole trimmed text so OnGUI sizes the panel for it from the start,
        // while currentText grows; 20 letters at the default 0.1 seconds take 2 seconds.
        totalText = text;
        currentText = string.Empty;

        StringBuilder sb = new StringBuilder(string.Empty, text.Length);

        for (int i = 0; i < text.Length; i++) {
            yield return new WaitForSeconds(timePerLetter);
            sb.Append(text[i]);
            currentText = sb.ToString();
        }

        currentText = text;
    }

    private struct FadeInfo {
        public FadeInfo(float to, float time) {
            this.to = to;
            this.time = time;
        }
        public float to;
        public float time;
    }

    private Coroutine FadeScreen(FadeInfo info) {
        // Coroutines started by name can be stopped by name, so a new fade cancels the running one
        // and continues from the current alpha.
        StopCoroutine("DoFade");
        return StartCoroutine("DoFade", info);
    }

    private IEnumerator DoFade(FadeInfo info) {
        float startAlpha = alpha;
        Timer t = new Timer(info.time, true);

        while (t) {
            alpha = Mathf.Lerp(startAlpha, info.to, t.progress);
            yield return null;
        }

        alpha = info.to;
    }

    private Coroutine FadeText(FadeInfo info) {
        StopCoroutine("DoTextFade");
        return StartCoroutine("DoTextFade", info);
    }

    private IEnumerator DoTextFade(FadeInfo info) {
        float startAlpha = textAlpha;
        Timer t = new Timer(info.time, true);

        while (t) {
            textAlpha = Mathf.Lerp(startAlpha, info.to, t.progress);
            yield return null;
        }

        textAlpha = info.to;
    }

    /// <summary>
    /// Estimates panel width by dividing the one-line text width among the lines that fit in
    /// height. For example, 900 pixels of text in a 60 pixel area with 20 pixel lines gives 3 lines
    /// and a width of 300.
    /// </summary>
    private float CalculateWidth(string text, float height, GUIStyle style) {
        float lineHeight = style.lineHeight;
        int lines = Mathf.FloorToInt(height / lineHeight);
        float width = style.CalcSize(new GUIContent(text)).x;
        return width / lines;
    }

    private void OnGUI() {
        if (alpha <= 0 || hide) return;

        GUI.color = new Color(1, 1, 1, alpha);

        GUIStyle style = GUIStyles.GetStyle(style_text);

        Rect background = Master2D.Rectangle(elem_background);
		// With user layout the panel takes the maximum width; otherwise the estimate is clamped,
		// to 100..450 by default.
		float width = useUserLayout ? 
			maxBackgroundWidth : Mathf.Clamp(CalculateWidth(totalText, background.height - textBorderY * 2f, style), minBackgroundWidth, maxBackgroundWidth);
			
		background.width = width;
		background.x = halfScreenWidth - width / 2f;

        Rect text = background.Grow(-textBorderX, -textBorderY);

        // The middle texture keeps its own aspect at the panel's height and stays centered; the
        // left and right textures share the remaining width evenly.
        float middleWidth = background.height * middleAspect;
        float sideWidth = (background.width - middleWidth) / 2f;

        Rect middle = new Rect(halfScreenWidth - middleWidth / 2f, background.y, middleWidth, background.height);
        Rect left = new Rect(background.x, background.y, sideWidth, background.height);
        Rect right = new Rect(background.x + sideWidth + middleWidth, background.y, sideWidth, background.height);

        GUI.DrawTexture(middle, backgroundMiddle);
        GUI.DrawTexture(left, backgroundLeft);
        GUI.DrawTexture(right, backgroundRight);

        // Text opacity is multiplied by panel opacity, so the text fades with the background.
        GUI.color = new Color(1, 1, 1, alpha * textAlpha);

        GUI.Label(text, currentText, style);
    }
}
#endregion
