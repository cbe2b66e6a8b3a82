using UnityEngine;

/// <summary>
/// One named rectangle of the 2D layout, on a child object of Master2D. Its place is kept in the
/// reference resolution of Master2D, relative to the Element2D above it in the hierarchy, so moving
/// an element moves the elements below it and every rectangle follows the screen size. It may be
/// split into columns and rows, and may carry a texture that Master2D.Image draws.
/// </summary>
public class Element2D : MonoBehaviour {
	public string identifier;
	/// <summary>
	/// Position and size in reference units, relative to the top-left corner of the parent element.
	/// </summary>
	public Rect localRect;
	public int columns = 1;
	public int rows = 1;
	public Texture2D texture;

	public Element2D parent {
		get {
			Transform p = transform.parent;
			return p == null ? null : p.GetComponent<Element2D>();
		}
	}

	/// <summary>
	/// The rectangle in reference units, from the top-left corner of the screen.
	/// </summary>
	private Rect referenceRect {
		get {
			Rect r = localRect;
			Element2D p = parent;
			if (p != null) {
				Rect pr = p.referenceRect;
				r.x += pr.x;
				r.y += pr.y;
			}
			return r;
		}
	}

	/// <summary>
	/// The rectangle in screen pixels (GUI coordinates) at the current resolution. Setting it moves
	/// and sizes the element, and the elements below it move along.
	/// </summary>
	public Rect rect {
		get { return Master2D.ToScreen(referenceRect); }
		set {
			Rect r = Master2D.ToReference(value);
			Element2D p = parent;
			if (p != null) {
				Rect pr = p.referenceRect;
				r.x -= pr.x;
				r.y -= pr.y;
			}
			localRect = r;
		}
	}

	/// <summary>
	/// The cell at column and row in screen pixels; a negative column or row takes the whole width
	/// or height.
	/// </summary>
	public Rect Cell(int column, int row) {
		Rect r = rect;
		if (column >= 0) {
			float width = r.width / Mathf.Max(1, columns);
			r.x += width * column;
			r.width = width;
		}
		if (row >= 0) {
			float height = r.height / Mathf.Max(1, rows);
			r.y += height * row;
			r.height = height;
		}
		return r;
	}
}
