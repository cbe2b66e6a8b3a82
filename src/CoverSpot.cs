using UnityEngine;

// a node to represent "Where an enemy can stand" while attacking the player target

public class CoverSpot : NavigatorBase
{
    protected NavigationMesh navigationMesh;
    private Obstacle obstacle;
	[HideInInspector]
    public Vector3 normal;
    
    private bool _reserved = false;
    
    public bool reserved
    {
        get { return _reserved; }
        set { _reserved = value; }
    }
            
    void Start ()
    {
        navigationMesh = NavigationMesh.RegisterStatic(this);
        
        // calculate the normal of the surface at this cover point
        // try to find the obstacle
        obstacle = Hierarchy.GetComponentInParents<Obstacle>(transform);
        // Aims from the spot toward its parent Obstacle; the spot must sit under an Obstacle in
        // the hierarchy, or this line fails.
        Vector3 fromSpot = obstacle.transform.position - transform.position;
        RaycastHit hit;
        
        
        // Only the Obstacle layer counts, and the hit must fall between the spot and the
        // obstacle's pivot.
        if (!Physics.Raycast(transform.position, fromSpot, out hit, fromSpot.magnitude, Physical.GetLayer ("Obstacle")))
        {
            // raycast hit no obstacle
			throw new System.Exception ("Cannot find obstacle for CoverSpot: " + name 
            + " (shooting at " + obstacle.name + ")");
        }
        
        // Surface normal facing the spot, used for the gizmo line and read by others.
        normal = hit.normal;
    }

    // Visualize 
    private void OnDrawGizmos()
    {
        DrawGizmos(0.1f);
    }

    // Visualize 
    private void OnDrawGizmosSelected()
    {
        DrawGizmos(0.6f);
    }
    
    private void DrawGizmos (float alpha)
    {
        // Reserved spots show magenta so claimed cover is visible in the editor.
        if (_reserved)
            Gizmos.color = Color.magenta * alpha;
        else
            Gizmos.color = new Color(0, 0.8f, 0, alpha);
            
        Gizmos.DrawSphere(transform.position, 1.0f);
        
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + normal);
    }

}
