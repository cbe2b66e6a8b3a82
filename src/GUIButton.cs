using UnityEngine;

/// <summary>
/// UI component, button that can be clicked with the mouse.
/// </summary>
public class GUIButton {

    /// <summary>
    /// Textures for the default, hover and click states, and an optional text style.
    /// </summary>
    public UnityEngine.Texture2D normal, hover, click;
    public GUIStyle textStyle;


    /// <summary>
    /// Generate button constructor
    /// </summary>
    /// <param name="normal">Default sprite</param>
    /// <param name="hover">Sprite for when the mouse is hovering over the button</param>
    /// <param name="click">Sprite for when the mouse is clicking on the button</param>
    public GUIButton(Texture2D normal, Texture2D hover, Texture2D click)
    {
        this.normal = normal;
        this.hover = hover;
        this.click = click;
    }
    /// <summary>
    /// Render function, call this in OnGUI().
    /// </summary>
    /// <param name="manager">ButtonManager component, part of the button machinery.</param>
    /// <param name="element2D">The Element2D object of the button in the OnGUI().</param>
    /// <returns>Returns true if the button is pressed.</returns>
    public bool RenderButton(ButtonManager manager, string element2D)
    {
        return RenderButton(manager, element2D, string.Empty);
    }
    public bool RenderButton(ButtonManager manager, string element2D, string text)
    {
        return RenderButton(manager, element2D, new GUIContent(text));
    }
    public bool RenderButton(ButtonManager manager, string element2D, GUIContent content)
    {
        // Hover and click state come from the ButtonManager, keyed by the element name; the button
        // itself keeps no state.
        bool selected = manager.IsSelected(element2D);
        bool clicked = manager.IsBeingClicked(element2D);

        Rect rect = Master2D.Rectangle(element2D);

        // The normal texture is always drawn, and the hover or click texture is layered on top of
        // it.
        GUI.DrawTexture(rect, normal);
        if (clicked || selected)
        {
            // Clicking takes priority over hovering when both are true.
            GUI.DrawTexture(rect, clicked ? click : hover);
        }
        if (textStyle != null)
        {
            GUI.Label(rect, content, textStyle);
        }
        else
        {
            GUI.Label(rect, content);
        }
        // Whether the button was pressed is reported by the manager, not by GUI.Button, so the
        // button only responds if its element name has been subscribed.
        return manager.WasClicked(element2D);
    }
}
