/*
 * Draws a progress bar as two HUDIcons, a background and a bar, laid out by named Element2D
 * rectangles. It shrinks the bar's rectangle to the current progress along its height or width. It
 * re-applies the stored progress whenever Master2D reports a resolution change, and unsubscribes
 * on destroy.
 */
using UnityEngine;

public class HUDBar : MonoBehaviour {
	public enum ScaleType { Height, Width };
	
	public ScaleType type;
	
	public string elem_background;
	public string elem_bar;
	public Texture2D background;
	public Texture2D bar;
	public HUDIcon icon_bar;

	private float progress;
	
	public float startValue = 1;

	bool initialized;

	// Use this for initialization
	protected void Start () {
		CreateHudIcon( elem_background, background, 0 );
		icon_bar = CreateHudIcon( elem_bar, bar, 1 );
		
		initialized = true;
		Master2D.SubscribeToResolutionUpdates( this );
	}

	private HUDIcon CreateHudIcon( string elem, Texture2D texture, float depth) {
		GameObject icon = new GameObject("HUDICON: " + elem);
		icon.layer = gameObject.layer;
		icon.transform.parent = transform;
		HUDIcon iconComp = icon.AddComponent<HUDIcon>();
		iconComp.rectangleSettings.useElement2D = true;
		iconComp.rectangleSettings.element2DName = elem;
		iconComp.texture = texture;
		iconComp.depth = depth;
		return iconComp;
	}

	void OnResolutionChanged () {
		UpdateProgress( progress );
	}

	public void UpdateProgress( float progress ) {
		// Calling this before Start throws, because icon_bar does not exist yet.
		if( !initialized ) {
			throw new System.Exception("You tried to update the progress of a health bar while it is not yet initialized");
		}
		// Out-of-range input is clamped, so 1.4 draws a full bar and -0.2 an empty one.
		progress = Mathf.Clamp01( progress );
		this.progress = progress;
		Rect r = Master2D.Rectangle( elem_bar );
		Rect renderedRect = new Rect(0, 0, 0, 0);
		switch ( type ) {
			case ScaleType.Height:
				// scale frame
				float newHeight = r.height * progress;
				// set position (the scaling will be pivoted around the top left corner of the element border)
				renderedRect = new Rect( r.x, r.y + (r.height - newHeight), r.width, newHeight );
				break;
			case ScaleType.Width:
				// scale frame
				float newWidth = r.width * progress;
				// set position
				renderedRect = new Rect( r.x, r.y, newWidth, r.height );
				break;
		}
		icon_bar.rectangleSettings.rect = renderedRect;
	}

	void OnDestroy () {
		Master2D.UnsubscribeFromResolutionUpdates( this );
	}
}
