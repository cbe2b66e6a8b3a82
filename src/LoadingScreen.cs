/*
 * Loading screen shown between level select and gameplay. MainGUI calls Reset each time the screen
 * is shown, which restarts DoReset. DoReset polls streaming progress for levelName until the level
 * can be loaded, pads short loads with a timed fake bar, then subscribes the play button.
 * RenderGUI shows the bar and caption until loadingFinished, then a play button that hands
 * levelName to MainGUI to fade out and load. Leaving the screen fades the help overlay out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GUI Component of loadingscreen, with helpscreen
/// </summary>
public class LoadingScreen : GUIScreen {
    [System.Serializable]
    public class ControlEntry
    {
        public string header;
        public string content;
    }
    public HelpScreen helpScreen;
    /// <summary>
    /// List that controls what images will be shown during loadingscreen
    /// </summary>
    public string[] characterElements = new string[]{"CHAR_HOLMES", "CHAR_WATSON_ALT"};
    /// <summary>
    /// DoInitialise shows entry 1, but Reset advances the index before the screen is drawn in
    /// MainGUI's switch, so with two entries successive visits show 0, 1, 0.
    /// </summary>
    private int charIndex = 1;
    private string currentCharacter;
    /// <summary>
    /// Nominal textures - see the inspector
    /// </summary>
    public UnityEngine.Texture2D barFG;
    private UnityEngine.Texture2D logo;
    private bool loadingFinished = false;
    private float progress = 0f;
    private GUIStyle loadingStyle;
    public LeaderBoard leaderBoard;

    private float minLoadingTime = 0.5f;
    public List<ControlEntry> controlEntries = new List<ControlEntry>();
    /// <summary>
    /// Name of the level to load, should be synced with Application.levelLoad. gets set in LevelSelect.cs
    /// </summary>
    public string levelName = string.Empty;
    protected override IEnumerator DoInitialise()
    {

        if (!Facebook.useFacebook) {
            // Without Facebook, the button row takes the rectangle laid out for that case.
            Master2D.GetElement2D("LOADING_BUTTONS").rect = Master2D.Rectangle("LOADING_BUTTONS_NO_FB");
        }
        string imgName = "logo_alt";
        // Waits for the external image before reading it, so logo is set by the time ready turns
        // true.
        yield return ExternalImages.WaitForImage(imgName);
        logo = ExternalImages.GetImage(imgName);
        loadingStyle = new GUIStyle(GUIStyles.GetStyle("head_white"));
        loadingStyle.alignment = TextAnchor.MiddleCenter;
        loadingStyle.fontSize = 18;
        currentCharacter = characterElements[charIndex];
        ready = true;
    }
    private void ToggleCharacterImage()
    {
        charIndex++;
        charIndex %= characterElements.Length;
        currentCharacter = characterElements[charIndex];
    }


    public override void OnDisableScreen()
    {
        helpScreen.FadeOut();
    }

    public override void OnEnableScreen()
    {
        
    }
    public override void Reset()
    {
        // Cancels a DoReset from an earlier visit and drops the play button, so it cannot be
        // clicked until this load finishes.
        StopCoroutine("DoReset");
        buttonManager.UnsubscribeButton("LOADING_PLAY_BUTTON");
        helpScreen.FadeIn();
        if (Facebook.useFacebook)
        {
            leaderBoard.Show();
        }
        StartCoroutine("DoReset");
    }

    private IEnumerator DoReset()
    {
        loadingFinished = false;
        progress = 0f;
        ToggleCharacterImage();
        float time = Time.time;
        while (!Application.CanStreamedLevelBeLoaded(levelName))
        {
            progress = Application.GetStreamProgressForLevel(levelName);
            yield return null;
        }
        float elapsed = Time.time - time;
        // The fake bar runs for the full minLoadingTime, not the remainder. A load done after 0.1
        // s still shows 0.5 s of bar, refilled from zero.
        if (elapsed < minLoadingTime)
        {
            yield return StartCoroutine("FakeProgress");
        }
        progress = 1f;
        loadingFinished = true;
        buttonManager.SubscribeButton("LOADING_PLAY_BUTTON");
    }

    private IEnumerator FakeProgress()
    {
        Timer timer = new Timer(minLoadingTime);
        while (timer)
        {
            progress = timer.progress;
            yield return null;
        }
    }

    private IEnumerator FadeOutAndLoad()
    {
        float fadeTime = 0.5f;
        Fader.Clear();
        yield return Fader.FadeOut(fadeTime);
        yield return null;
        Application.LoadLevel(levelName);
    }



    // Render the GUI!
    public override void RenderGUI()
    {
        // Base gui
        Master2D.Image(currentCharacter);
        
        GUI.DrawTexture(Master2D.Rectangle("LOGO_LOADING"), logo);

        DrawLoading();

        // Back button
        if (MenuButton.RenderButton(buttonManager, "LOADING_BACK_BUTTON", translator.Translate("gui_back")))
        {
            // Back to the level select
            guiScreens.ShowScreen(MainGUI.GUIScreenMode.levelselection);
        }

        if (Facebook.useFacebook)
        {
            leaderBoard.RenderGUI();
        }
    }

    private void DrawLoading()
    {
        if (!loadingFinished)
        {
            // Progress bar & text
            Master2D.TextWithOutline(Master2D.Rectangle("LOADING_TEXT"), translator.Translate("gui_loading"), loadingStyle);

            Master2D.Image("LOADING_BAR");

            // Reduce box to make the progress bar look nice!
            Rect bar = Master2D.Rectangle("LOADING_BAR");
            // One-pixel inset on each side: a 200 by 20 bar at (10,10) is filled as 198 by 18 at
            // (11,11).
            bar.x += 1;
            bar.y += 1;
            bar.width -= 2;
            bar.height -= 2;

            Stats.SimpleStatBar(bar, barFG, progress, Stats.DrainDirection.left);
        }
        else
        {
            // Display play button
            if (MenuButton.RenderButton(buttonManager, "LOADING_PLAY_BUTTON", translator.Translate("gui_play")))
            {
                // MainGUI disables this screen's input, fades music and screen over 2 s, then
                // loads the level by name.
                guiScreens.FadeOutAndLoad(levelName);
            }
        }
    }
}
