using UnityEngine;

/// <summary>
/// Simple GUI bars showing a value between 0 and 1.
/// </summary>
public static class Stats {

	/// <summary>
	/// The side the bar empties towards.
	/// </summary>
	public enum DrainDirection {
		left
	}

	/// <summary>
	/// Draws the texture over the part of rect that the fraction fills (call in OnGUI). With left,
	/// the fill starts at the left edge and empties towards it.
	/// </summary>
	public static void SimpleStatBar(Rect rect, Texture2D fill, float fraction, DrainDirection direction)
	{
		Rect filled = rect;
		filled.width = rect.width * Mathf.Clamp01(fraction);
		if (filled.width > 0f)
		{
			GUI.DrawTexture(filled, fill);
		}
	}
}
