// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility, Event).
// Drawing calls record what they draw during the repaint pass; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }
	public enum TextAnchor { UpperLeft, MiddleLeft = 3, MiddleCenter }
	public enum FontStyle { Normal, Bold }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
	public enum ScaleMode { StretchToFill, ScaleToFit = 2 }

	/// <summary>The GUI event being handled: set by the frame loop for each OnGUI pass.</summary>
	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type;

		internal Event(EventType type) { this.type = type; }
	}

	/// <summary>One thing drawn by the GUI in the repaint pass.</summary>
	public class GUIDraw
	{
		public string kind;		// "Label", "Box", "Button", "DrawTexture"
		public Rect rect;		// on screen, after GUI.matrix
		public string text;
		public string texture;	// texture name
		public Color color;
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	public class GUIStyle
	{
		public int fontSize;			// 0: the default size
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public ImagePosition imagePosition;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize; fontStyle = other.fontStyle;
			alignment = other.alignment; wordWrap = other.wordWrap; imagePosition = other.imagePosition;
			normal = other.normal.Copy(); hover = other.hover.Copy();
		}

		/// <summary>
		/// Unity takes the font's own size when fontSize is 0, while this stub falls back to a
		/// fixed size.
		/// </summary>
		internal float size { get { return fontSize > 0 ? fontSize : 13; } }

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
			return new Vector2(w, h);
		}
	}

	internal class GUISkin
	{
		internal GUIStyle label = new GUIStyle { wordWrap = true, normal = new GUIStyleState { textColor = Color.white } };
	}

	public static class GUIUtility
	{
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
	}

	public static class GUI
	{
		/// <summary>What was drawn since the last ClearRecord (the host reads it after a frame).</summary>
		public static List<GUIDraw> record = new List<GUIDraw>();

		public static Color color = Color.white;
		/// <summary>
		/// This stub stores depth but never reads it, so recorded draws follow call order, whereas
		/// Unity orders the OnGUI calls of scripts by GUI.depth.
		/// </summary>
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static GUISkin _skin;
		private static GUISkin skin
		{
			get { if (_skin == null) _skin = new GUISkin(); return _skin; }
		}

		internal static void ClearRecord() { record.Clear(); }

		/// <summary>Called before each OnGUI: the GUI state starts fresh.</summary>
		internal static void BeginPass()
		{
			color = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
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
			record.Add(new GUIDraw { kind = kind, rect = ToScreen(rect), text = text, texture = tex != null ? tex.name : null, color = c });
		}

		/// <summary>
		/// Only the normal style state is used here: unlike Unity, hover never applies, and
		/// alignment, wrapping and font size do not change the recorded rect.
		/// </summary>
		static void DrawContent(string kind, Rect rect, GUIContent content, GUIStyle style)
		{
			if (!repainting) return;
			Color tint = color;
			if (style != null) tint *= style.normal.textColor;
			bool hasText = content != null && !string.IsNullOrEmpty(content.text);
			Texture image = content != null ? content.image : null;
			if (style != null && style.normal.background != null) Record(kind, rect, null, style.normal.background, color);
			if (hasText || image == null) Record(kind, rect, content != null ? content.text : "", image, tint);
			else Record(kind, rect, null, image, color);
		}

		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { DrawContent("Label", position, content, style); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }

		/// <summary>Records the texture; ScaleToFit shrinks the rect to the image's aspect.</summary>
		private static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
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

		/// <summary>
		/// This stub ignores texCoords and records the whole texture for the rect, whereas Unity
		/// draws only that part of the texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			if (image != null) Record("DrawTexture", position, null, image, color);
		}
	}
}
