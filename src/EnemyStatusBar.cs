/*
 * Draws a health bar in screen space above a named bone of an enemy, through OnGUI.
 */
using UnityEngine;

public class EnemyStatusBar : MonoBehaviour
{
	public GUIStyle focusRect;
	public Texture2D backImage;
	public Texture2D frontImageHealth;
	public Texture2D frontImageShield;
	public float heightOffset = 50;
	public float shieldOffset = -7f;
	public string connectToBone = "Head";
	public Vector2 pixelSize = new Vector2(128, 16);
	
	private Transform bone;
	private CharacterStatus status;
	
	void Start()
	{
		// OnGUI runs only while the component is enabled, so the bar stays hidden until something
		// turns it back on.
		enabled = false;
		bone = Hierarchy.Find(gameObject.transform, connectToBone);
		if (bone == null)
			bone = transform;
			
		status = transform.GetComponentInChildren<CharacterStatus>();
	}
	
	/// <summary>
	/// Centres a pixelSize rectangle on loc. It flips y because screen points start at the bottom
	/// while GUI coordinates start at the top, then draws the front image over the back image at
	/// width times frac.
	/// </summary>
	void DrawBar(Vector3 loc, Texture2D front, float frac)
	{
		// draw empty part
		Rect drawPosition = new Rect(loc.x - pixelSize.x * 0.5f, Screen.height - (loc.y - pixelSize.y * 0.5f), pixelSize.x, pixelSize.y);
		GUI.DrawTexture(drawPosition, backImage);
		
		// then full part
		drawPosition.width *= frac;
		GUI.DrawTexture(drawPosition, front);
	}
	
	void OnGUI()
	{
		// Draws only in the repaint pass, so the bar is not drawn once for each GUI event.
		if (Event.current.type != EventType.Repaint)
			return;
			
		// skip dead enemies
		if (status.health <= 0)
			return;
						
		Vector3 loc = Camera.main.WorldToScreenPoint(bone.transform.position);
		// if we're behind the camera, don't show the bars
		if (loc.z <= 0)
			return;
				
		loc.x = Mathf.Floor(loc.x);
		loc.y = Mathf.Floor(loc.y) + heightOffset;

		// Example: health 30 of maxHealth 120 fills a quarter of the bar.
		float frac = Mathf.Clamp01(status.health / status.maxHealth);
		
		DrawBar(loc, frontImageHealth, frac);
	}
}
