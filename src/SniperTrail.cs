using UnityEngine;

// this effect only applied to the sniper rifle right now

public class SniperTrail : MonoBehaviour
{
    public float	texturePerMeter = 0.2f;
    public float	trailDuration = 1.0f;
    public float	trailSpeed = 0.1f;
    public float	trailSize = 0.6f;
    public int		frames = 8;
    
	private float	distance;
	private Renderer			ren;
	private void Start ()
	{
		ren = renderer;
        
		// set the trail size to the full length
		Vector3 bbox = GetComponent<MeshFilter>().sharedMesh.bounds.size;
		// U picks one of the frames; V tiles along the length.
		ren.material.SetTextureScale("_Background", new Vector2(1.0f/frames, distance*texturePerMeter));
		ren.material.SetTextureScale("_Foreground", new Vector2(1.0f/frames, distance*texturePerMeter));
		// Stretches the mesh along z so its x size matches the shot length; a 2 m mesh and 30 m
		// shot give 15.
		transform.localScale = new Vector3(trailSize, trailSize, distance/bbox.x);
		
		// animate the invert 
		StartCoroutine(FadeOut(trailDuration));
	}

    // static constructor to initalize new sniper trails
    public static void Create(GameObject prefab, Vector3 src, Vector3 aimAt)
    {
        float distance = Vector3.Distance(src, aimAt);            
        // Placed at the midpoint so the stretched mesh reaches both ends.
        Vector3 realLoc = (src + aimAt)*0.5f;

        GameObject go = Instantiate(prefab, realLoc, Quaternion.identity) as GameObject;    
            
        // Faces the target and rolls toward the camera so the flat trail stays visible.
        go.transform.LookAt(aimAt, Camera.main.transform.position - realLoc);

        SniperTrail sTrail = go.GetComponent<SniperTrail>();
        // Set after Instantiate but before Start runs, which reads it.
        sTrail.distance = distance;
    }


	private System.Collections.IEnumerator FadeOut (float duration)
	{		
		// Despite the name and duration it is destroyed one frame later.
		yield return null;
		Hierarchy.SafeDestroy(gameObject);
	}
}
