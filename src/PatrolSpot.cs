/*
 * Patrol point that registers itself with the navigation mesh and draws a grey sphere in the
 * editor.
 */
using UnityEngine;

// a simple point to visit

public class PatrolSpot : NavigatorBase
{
    protected NavigationMesh navigationMesh;
     
	[HideInInspector]
	public bool reserved = false;

    void Start ()
    {
        // Registration happens in Start, so the point exists for navigation only once Start has
        // run.
        navigationMesh = NavigationMesh.RegisterStatic(this);
    }

    // Visualize 
    private void OnDrawGizmos()
    {
       DrawGizmos(0.5f);
       
    }
    
    private void OnDrawGizmosSelected()
    {
       DrawGizmos(0.8f);
       
    }
    
    /// <summary>
    /// Only the alpha differs between the selected and unselected drawings.
    /// </summary>
    private void DrawGizmos(float alpha)
    {
        Gizmos.color = new Color(0.3f, 0.3f, 0.3f, alpha);
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
