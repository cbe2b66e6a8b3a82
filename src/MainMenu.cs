using UnityEngine;
using System.Collections;

/// <summary>
/// GUI component of the mainmenu - allows start of the game.
/// </summary>
public class MainMenu : GUIScreen {
    /// <summary>
    /// Logo texture - loaded from the external images
    /// </summary>
	private UnityEngine.Texture2D logo;
    /// <summary>
    /// Style of text - cf. CSS
    /// </summary>
    private GUIStyle logoStyle, releaseDateStyle;

    /// <summary>
    /// Initializes the external image files - we load them and makes sure they are loaded before use. Also some style instantiations.
    /// </summary>
    protected override IEnumerator DoInitialise()
    {
        yield return ExternalImages.WaitForImage("logo");
        logo = ExternalImages.GetImage("logo");

        logoStyle = new GUIStyle();
        logoStyle.imagePosition = ImagePosition.ImageAbove;
        logoStyle.alignment = TextAnchor.MiddleCenter;

        releaseDateStyle = new GUIStyle(GUIStyles.GetStyle("head_white"));
        releaseDateStyle.alignment = TextAnchor.MiddleCenter;
        releaseDateStyle.fontSize = 14;
        ready = true;
    }
    /// <summary>
    /// Renders the GUI! :)
    /// </summary>
    public override void RenderGUI()
    {
        // Render things that doesn't move :)
        Master2D.Image("CHAR_WATSON");
        Master2D.Image("CHAR_HOLMES");

		// logo is only assigned in DoInitialise, and DrawGUI skips this method until ready is set
		// after that.
		GUI.DrawTexture(Master2D.Rectangle("LOGO_MAIN"), logo);
        Master2D.TextWithOutline(Master2D.Rectangle("RELEASE_DATE"), translator.Translate("main_release"), releaseDateStyle);
        // Now, we need to detect the original button clicks, that detects a normal button click.
        if (MenuButton.RenderButton(buttonManager, "PLAY_BUTTON", translator.Translate("gui_start")))
        {
            guiScreens.ShowScreen(MainGUI.GUIScreenMode.levelselection);
        }

    }
}
