using UnityEngine;
using System.Collections;

/// <summary>
/// A texture on the HUD, drawn in OnGUI at the rectangle of its settings (an Element2D, or a rect
/// of its own) with its colour, alpha and scale. The texture may be a sheet of horizontalCount by
/// verticalCount cells, of which one is shown (WriteDigits picks them for numbers).
/// </summary>
public class HUDIcon : MonoBehaviour {
	/// <summary>
	/// stretch fills the rectangle; the fitWidth kinds keep the texture's aspect at the rectangle's
	/// height (narrowed to fit its width) and align it to the left, centre or right.
	/// </summary>
	public enum ContentStretch { stretch, fitWidthLeftAligned, fitWidthCenterAligned, fitWidthRightAligned }

	/// <summary>
	/// Where WriteDigits places a number that has fewer digits than there are icons.
	/// </summary>
	public enum Align { left, center, right }

	/// <summary>
	/// Where an icon or button lies: the named Element2D (or one of its columns, rows or cells), or
	/// a rect of its own. Setting rect gives it a rect of its own.
	/// </summary>
	[System.Serializable]
	public class RectangleSettings {
		public bool useElement2D = false;
		public string element2DName;
		public bool getColumn = false;
		public int column = 0;
		public bool getRow = false;
		public int row = 0;

		private Rect ownRect;

		public Rect rect {
			get {
				if (!useElement2D) return ownRect;
				return Master2D.Rectangle(element2DName, getColumn ? column : -1, getRow ? row : -1);
			}
			set {
				useElement2D = false;
				ownRect = value;
			}
		}
	}

	/// <summary>
	/// GUI.depth of an icon at depth 0; higher depths are drawn over lower ones and all lie behind
	/// the menus (GUI depth 0 and below).
	/// </summary>
	private const int guiDepthBase = 1000;

	public Texture2D texture;
	public float alpha = 1f;
	/// <summary>
	/// Icons of higher depth are drawn over those of lower depth.
	/// </summary>
	public float depth = 0f;
	/// <summary>
	/// Size factor around the centre of the rectangle.
	/// </summary>
	public float scale = 1f;
	public Color mainColor = Color.white;
	public ContentStretch stretching = ContentStretch.stretch;
	public RectangleSettings rectangleSettings = new RectangleSettings();
	public int horizontalCount = 1;
	public int verticalCount = 1;

	/// <summary>
	/// Cell of the sheet shown, counted left to right from the top row; -1 shows nothing.
	/// </summary>
	private int cell = 0;

	private static Camera hudCam;

	/// <summary>
	/// The HUD is seen through the HUD camera (tag HUDCam): while that camera is off, no icon is drawn.
	/// </summary>
	public static bool hudShown {
		get {
			if (hudCam == null) hudCam = Hierarchy.GetComponentWithTag<Camera>("HUDCam");
			return hudCam != null && hudCam.enabled;
		}
	}

	void OnGUI() {
		if (Event.current.type != EventType.Repaint) return;
		if (texture == null || alpha <= 0f || cell < 0 || !hudShown) return;

		GUI.depth = guiDepthBase - Mathf.RoundToInt(depth * 100f);
		GUI.color = new Color(mainColor.r, mainColor.g, mainColor.b, mainColor.a * alpha);
		Rect r = ContentRect();
		if (horizontalCount * verticalCount > 1) {
			GUI.DrawTextureWithTexCoords(r, texture, CellCoords());
		} else {
			GUI.DrawTexture(r, texture);
		}
	}

	private Rect CellCoords() {
		float w = 1f / horizontalCount;
		float h = 1f / verticalCount;
		int x = cell % horizontalCount;
		int y = cell / horizontalCount;
		// Texture coordinates start at the bottom left, cells at the top left.
		return new Rect(x * w, 1f - (y + 1) * h, w, h);
	}

	private Rect ContentRect() {
		Rect r = rectangleSettings.rect;
		if (scale != 1f) {
			r = new Rect(r.x + r.width * (1f - scale) / 2f, r.y + r.height * (1f - scale) / 2f, r.width * scale, r.height * scale);
		}
		float cellWidth = (float)texture.width / horizontalCount;
		float cellHeight = (float)texture.height / verticalCount;
		if (stretching == ContentStretch.stretch || cellWidth <= 0f || cellHeight <= 0f) return r;

		float width = r.height * cellWidth / cellHeight;
		float height = r.height;
		if (width > r.width) {
			height *= r.width / width;
			width = r.width;
		}
		float x = r.x;
		if (stretching == ContentStretch.fitWidthCenterAligned) x = r.x + (r.width - width) / 2f;
		else if (stretching == ContentStretch.fitWidthRightAligned) x = r.x + r.width - width;
		return new Rect(x, r.y + (r.height - height) / 2f, width, height);
	}

	/// <summary>
	/// Fades alpha to the value over time seconds (unscaled time if realTime); a new fade replaces
	/// a running one. The returned Coroutine ends with the fade.
	/// </summary>
	public Coroutine FadeAlphaTo(float to, float time, bool realTime) {
		StopCoroutine("DoFadeAlpha");
		return StartCoroutine("DoFadeAlpha", new AlphaFade(to, time, realTime));
	}

	private IEnumerator DoFadeAlpha(AlphaFade fade) {
		float from = alpha;
		Timer t = new Timer(fade.time, fade.realTime);
		while (t) {
			alpha = Mathf.Lerp(from, fade.to, t.progress);
			yield return null;
		}
		alpha = fade.to;
	}

	private struct AlphaFade {
		public float to;
		public float time;
		public bool realTime;
		public AlphaFade(float to, float time, bool realTime) {
			this.to = to;
			this.time = time;
			this.realTime = realTime;
		}
	}

	/// <summary>
	/// Shows number (at least 0, at most all nines) on the icons, one digit each, taking sheet cell
	/// d for digit d. Without hideExcess the number is padded with leading zeros over all icons;
	/// with it, icons without a digit show nothing and align places the digits.
	/// </summary>
	public static void WriteDigits(HUDIcon[] icons, int number, bool hideExcess, Align align) {
		if (icons == null || icons.Length == 0) return;
		int count = icons.Length;
		long max = (long)System.Math.Pow(10, Mathf.Min(count, 10)) - 1;
		string digits = System.Math.Min((long)Mathf.Max(0, number), max).ToString();
		if (!hideExcess) digits = digits.PadLeft(count, '0');

		int start = 0;
		if (align == Align.right) start = count - digits.Length;
		else if (align == Align.center) start = (count - digits.Length) / 2;

		for (int i = 0; i < count; i++) {
			int d = i - start;
			icons[i].cell = (d >= 0 && d < digits.Length) ? digits[d] - '0' : -1;
		}
	}
}
