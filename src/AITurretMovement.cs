/*
 * Acts as the hostile-state script. Each frame while active, it points the AI's combat at the
 * currently active player whenever the AI has a target navigator, and stops combat when it has
 * none.
 */
using UnityEngine;
using System.Collections;

public class AITurretMovement : MonoBehaviour, AIStateScript {
	public float shootRange;
	public AIState implementsState
	{
		get
		{
			return AIState.hostile;
		}
	}
	
	AIObject ai;
	private Navigator prevTarget;
	private Navigator target;
	public string currentTarget;
	private PlayerToggling playerToggling;

	void Awake()
	{
		ai = GetComponent<AIObject>();
		playerToggling = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
	}

	IEnumerator Run()
	{
		while( true )
		{
            if (ai.targetNavigator != null)
            {
                target = playerToggling.activePlayer.GetComponent<Player>();
                // StartFighting is called only when the target changes, not every frame.
                if (target != prevTarget)
                {
                    ai.combat.StartFighting(target);
                }
            }
            else
            {
                ai.combat.StopFighting();
                target = null;
            }
            prevTarget = target;
			yield return null;
		}
	}

	public void Enter()
	{
		ai.eyes.isActive = false;
		foreach (Renderer renderer in ai.renderers)
		{
			renderer.enabled = true;
		}
		StartCoroutine("Run");
	}

	public void Exit()
	{
		ai.combat.StopFighting();
		// Clearing prevTarget makes the next Enter start fighting again, even if the same player
		// is still active.
		prevTarget = null;

		StopAllCoroutines();

		ai.navigation.FocusOff();
	}
}
