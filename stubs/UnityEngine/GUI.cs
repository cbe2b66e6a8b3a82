// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility, Event).
// Drawing calls record what they draw during the repaint pass; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	/// <summary>The GUI event being handled: set by the frame loop for each OnGUI pass.</summary>
	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type;
		public Vector2 mousePosition;	// GUI coordinates: origin top-left
		public KeyCode keyCode;
		public int button;
		public char character;

		public Event() { }
		public Event(EventType type) { this.type = type; }

		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		public void Use() { type = EventType.Used; }

		public override string ToString() { return "Event:" + type + " " + mousePosition + " " + keyCode; }
	}

	/// <summary>One thing drawn by the GUI in the repaint pass.</summary>
	public class GUIDraw
	{
		public string kind;		// "Label", "Box", "Button", "DrawTexture"
		public Rect rect;		// on screen, after GUI.matrix
		public string text;
		public string texture;	// texture name
		public Color color;
		public int depth;

		public override string ToString()
		{
			string what = text != null ? "\"" + text + "\"" : "";
			if (texture != null) what += (what.Length > 0 ? " " : "") + "[" + texture + "]";
			return string.Format("{0} ({1:0.#}, {2:0.#}, {3:0.#}, {4:0.#}) {5} color({6:0.##}, {7:0.##}, {8:0.##}, {9:0.##}) depth {10}",
				kind, rect.x, rect.y, rect.width, rect.height, what, color.r, color.g, color.b, color.a, depth);
		}
	}

	public class GUIContent
	{
		public static GUIContent none { get { return new GUIContent(""); } }

		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }

		public string name = "";
		public Font font;
		public int fontSize;			// 0: the default size
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth, fixedHeight;
		public bool stretchWidth = true, stretchHeight;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; imagePosition = other.imagePosition;
			contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
			onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
		}

		internal float size { get { return fontSize > 0 ? fontSize : (font != null && font.fontSize > 0 ? font.fontSize : 13); } }

		public float lineHeight { get { return size * 1.3f; } }

		/// <summary>Estimated size: about 0.6 of the font size a character, 1.3 of it a line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float w = 0f, h = 0f;
			if (content != null && !string.IsNullOrEmpty(content.text) && imagePosition != ImagePosition.ImageOnly)
			{
				string[] lines = content.text.Split('\n');
				foreach (string line in lines) w = Mathf.Max(w, line.Length * size * 0.6f);
				h = lines.Length * lineHeight;
			}
			if (content != null && content.image != null && imagePosition != ImagePosition.TextOnly)
			{
				if (imagePosition == ImagePosition.ImageAbove) { w = Mathf.Max(w, content.image.width); h += content.image.height; }
				else { w += content.image.width; h = Mathf.Max(h, content.image.height); }
			}
			if (fixedWidth > 0f) w = fixedWidth;
			if (fixedHeight > 0f) h = fixedHeight;
			return new Vector2(w, h);
		}

		/// <summary>Estimated height of the content wrapped (if wordWrap) to the given width.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f) return fixedHeight;
			if (content == null || string.IsNullOrEmpty(content.text)) return content != null && content.image != null ? content.image.height : lineHeight;
			int lines = 0;
			float charsPerLine = Mathf.Max(1f, Mathf.Floor(width / (size * 0.6f)));
			foreach (string line in content.text.Split('\n'))
				lines += wordWrap ? Mathf.Max(1, Mathf.CeilToInt(line.Length / charsPerLine)) : 1;
			return lines * lineHeight;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			minWidth = maxWidth = CalcSize(content).x;
		}
	}

	public class GUISkin
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter, normal = new GUIStyleState { textColor = Color.white } };

		public GUIStyle GetStyle(string styleName)
		{
			if (styleName == "label") return label;
			if (styleName == "box") return box;
			if (styleName == "button") return button;
			return null;
		}
	}

	public static class GUIUtility
	{
		public static int hotControl;
		public static int keyboardControl;

		/// <summary>Scales the GUI around a pivot point (GUI coordinates) by changing GUI.matrix.</summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
		{
			Vector3 p = GUI.matrix.MultiplyPoint3x4(new Vector3(guiPoint.x, guiPoint.y, 0f));
			return new Vector2(p.x, p.y);
		}

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
		{
			Vector3 p = GUI.matrix.inverse.MultiplyPoint3x4(new Vector3(screenPoint.x, screenPoint.y, 0f));
			return new Vector2(p.x, p.y);
		}
	}

	public static class GUI
	{
		/// <summary>What was drawn since the last ClearRecord (the host reads it after a frame).</summary>
		public static List<GUIDraw> record = new List<GUIDraw>();

		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static Color backgroundColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static bool changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";

		static GUISkin _skin;
		public static GUISkin skin
		{
			get { if (_skin == null) _skin = new GUISkin(); return _skin; }
			set { _skin = value; }
		}

		public static void ClearRecord() { record.Clear(); }

		/// <summary>Called before each OnGUI: the GUI state starts fresh.</summary>
		internal static void BeginPass()
		{
			color = Color.white;
			contentColor = Color.white;
			backgroundColor = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
			enabled = true;
		}

		static bool repainting { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		/// <summary>A rect in GUI coordinates as it lands on the screen through GUI.matrix.</summary>
		internal static Rect ToScreen(Rect r)
		{
			if (matrix.isIdentity) return r;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		static void Record(string kind, Rect rect, string text, Texture tex, Color c)
		{
			if (!repainting) return;
			record.Add(new GUIDraw { kind = kind, rect = ToScreen(rect), text = text, texture = tex != null ? tex.name : null, color = c, depth = depth });
		}

		static void DrawContent(string kind, Rect rect, GUIContent content, GUIStyle style)
		{
			if (!repainting) return;
			Color tint = color * contentColor;
			if (style != null) tint *= style.normal.textColor;
			bool hasText = content != null && !string.IsNullOrEmpty(content.text);
			Texture image = content != null ? content.image : null;
			if (style != null && style.normal.background != null) Record(kind, rect, null, style.normal.background, color * backgroundColor);
			if (hasText || image == null) Record(kind, rect, content != null ? content.text : "", image, tint);
			else Record(kind, rect, null, image, color * contentColor);
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { DrawContent("Label", position, content, style); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { DrawContent("Box", position, content, style); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

		/// <summary>True on a mouse-up inside the rect (the event is then used).</summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			DrawContent("Button", position, content, style);
			Event e = Event.current;
			if (e == null || !enabled || e.type != EventType.MouseUp) return false;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(e.mousePosition.x, e.mousePosition.y, 0f));
			if (!position.Contains(new Vector2(p.x, p.y))) return false;
			e.Use();
			changed = true;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }

		/// <summary>Records the texture; ScaleToFit shrinks the rect to the image's aspect.</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (!repainting || image == null) return;
			if (imageAspect == 0f && image.width > 0 && image.height > 0) imageAspect = (float)image.width / image.height;
			if (scaleMode == ScaleMode.ScaleToFit && imageAspect > 0f && position.height != 0f)
			{
				float rectAspect = position.width / position.height;
				if (rectAspect > imageAspect)
				{
					float w = position.height * imageAspect;
					position = new Rect(position.x + (position.width - w) * 0.5f, position.y, w, position.height);
				}
				else
				{
					float h = position.width / imageAspect;
					position = new Rect(position.x, position.y + (position.height - h) * 0.5f, position.width, h);
				}
			}
			Record("DrawTexture", position, null, image, color);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			if (image != null) Record("DrawTexture", position, null, image, color);
		}
	}
}
