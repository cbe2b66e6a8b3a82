using UnityEngine;

/// <summary>
/// Tells which kind of surface a character stands on, by tag, so that FootSteps can pick its
/// sounds. Subclasses such as PlayerGetSurfaceTag set _currentSurfaceTag to one of surfaceTags,
/// to defaultSurfaceTag for any other surface, or to "notgrounded" in the air.
/// </summary>
public class SurfaceTagGetter : MonoBehaviour {

	/// <summary>
	/// The tags that name a surface of their own.
	/// </summary>
	public string[] surfaceTags = new string[0];

	/// <summary>
	/// The surface reported for a tag not in surfaceTags, and before anything was touched.
	/// </summary>
	public string defaultSurfaceTag = "Untagged";

	protected string _currentSurfaceTag;

	public string currentSurfaceTag {
		get {
			return string.IsNullOrEmpty(_currentSurfaceTag) ? defaultSurfaceTag : _currentSurfaceTag;
		}
	}
}
