/*
 * Draws menu buttons through static methods, using the textures and text style of the single
 * MenuButton that registered itself in Start. A ButtonManager supplies the hover, press and click
 * state for each layout element. RenderButton picks a background texture and draws outlined text.
 * RenderButtonWithIcon lays an icon and a separate text rect over a button drawn without text.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour{
	
	public Texture2D normal, hover, click;
	public GUIStyle textStyle;
	
	/// <summary>
	/// Every static call reads this field, so a MenuButton must have started before any button is
	/// drawn.
	/// </summary>
	private static MenuButton instance;
	
	private void Start(){
		instance = this;
	}
	
	private void OnDestroy(){
		// A duplicate destroyed on an additive _Init load leaves the live instance in place.
		if(instance == this){
			instance = null;
		}
	}
	
	public static bool RenderButton(ButtonManager manager, string element2D, string text){
		return RenderButton(manager, element2D, new GUIContent(text));
	}
	
	public static bool RenderButton(ButtonManager manager, string element2D, string text, bool active){
		return RenderButton(manager, element2D, new GUIContent(text), active);
	}
	
	public static bool RenderButton(ButtonManager manager, string element2D, GUIContent content){
		// All the overloads end in the next method; active defaults to true.
		return RenderButton(manager, element2D, content, true);
	}
	
	public static bool RenderButton(ButtonManager manager, string element2D, GUIContent content, bool active){
		bool hover = manager.IsSelected(element2D);
		bool click = manager.IsBeingClicked(element2D);
		
		Rect r = Master2D.Rectangle(element2D);
		// A pressed look beats hover, and hover beats normal. An inactive button always shows the
		// normal texture.
		GUI.DrawTexture(r, (click && active) ? instance.click : ((hover && active) ? instance.hover : instance.normal));
		
		RenderButtonText(element2D, content.text, instance.textStyle, hover);
		
		// Inactive buttons are still drawn, but they never report a click.
		return manager.WasClicked(element2D) && active;
	}
	
	public static bool RenderButtonWithIcon(ButtonManager manager, string backgroundElement2D, string iconElement2D, string textElement2D, GUIContent content, bool active){
		bool hover = manager.IsSelected(backgroundElement2D);
		bool clicked = RenderButton(manager, backgroundElement2D, string.Empty, active);
		GUI.DrawTexture(Master2D.Rectangle(iconElement2D), content.image, ScaleMode.ScaleToFit);
		
		GUIStyle style = instance.textStyle;
		Texture2D normalTex = style.normal.background;
		Texture2D hoverTex = style.hover.background;
		// The backgrounds are cleared while the text is drawn so the text rect paints no second
		// background over the button. They are restored afterwards because the style is shared.
		style.normal.background = null;
		style.hover.background = null;
		RenderButtonText(textElement2D, content.text, style, hover);
		style.normal.background = normalTex;
		style.hover.background = hoverTex;
		
		return clicked;
	}
	
	private static void RenderButtonText(string element2D, string text, GUIStyle style, bool selected){
		Color previousTextColor = style.normal.textColor;
		if(selected){
			// The hover color is copied into normal for this draw only and reset after it.
			style.normal.textColor = style.hover.textColor;
		}
		Master2D.TextWithOutline(Master2D.Rectangle(element2D), text, style, Color.black, new Vector2[]{
			new Vector2(1f, 1f)
		});
		instance.textStyle.normal.textColor = previousTextColor;
	}
	
}
