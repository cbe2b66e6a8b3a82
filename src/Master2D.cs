using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The 2D layout: the named rectangles (Element2D) that the menus and the HUD draw at. The layout
/// ships as the text resource Resources/layout.txt, written for a reference resolution and scaled
/// to the screen. Each line: NAME x y width height [cols=N] [rows=N] [texture=NAME], in reference
/// units from the top-left. A line indented by tabs lies below the last line with one tab less, and
/// its x and y count from that element's corner. The line "reference WIDTH HEIGHT" sets the
/// reference resolution; # starts a comment. One Master2D, tagged "Master2D", builds an Element2D
/// child object for each line when it awakes; the static calls find it by its tag.
/// </summary>
public class Master2D : MonoBehaviour {
	private static Master2D _instance;
	private static Master2D instance {
		get {
			if (_instance == null) {
				_instance = Hierarchy.GetComponentWithTag<Master2D>("Master2D");
			}
			if (_instance != null) {
				_instance.Load();
			}
			return _instance;
		}
	}

	private static Vector2 referenceSize = new Vector2(950, 500);
	private static HashSet<string> reportedMissing = new HashSet<string>();

	private Dictionary<string, Element2D> elements;
	private List<MonoBehaviour> resolutionSubscribers = new List<MonoBehaviour>();
	private int screenWidth, screenHeight;

	public static Rect screenRect {
		get { return new Rect(0, 0, Screen.width, Screen.height); }
	}

	void Awake() {
		Load();
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}

	void Update() {
		if (screenWidth == Screen.width && screenHeight == Screen.height) return;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		// A copy, since a subscriber may unsubscribe while it is told.
		foreach (MonoBehaviour subscriber in resolutionSubscribers.ToArray()) {
			if (subscriber != null) {
				subscriber.SendMessage("OnResolutionChanged", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	#region layout

	private void Load() {
		if (elements != null) return;
		elements = new Dictionary<string, Element2D>();
		TextAsset asset = Resources.Load("layout") as TextAsset;
		if (asset == null) {
			Debug.LogError("Master2D: no layout resource named 'layout'");
			return;
		}
		// parents[d] is the last element read at indent d.
		List<Transform> parents = new List<Transform>();
		string[] lines = asset.text.Split('\n');
		for (int n = 0; n < lines.Length; n++) {
			string line = lines[n].TrimEnd();
			string content = line.TrimStart('\t');
			int indent = line.Length - content.Length;
			content = content.Trim();
			if (content.Length == 0 || content[0] == '#') continue;

			string[] parts = content.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts[0] == "reference" && parts.Length == 3) {
				referenceSize = new Vector2(ParseFloat(parts[1]), ParseFloat(parts[2]));
				continue;
			}
			if (parts.Length < 5 || indent > parents.Count) {
				Debug.LogError(string.Format("Master2D: layout line {0} is not understood: {1}", n + 1, content));
				continue;
			}
			Element2D element = CreateElement(parts, indent == 0 ? transform : parents[indent - 1]);
			parents.RemoveRange(indent, parents.Count - indent);
			parents.Add(element.transform);
			AddElement2D(element);
		}
	}

	private Element2D CreateElement(string[] parts, Transform parent) {
		GameObject go = new GameObject(parts[0]);
		go.tag = "Element2D";
		go.transform.parent = parent;
		Element2D element = go.AddComponent<Element2D>();
		element.identifier = parts[0];
		element.localRect = new Rect(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3]), ParseFloat(parts[4]));
		for (int i = 5; i < parts.Length; i++) {
			int split = parts[i].IndexOf('=');
			string key = split < 0 ? parts[i] : parts[i].Substring(0, split);
			string value = split < 0 ? string.Empty : parts[i].Substring(split + 1);
			switch (key) {
				case "cols": element.columns = int.Parse(value, CultureInfo.InvariantCulture); break;
				case "rows": element.rows = int.Parse(value, CultureInfo.InvariantCulture); break;
				case "texture": element.texture = LoadTexture(value); break;
				default: Debug.LogError("Master2D: unknown layout option " + parts[i] + " for " + parts[0]); break;
			}
		}
		return element;
	}

	/// <summary>
	/// A texture added to the resources under this name, or else a blank placeholder of that name.
	/// </summary>
	private static Texture2D LoadTexture(string name) {
		Texture2D texture = Resources.Load(name, typeof(Texture2D)) as Texture2D;
		if (texture == null) {
			texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture.name = name;
		}
		return texture;
	}

	private static float ParseFloat(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Registers an element under its identifier; one that held the name before is destroyed.
	/// </summary>
	public void AddElement2D(Element2D element) {
		Load();
		Element2D old;
		if (elements.TryGetValue(element.identifier, out old) && old != null && old != element) {
			Destroy(old.gameObject);
		}
		elements[element.identifier] = element;
	}

	#endregion
	#region scaling

	/// <summary>
	/// Reference units to screen pixels.
	/// </summary>
	public static Rect ToScreen(Rect r) {
		float sx = Screen.width / referenceSize.x;
		float sy = Screen.height / referenceSize.y;
		return new Rect(r.x * sx, r.y * sy, r.width * sx, r.height * sy);
	}

	/// <summary>
	/// Screen pixels to reference units.
	/// </summary>
	public static Rect ToReference(Rect r) {
		float sx = referenceSize.x / Screen.width;
		float sy = referenceSize.y / Screen.height;
		return new Rect(r.x * sx, r.y * sy, r.width * sx, r.height * sy);
	}

	public static void SubscribeToResolutionUpdates(MonoBehaviour subscriber) {
		Master2D master = instance;
		if (master != null && !master.resolutionSubscribers.Contains(subscriber)) {
			master.resolutionSubscribers.Add(subscriber);
		}
	}

	public static void UnsubscribeFromResolutionUpdates(MonoBehaviour subscriber) {
		if (_instance != null) {
			_instance.resolutionSubscribers.Remove(subscriber);
		}
	}

	#endregion
	#region lookups

	/// <summary>
	/// The element of that name, or null (reported once) when the layout has none.
	/// </summary>
	public static Element2D GetElement2D(string name) {
		Master2D master = instance;
		Element2D element = null;
		if (master != null && name != null) {
			master.elements.TryGetValue(name, out element);
		}
		if (element == null && reportedMissing.Add(name ?? "(null)")) {
			Debug.LogError(master == null ? "Master2D: no object tagged Master2D" : "Master2D: no element named " + name);
		}
		return element;
	}

	public static Rect Rectangle(string name) {
		Element2D element = GetElement2D(name);
		return element == null ? new Rect(0, 0, 0, 0) : element.rect;
	}

	/// <summary>
	/// The cell at column and row of the element; a negative column or row takes the whole span.
	/// </summary>
	public static Rect Rectangle(string name, int column, int row) {
		Element2D element = GetElement2D(name);
		return element == null ? new Rect(0, 0, 0, 0) : element.Cell(column, row);
	}

	public static Rect RectangleColumn(string name, int column) {
		return Rectangle(name, column, -1);
	}

	public static int GetColumnCount(string name) {
		Element2D element = GetElement2D(name);
		return element == null ? 0 : element.columns;
	}

	#endregion
	#region drawing

	/// <summary>
	/// Draws the element's texture over its rectangle, tinted by GUI.color.
	/// </summary>
	public static void Image(string name) {
		Element2D element = GetElement2D(name);
		if (element != null && element.texture != null) {
			GUI.DrawTexture(element.rect, element.texture);
		}
	}

	private static readonly Vector2[] outlineOffsets = new Vector2[] {
		new Vector2(-1, -1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(1, 1)
	};

	/// <summary>
	/// Text with a one pixel black outline.
	/// </summary>
	public static void TextWithOutline(Rect r, string text, GUIStyle style) {
		TextWithOutline(r, text, style, Color.black, outlineOffsets);
	}

	/// <summary>
	/// Draws the text once in outlineColor at each offset (pixels), then in the style's own colour
	/// on top. The style is put back as it was.
	/// </summary>
	public static void TextWithOutline(Rect r, string text, GUIStyle style, Color outlineColor, Vector2[] offsets) {
		Color textColor = style.normal.textColor;
		style.normal.textColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, outlineColor.a * textColor.a);
		foreach (Vector2 offset in offsets) {
			GUI.Label(new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height), text, style);
		}
		style.normal.textColor = textColor;
		GUI.Label(r, text, style);
	}

	public static void TextWithDropShadow(string name, string text, GUIStyle style, Color shadowColor, Vector2 offset) {
		TextWithOutline(Rectangle(name), text, style, shadowColor, new Vector2[] { offset });
	}

	#endregion
}
