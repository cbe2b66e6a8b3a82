/*
 * Shows a short-lived line from the gun to the point it aimed at. Over trailDuration it slides the
 * texture along the line, then destroys the object.
 */
using UnityEngine;

public class MachineGunTrail : MonoBehaviour
{
    // 0.2 == 5 m wide
    public float		texturePerMeter = 0.2f;
    public	float		trailDuration = 0.1f;
    public float		trailSpeed = 40.0f;
    public float		trailSize = 0.6f;
    
	private float	distance;
	private Renderer	ren;
	
	System.Collections.IEnumerator Start ()
	{
		ren = renderer;
        // The texture starts shifted a full tile, and Lerp moves it to minus distance times
        // texturePerMeter; for example, 20 m gives a final offset of -4.
        ren.material.mainTextureOffset = new Vector2(1, 0);
        float startTime = Time.time;

        while (Time.time - startTime < trailDuration)
        {
            ren.material.mainTextureOffset = Vector3.Lerp(new Vector2(1, 0), 
                                                      new Vector2(-distance*texturePerMeter, 0),  (Time.time - startTime)/trailDuration);
            yield return null;
        }
		
		// Runs once the timed loop ends, so each trail lives about trailDuration seconds.
		Hierarchy.SafeDestroy(gameObject);
	}


    LineRenderer _line = null;
    
    LineRenderer line
    {
        get
        {
            if (_line == null)
            {
                _line = GetComponent<LineRenderer>();
                // The line is set to two points, the shot's start and its end.
                _line.SetVertexCount(2);
            }
            return _line;
        }
    }

    public void SetPosition(Vector3 shootFrom, Vector3 aimAt)
    {
        distance = Vector3.Distance(shootFrom, aimAt);
        
        line.SetPosition(0, shootFrom);
        line.SetPosition(1, aimAt);
        // Repeats the texture once per 1/texturePerMeter metres; a 20 m trail with 0.2 repeats it
        // 4 times.
        line.material.mainTextureScale = new Vector2(distance * texturePerMeter, 1);
    }

    /// <summary>
    /// SetPosition runs right after Instantiate, before Start, so distance is already set when the
    /// animation reads it.
    /// </summary>
    public	static void Create(GameObject prefab, Vector3 src, Vector3 aimAt)
    {
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        MachineGunTrail trail = go.GetComponent<MachineGunTrail>();
        trail.SetPosition(src, aimAt);
    }
}
