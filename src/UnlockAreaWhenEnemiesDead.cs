/*
 * Meets the condition once every listed enemy is dead. Null entries count as done, so an empty or
 * fully destroyed list passes at the first check.
 */
using UnityEngine;

public class UnlockAreaWhenEnemiesDead : UnlockAreaCondition 
{
	public AIObject[] enemies;

	public override bool CheckCondition() 
    {
	    foreach (AIObject enemy in enemies)
	    {
	        if (enemy != null && enemy.state != AIState.dead)
	        {
	            return false;
	        }
	    }
		Debug.Log("They're all dead! Condition met.");
		return true;
	}
}
