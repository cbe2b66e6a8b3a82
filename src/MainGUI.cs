using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GUI component - more GUI components (GUIScreens), displays the right GUIScreen
/// </summary>
public class MainGUI : MonoBehaviour {
    /// <summary>
    /// Fade data - values for a nice faded fade :D
    /// </summary>
    private struct FadeData
    {
        public float startAlpha;
        public float endAlpha;
        public float duration;

        public FadeData(float startAlpha, float endAlpha, float duration)
        {
            this.startAlpha = startAlpha;
            this.endAlpha = endAlpha;
            this.duration = duration;
        }
    }
    /// <summary>
    /// The three screens of the game. Used in other components to alert switching
    /// </summary>
    public enum GUIScreenMode { main, levelselection, loading }
    /// <summary>
    /// Simple, mapping for the screenmode, so we dont need to do the same check over and over (>>=)
    /// </summary>
    [System.Serializable]
    public class ModeToScreen
    {
        public GUIScreenMode screenMode;
        public GUIScreen screen;
    }
    /// <summary>
    /// Storing which screen is what when
    /// </summary>
    public List<ModeToScreen> screens = new List<ModeToScreen>();
    private Dictionary<GUIScreenMode, GUIScreen> screenLookup;
    /// <summary>
    /// Gameplay stores the next screen, loads and becomes the current screen
    /// </summary>
    private GUIScreen currentScreen, nextScreen;
    /// <summary>
    /// Flags - if we are currently changing screen from once to an other
    /// </summary>
    private bool fading = false;
    /// <summary>
    /// The current alpha value - affects the color of the screen (white -> black)
    /// </summary>
    private float alpha = 0;
    /// <summary>
    /// Handles music
    /// </summary>
    private Music music;

    /// <summary>
    /// Bad developing practice... Too lazy to rearange this though, and always alter levelselect screen :)
    /// </summary>
	public static GUIScreenMode screenMode = GUIScreenMode.main;

	/// <summary>
    /// Fade the screen out
    /// </summary>
    private IEnumerator FadeOut()
    {
        // Fades are started by their string name; while another fade is running, Fade exits at
        // once and leaves alpha where it is.
        yield return StartCoroutine("Fade", new FadeData(0f, 1f, 0.2f));
    }
    /// <summary>
    /// Fade the screen in
    /// </summary>
    private IEnumerator FadeIn()
    {
        yield return StartCoroutine("Fade", new FadeData(1f, 0f, 0.2f));
    }
    /// <summary>
    /// The actually funkcy fade coroutine :)
    /// </summary>
    /// <param name="data">Fade data - since we dont have multiple arguments - we unify them :)</param>
    private IEnumerator Fade(FadeData data)
    {
        // A fade that is asked for while another is running is dropped rather than queued.
        if (fading) yield break;

        fading = true;
        Timer timer = new Timer(data.duration, true);
        while (timer)
        {
            alpha = Mathf.Lerp(data.startAlpha, data.endAlpha, timer.progress);
            yield return null;
        }

        alpha = data.endAlpha;
        fading = false;
    }

    // Initiate the screenlookup
    void Awake()
    {
        screenLookup = new Dictionary<GUIScreenMode, GUIScreen>();
        foreach (ModeToScreen mts in screens)
        {
            // Each mode may appear only once in screens; Dictionary.Add throws on a duplicate.
            screenLookup.Add(mts.screenMode, mts.screen);
        }
    }
    private IEnumerator Start()
    {
        // Screens are not drawn until the first screen is ready; OnGUI would otherwise use a null
        // currentScreen.
        enabled = false; // Disable GUI as it moves to custom OnGUI at start
        FaderOnGUI.Maxxed();
        yield return LevelInitialization.WaitUntilReady(); // Wait until level is initialized
        yield return Localization.GetTranslator();
        music = Hierarchy.GetComponentWithTag<Music>("Music");
        music.CrossFadeMusic("music_menu", 1f, 1f);
        // screenMode is static, so returning to the menu scene reopens whichever screen was shown
        // last.
        currentScreen = screenLookup[screenMode]; // Get first screen
        yield return currentScreen.WaitUntilReady(); // Make sure it's ready before showing!
        currentScreen.EnableInput();
        enabled = true;
        FaderOnGUI.FadeIn(1f);
    }
    /// <summary>
    /// Show a new screen - perfect for switching screen
    /// </summary>
    /// <param name="mode">Mode - input of what screen to show</param>
    public void ShowScreen(GUIScreenMode mode)
    {
        // A switch requested during a fade is ignored, which stops a second click from starting
        // another transition.
        if (fading) return;
        screenMode = mode;
        nextScreen = screenLookup[mode];
        
        StartCoroutine("GotoNextScreen");
        
    }
    /// <summary>
    /// User interface "synchronized" fade out and load
    /// </summary>
    /// <param name="levelName">name of the scene to load</param>
    public void FadeOutAndLoad(string levelName)
    {
        currentScreen.DisableInput();
        StartCoroutine("DoFadeOutAndLoad", levelName);
    }
    private IEnumerator DoFadeOutAndLoad(string levelName)
    {
        float fadeDuration = 2f;
        music.FadeOutAll(fadeDuration);
        yield return FaderOnGUI.FadeOut(fadeDuration);
        Application.LoadLevel(levelName);
    }
    /// <summary>
    /// After calling ShowScreen
    /// </summary>
    private IEnumerator GotoNextScreen()
    {
        currentScreen.DisableInput();
        // The screen is swapped only once the overlay is fully opaque, so the change is never
        // visible.
        yield return StartCoroutine(FadeOut());
        currentScreen = nextScreen;
        yield return currentScreen.WaitUntilReady();
        currentScreen.EnableInput();
        // Reset runs after EnableInput, so screens such as LoadingScreen can remove buttons that
        // EnableInput subscribed.
        currentScreen.Reset();
        StartCoroutine(FadeIn());
        
    }

    /// <summary>
    /// OnGUI
    /// </summary>
    void OnGUI()
    {
        GUI.color = Color.white;
        Master2D.Image("BACKGROUND");
        currentScreen.DrawGUI();
        // The background is drawn a second time, tinted by alpha, as the fade cover over the
        // current screen.
        GUI.color = Color.white * alpha;

		Master2D.Image("BACKGROUND");
	}
}
