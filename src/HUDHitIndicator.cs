using UnityEngine;
using System.Collections;

/// <summary>
/// A short-lived marker around the middle of the screen, pointing from the hit character toward
/// where the hit came from (straight up means in front of it). It fades out and removes itself.
/// </summary>
public class HUDHitIndicator : MonoBehaviour {
	public Transform target;
	public Vector3 source;
	public Texture2D texture;

	private float angle;
	private float alpha = 1f;

	/// <summary>
	/// Creates an indicator at position (the middle of the HUD view in the world) for a hit on
	/// target from source.
	/// </summary>
	public static HUDHitIndicator Create(Transform target, Vector3 source, Vector3 position, Texture2D texture) {
		GameObject go = new GameObject("HUDHitIndicator");
		go.transform.position = position;
		HUDHitIndicator indicator = go.AddComponent<HUDHitIndicator>();
		indicator.target = target;
		indicator.source = source;
		indicator.texture = texture;
		indicator.UpdateAngle();
		return indicator;
	}

	IEnumerator Start() {
		Timer t = new Timer(1f);
		while (t) {
			alpha = 1f - t.progress;
			yield return null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// The angle follows the target as it turns; once the target is gone the last one is kept.
	/// </summary>
	private void UpdateAngle() {
		if (target == null) return;
		Vector3 local = target.InverseTransformDirection(source - target.position);
		angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
	}

	void OnGUI() {
		if (Event.current.type != EventType.Repaint || texture == null || !HUDIcon.hudShown) return;
		UpdateAngle();

		float radians = angle * Mathf.Deg2Rad;
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// GUI y grows downward, so in front (angle 0) is above the centre. Distance from the centre
		// and size are fractions of the screen height.
		Vector2 pivot = center + new Vector2(Mathf.Sin(radians), -Mathf.Cos(radians)) * 0.2f * Screen.height;
		float s = 0.12f * Screen.height;

		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUIUtility.RotateAroundPivot(angle, pivot);
		GUI.DrawTexture(new Rect(pivot.x - s / 2f, pivot.y - s / 2f, s, s), texture);
		GUI.matrix = Matrix4x4.identity;
	}
}
