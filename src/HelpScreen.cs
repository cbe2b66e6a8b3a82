/*
 * Overlay that draws a set of control icons with translated captions on top of the other GUI.
 * Callers show and hide it through FadeIn, FadeOut or Fade. Awake builds each icon's element names
 * and translation keys. Start waits for level initialisation and the translator, then sets alpha
 * to 0. The alpha setter turns the component on only while alpha is above zero, so OnGUI runs only
 * during and after a fade in.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// GUI component telling the player about the controls of the game
/// </summary>
public class HelpScreen : MonoBehaviour {
    [System.Serializable]
    public class HelpIcon
    {
        public Texture2D texture;
        public string name;
        public bool useIconText;
        
        private string elem_texture, elem_text, elem_iconText;
        private string text_desc, text_icon;
        private readonly string prefix = "HELP_", iconSuffix = "_ICON", textSuffix = "_TEXT", iconTextSuffix = "_ICON_TEXT";

        /// <summary>
        /// Initialize the Element 2D names and translation strings.
        /// </summary>
        public void Initialize()
        {
            // Example: name "jump" gives elements HELP_JUMP_ICON and HELP_JUMP_TEXT and
            // description key help_jump. With useIconText it also gives element
            // HELP_JUMP_ICON_TEXT and icon key help_jump_text.
            elem_texture = prefix + name.ToUpper() + iconSuffix;
            elem_text = prefix + name.ToUpper() + textSuffix;
            if (useIconText)
                elem_iconText = prefix + name.ToUpper() + iconTextSuffix;

            text_desc = prefix.ToLower() + name;
            if (useIconText)
                text_icon = prefix.ToLower() + name + textSuffix.ToLower();
        }
        /// <summary>
        /// Render this icon.
        /// </summary>
        /// <param name="translator">Translator for text.</param>
        public void Render(Translator translator)
        {
            if (texture != null)
                GUI.DrawTexture(Master2D.Rectangle(elem_texture), texture);
            // text_icon is set only when useIconText was true at Initialize, so this gates the
            // icon caption.
            if(!string.IsNullOrEmpty(text_icon))
                GUI.Label(Master2D.Rectangle(elem_iconText), translator.Translate(text_icon), GUIStyles.GetStyle("HELP_ICON_TEXT", 10));

            GUI.Label(Master2D.Rectangle(elem_text), translator.Translate(text_desc), GUIStyles.GetStyle("HELP_TEXT", 12));
        }
    }
    /// <summary>
    /// Icons (texture and translation) the script needs to know about
    /// </summary>
    public HelpIcon[] icons;

    private bool initialized = false;
    private Translator translator;

    private float _alpha;
    public float alpha {
        get
        {
            return _alpha; 
        }
        set
        {
            if (value <= 0f)
                enabled = false;
            else
                enabled = true;
            _alpha = value;
        }
    }
    private const float fadeTime = 0.3f;

    // Initialize a ton of stuff!
    void Awake()
    {
        foreach (HelpIcon icon in icons)
        {
            icon.Initialize();
        }
    }
    private IEnumerator Start()
    {
        yield return LevelInitialization.WaitUntilReady();
        translator = Localization.GetTranslator();
        yield return Localization.WaitForTranslator();
        initialized = true;
        alpha = 0;
    }
    void OnGUI()
    {
        if (!initialized || alpha <= 0f) return;

        // Lower depth draws on top of the other GUI, and the alpha goes into GUI.color so every
        // icon fades together.
        GUI.depth = -100;
        GUI.color = new Color(1f, 1f, 1f, alpha);

        foreach (HelpIcon icon in icons)
        {
            icon.Render(translator);
        }
    }
    public Coroutine FadeIn()
    {
        return Fade(1f, fadeTime);
    }
    public Coroutine FadeOut()
    {
        return Fade(0f, fadeTime);
    }
    /// <summary>
    /// Fade to target alpha within time
    /// </summary>
    /// <param name="to">Target alpha</param>
    /// <param name="time">Time it takes to reach target alpha</param>
    public Coroutine Fade(float to, float time)
    {
        // Stopping by name works because the fade was started by name, so a new fade replaces a
        // running one and begins from the current alpha. For example, FadeOut at alpha 0.7 goes
        // from 0.7 to 0 over 0.3 s.
        StopCoroutine("DoFade");
        return StartCoroutine("DoFade", new FadeInfo(to, time));
    }
    private IEnumerator DoFade(FadeInfo info)
    {
        float start = alpha;
        Timer t = new Timer(info.duration, true);
        while (t)
        {
            alpha = Mathf.Lerp(start, info.targetValue, t.progress);
            yield return null;
        }
        alpha = info.targetValue;
    }
}
