using UnityEngine;

// a node to represent "Where an enemy can stand" while attacking the player target

public class CoveredFiringPosition : NavigatorBase
{
    protected NavigationMesh navigationMesh;
    private Obstacle obstacle;

	[HideInInspector]
	public Vector3 normal;
	[HideInInspector]
	public bool reserved = false;

    void Start ()
    {
        // Registers as a fixed node when it starts, so positions added later on must also run
        // Start.
        navigationMesh = NavigationMesh.RegisterStatic(this);

        obstacle = Hierarchy.GetComponentInParents<Obstacle>(transform);
        
        Vector3 fromSpot = obstacle.transform.position - transform.position;
        RaycastHit hit;
        
        // Same obstacle test as CoverSpot; placing this where the ray misses stops loading with an
        // exception.
        if (!Physics.Raycast(transform.position, fromSpot, out hit, fromSpot.magnitude, Physical.GetLayer ("Obstacle")))
        {
            // raycast hit no obstacle
			throw new System.Exception ("Cannot find obstacle for CoverSpot: " + name 
            + " (shooting at " + obstacle.name + ")");
        }
        
        normal = hit.normal;
    }
}
