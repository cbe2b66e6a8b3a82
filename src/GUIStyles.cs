using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The named text styles of the menus and notices. Styles are shared: copy one (new GUIStyle(...))
/// before changing it.
/// </summary>
public static class GUIStyles {
	private static Dictionary<string, GUIStyle> styles;
	private static Dictionary<string, GUIStyle> sizedStyles = new Dictionary<string, GUIStyle>();

	private static void Build() {
		styles = new Dictionary<string, GUIStyle>();
		Add("head_white", 20, FontStyle.Bold, Color.white, TextAnchor.MiddleCenter, false);
		Add("TITLE", 25, FontStyle.Bold, new Color(0.93f, 0.86f, 0.68f, 1f), TextAnchor.MiddleCenter, false);
		Add("HELP_TEXT", 12, FontStyle.Normal, Color.white, TextAnchor.MiddleLeft, true);
		Add("HELP_ICON_TEXT", 10, FontStyle.Bold, Color.white, TextAnchor.MiddleCenter, false);
		Add("NOTIFICATION_TEXT", 16, FontStyle.Normal, Color.white, TextAnchor.MiddleCenter, true);
	}

	private static void Add(string name, int fontSize, FontStyle fontStyle, Color color, TextAnchor alignment, bool wordWrap) {
		GUIStyle style = new GUIStyle();
		style.fontSize = fontSize;
		style.fontStyle = fontStyle;
		style.normal.textColor = color;
		style.alignment = alignment;
		style.wordWrap = wordWrap;
		styles.Add(name, style);
	}

	/// <summary>
	/// The style of that name; an unknown name is reported and gives a plain style.
	/// </summary>
	public static GUIStyle GetStyle(string name) {
		if (styles == null) Build();
		GUIStyle style;
		if (!styles.TryGetValue(name, out style)) {
			Debug.LogError("GUIStyles: no style named " + name);
			style = new GUIStyle();
			styles.Add(name, style);
		}
		return style;
	}

	/// <summary>
	/// The style of that name at another font size (one shared copy per name and size).
	/// </summary>
	public static GUIStyle GetStyle(string name, int fontSize) {
		string key = name + "@" + fontSize;
		GUIStyle style;
		if (!sizedStyles.TryGetValue(key, out style)) {
			style = new GUIStyle(GetStyle(name));
			style.fontSize = fontSize;
			sizedStyles.Add(key, style);
		}
		return style;
	}
}
