/*
 * When triggered, deactivates the linked cannon's ShootCannon if deactivateCannon is set.
 * Otherwise it activates the cannon unless it is already active. Deactivate does nothing.
 */
using UnityEngine;

public class CannonTrigger : TriggeredEvent
{
	public GameObject linkedCannon;  
    public bool deactivateCannon;
    
    void Start ()
    {
    
    }
    
    void Update ()
    {
        
    }

    public override void Activate()
    {
        ShootCannon shootCannonObj = linkedCannon.GetComponent<ShootCannon>();
        if (!deactivateCannon && !shootCannonObj.isActivated)
        {
            shootCannonObj.activateCannon();
        }
        
        if (deactivateCannon)
        {
            shootCannonObj.deactivateCannon();
        }
    }

    public override void Deactivate()
    {
    }
}
