/*
 * Shares out the registered hostiles between the main character and the companion so that neither
 * gets more attackers than its share. Each player's PlayerEyesAndRange is a key in lists, which
 * maps to mainHostiles or buddyHostiles. Hostiles ask for a player through RequestAttackFor, and
 * every two seconds Reevaluate moves the surplus off whichever list is over its cap. GetMax works
 * out the caps from the size of allHostiles and from which player is active at the time.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITargetPicker : MonoBehaviour
{
    // max ratio of how many guys can attack the principle player
    // (player gets this many, then remaining loose the target picking)
    float					fractionMain;
    float					fractionBuddy;
    PlayerToggling			playerToggling;
    PlayerEyesAndRange		mainPlayerEyes;
    PlayerEyesAndRange		buddyPlayerEyes;
    PlayerEyesAndRange		activePlayerEyes;
    /// <summary>
    /// Hard upper limit on the companion's cap, applied after its fractional share.
    /// </summary>
    public int 				maximumBuddyAttackers = 2;
    public float			activePlayerPriority = 0.5f;
    
    [HideInInspector]
    public List<AIObject>	allHostiles = new List<AIObject>();
    
    [HideInInspector]
    public List<AIObject>	mainHostiles = new List<AIObject>();
    
    [HideInInspector]
    public List<AIObject>	buddyHostiles = new List<AIObject>();
    
    
    Dictionary<PlayerEyesAndRange, List<AIObject>>	lists = new Dictionary<PlayerEyesAndRange, List<AIObject>>();
    
    /// <summary>
    /// Throws for any player that Start did not add, because the Dictionary indexer has no
    /// fallback.
    /// </summary>
    public List<AIObject> GetAttackersFor(PlayerEyesAndRange pear)
    {
        return lists[pear];    
    }


    void Start()
    {
        fractionMain    = activePlayerPriority;
        fractionBuddy   = 1 - activePlayerPriority;
        playerToggling	= Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
        lists			= new Dictionary<PlayerEyesAndRange, List<AIObject>>();
        
        mainPlayerEyes	= playerToggling.mainCharacter.GetComponent<PlayerEyesAndRange>();
        buddyPlayerEyes	= playerToggling.companion.GetComponent<PlayerEyesAndRange>();
        
        lists.Add(mainPlayerEyes, mainHostiles);
        lists.Add(buddyPlayerEyes, buddyHostiles);
        
        // Reevaluate first runs two seconds after Start, then every two seconds after that.
        InvokeRepeating("Reevaluate", 2, 2);
    }

    void Reevaluate()
    {
        PlayerEyesAndRange activePlayer = playerToggling.activePlayerEyes;
        PlayerEyesAndRange otherPlayer = playerToggling.companionPlayerEyes;
        
        List<AIObject> mainList = lists[activePlayer];
        List<AIObject> buddyList = lists[otherPlayer];
        
        int max = GetMax(activePlayer);
        int bmax = GetMax(otherPlayer);
        
        // The active player is over its cap while the companion still has room, so the surplus
        // moves to the companion; the return keeps the second check from running in the same pass.
        if (mainList.Count > max && buddyList.Count < bmax)
        {
            Redistribute(otherPlayer);
            return;
        }
        
        if (buddyList.Count > bmax)
            Redistribute(activePlayer);
    }
    
    /// <summary>
    /// Moves hostiles from the other player's list onto newTarget until the other list is back at
    /// its cap; if the list is at or under its cap, tooMuch is zero or less and nothing moves.
    /// </summary>
    private void Redistribute (PlayerEyesAndRange newTarget)
    {
        PlayerEyesAndRange otherPlayer = GetOtherGuy(newTarget);


        int max = GetMax(otherPlayer);
        
        List<AIObject> currentList = lists[otherPlayer];
        List<AIObject> newList = lists[newTarget];
        
        int tooMuch = currentList.Count - max;
        List<AIObject> move = new List<AIObject>();
        
        Player playerTarget = newTarget.gameObject.GetComponent<Player>();
		int i = currentList.Count;
		// Walks from the end of the list, so the most recently added hostiles move first; a
		// hostile that cannot reach newTarget stays where it is, and the surplus may not all move.
		while (i > 0 && move.Count < tooMuch)
		{
			i--;
			AIObject thisGuy = currentList[i];
            
            if (thisGuy.TargetReachable(playerTarget))
            {
		        currentList.Remove(thisGuy);
		        move.Add(thisGuy);
            }
            else
            {
                Debug.Log("Trying to reassign " + thisGuy.name.ToUpper()
                + " to " + newTarget.objectRoot.gameObject.name.ToUpper() +
                ", but " + thisGuy.name.ToUpper() + " cannot reach him!");
            }
            
            
		}
		
		// The lists are updated before AcquireTarget is called on each moved hostile.
		newList.AddRange(move);
		foreach(AIObject thisGuy in move)
		{
			if (thisGuy != null)
			    thisGuy.AcquireTarget(newTarget, false);
		}
        
    }
    
    public void RegisterHostile(AIObject hostile)
    {
        if (!allHostiles.Contains(hostile))
            allHostiles.Add(hostile);
    }
    
    /// <summary>
    /// targetEyes must be a PlayerEyesAndRange that is one of the two keys in lists, or the cast or
    /// the lookup throws.
    /// </summary>
    public void UnregisterHostile(AIObject hostile, Eyes targetEyes)
    {
        if (allHostiles.Contains(hostile))
            allHostiles.Remove(hostile);
            
        if (targetEyes != null)
        {
            PlayerEyesAndRange per = (PlayerEyesAndRange)targetEyes;
            List<AIObject> list = lists[per];
            if (list.Contains(hostile))
                list.Remove(hostile);
        }
    }
    
    /// <summary>
    /// Example with 5 hostiles and priority 0.5: the active player gets Ceil(2.5)=3 and the
    /// companion gets Floor(2.5)=2, then clamped to maximumBuddyAttackers.
    /// </summary>
    int GetMax(PlayerEyesAndRange target)
    {
        int max = 0;
        if (target == playerToggling.activePlayerEyes)
        {
            max = Mathf.CeilToInt(fractionMain * allHostiles.Count);
        }
        else
        {
            max = Mathf.FloorToInt(fractionBuddy * allHostiles.Count);
            max = Mathf.Clamp(max, 0, maximumBuddyAttackers);
        }

        return max;
    }
    
    /// <summary>
    /// True only while the player's list is strictly below its current cap.
    /// </summary>
    public bool GetRoomForAttack(PlayerEyesAndRange target)
    {
        int max = GetMax(target);

        if (lists[target].Count < max)    
            return true;
        
        return false;
    }
    
    private PlayerEyesAndRange GetOtherGuy (PlayerEyesAndRange thisGuy)
    {
        if (thisGuy == mainPlayerEyes)
            return buddyPlayerEyes;
    
        return mainPlayerEyes;
    }
    
    /// <summary>
    /// When the requested player is full, the requester goes to the other player without a check on
    /// that player's room; if it is already in the chosen list, no list changes.
    /// </summary>
    public PlayerEyesAndRange RequestAttackFor(AIObject requester, Eyes target)
    {
        PlayerEyesAndRange targetEyes = (PlayerEyesAndRange)target;
        PlayerEyesAndRange otherGuy = GetOtherGuy(targetEyes);
        
        PlayerEyesAndRange newTarget = targetEyes;
        PlayerEyesAndRange oldTarget = otherGuy;

        bool allowed = GetRoomForAttack(targetEyes);

        // no room on the requested target, so attack the other player instead
        if (!allowed)
        {
            newTarget = otherGuy;
            oldTarget = targetEyes;
        }
        
        if (!lists[newTarget].Contains(requester))
        {
            lists[newTarget].Add(requester);
            if(lists[oldTarget].Contains(requester))
                lists[oldTarget].Remove(requester);
        }
        
        return newTarget;
    }
    

}
