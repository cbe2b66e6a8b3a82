using UnityEngine;
using System.Collections;

/// <summary>
/// GUI component that allows levelselection
/// </summary>
public class LevelSelect : GUIScreen {
    /// <summary>
    /// Loading screen script, handles the level loading
    /// </summary>
    public LoadingScreen loadingScreen;
    /// <summary>
    /// Frame - see inspector
    /// </summary>
    public UnityEngine.Texture2D frame, highlight, london_normal, london_clicked, woods_normal, woods_clicked, hover;

    public LeaderBoard leaderboard;

    /// <summary>
    /// Buttons - GUI component - see GUIButton.cs
    /// </summary>
    private GUIButton button_london, button_woods;

    private GUIStyle levelButtonStyle;

    protected override IEnumerator DoInitialise()
    {
        // The click texture is the same as the normal one, so pressing a level button shows no
        // separate pressed look.
        button_london = new GUIButton(london_normal, hover, london_normal);
        button_woods = new GUIButton(woods_normal, hover, woods_normal);

        // ready is set before the style is built, so RenderGUI can run while levelButtonStyle is
        // still null, which is why it falls back below.
        ready = true;
        levelButtonStyle = new GUIStyle(GUIStyles.GetStyle("head_white"));
        levelButtonStyle.wordWrap = true;
        yield return null;
    }

    public override void RenderGUI()
    {
        // Render a base modifiable by CSS - maybe without css
        Master2D.Image("LEVEL_WOODS");
        Master2D.Image("LEVEL_LONDON");
        // draw the text
        Master2D.TextWithDropShadow("SELECT_A_LEVEL", translator.Translate("gui_select_level"), GUIStyles.GetStyle("head_white"), Color.black, new Vector2(2, 2));

        // The level is picked by its scene name, which must match a scene in the build exactly,
        // including the leading space.
        if (button_london.RenderButton(buttonManager, "LEVEL_LONDON")) {
            // Tell the loading screen what level we are about to load.
            loadingScreen.levelName = " Lv1 - London";
            // Tell the user interface to start loading next screen
            guiScreens.ShowScreen(MainGUI.GUIScreenMode.loading);
        }

        GUIStyle rs = levelButtonStyle != null ? levelButtonStyle : GUIStyles.GetStyle("head_white");

        GUI.DrawTexture(Master2D.Rectangle("LEVEL_LONDON_FRAME"), frame);
        Master2D.TextWithOutline(Master2D.Rectangle("LEVEL_LONDON_TEXT"), translator.Translate("level_london"), rs);

        if (button_woods.RenderButton(buttonManager, "LEVEL_WOODS"))
        {
            // Tell the loading screen what level we are about to load.
            loadingScreen.levelName = " Lv2 - Forest";
            // Tell the user interface to start loading next screen
            guiScreens.ShowScreen(MainGUI.GUIScreenMode.loading);
        }

        GUI.DrawTexture(Master2D.Rectangle("LEVEL_WOODS_FRAME"), frame);
        Master2D.TextWithOutline(Master2D.Rectangle("LEVEL_WOODS_TEXT"), translator.Translate("level_woods"), rs);
    }
}
