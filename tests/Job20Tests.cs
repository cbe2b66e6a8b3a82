/*
 * Checks how the enemy target picker splits hostile enemies between Holmes and the companion. The
 * first test lets four enemies turn hostile on their own. It expects both lists to be non-empty,
 * the lists to hold four enemies between them, and each enemy to target the hero of its list. The
 * second test forces all four onto the companion and waits past a reevaluation, which must hand
 * the surplus back to Holmes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 20: the attackers are shared between the active hero and the companion.</summary>
public class Job20Tests
{
	/// <summary>
	/// The picker is found by its tag.
	/// </summary>
	static AITargetPicker Picker()
	{
		return Hierarchy.GetComponentWithTag<AITargetPicker>("EnemyTargetPicker");
	}

	[Fact]
	public void AttackersAreSplitBetweenTheTwoHeroes()
	{
		Foes.ToLevelWith("Brute", "Thug", "Gunner", "Sniper");
		Foes.Put(new Vector3(9, 0, -5), Vector3.back);
		string[] squad = { "Brute", "Thug", "Gunner", "Sniper" };
		Assert.True(Foes.Until(() => squad.All(n => Foes.AI(n).state == AIState.hostile), 1));

		AITargetPicker picker = Picker();
		Assert.NotEmpty(picker.mainHostiles);
		Assert.NotEmpty(picker.buddyHostiles);
		Assert.Equal(4, picker.mainHostiles.Count + picker.buddyHostiles.Count);
		foreach (AIObject ai in picker.mainHostiles)
			Assert.Same(Foes.Holmes, ai.currentTarget);
		foreach (AIObject ai in picker.buddyHostiles)
			Assert.Same(Play.Hero(false), ai.currentTarget);
	}

	[Fact]
	public void TheCompanionKeepsNoMoreAttackersThanItsShareAfterTheNextReevaluation()
	{
		Foes.ToLevelWith("Brute", "Thug", "Gunner", "Sniper");
		AITargetPicker picker = Picker();
		PlayerEyesAndRange watson = Play.Hero(false).GetComponent<PlayerEyesAndRange>();
		foreach (string n in new[] { "Brute", "Thug", "Gunner", "Sniper" })
		{
			AIObject ai = Foes.AI(n);
			// Each enemy is registered, added to the companion's list and aimed at him by hand,
			// which overloads the companion.
			picker.RegisterHostile(ai);
			picker.buddyHostiles.Add(ai);
			ai.AcquireTarget(watson, true);
		}
		// The test waits just over two seconds so that a reevaluation takes place.
		Play.Run("wait 2.1");

		// Half of four, at most maximumBuddyAttackers (2); the rest go for Holmes.
		Assert.Equal(2, picker.buddyHostiles.Count);
		Assert.Equal(2, picker.mainHostiles.Count);
		Assert.All(picker.mainHostiles, ai => Assert.Same(Foes.Holmes, ai.currentTarget));
	}
}
