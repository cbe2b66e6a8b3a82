/*
 * Checks that a turret keeps firing after its fight is broken off, once by a switch to idle and
 * back to hostile and once by two quick hits. Each test first waits for any hit by the turret,
 * then calls Foes.Watch again before it waits for a new hit.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 18: turrets track the active hero and fire bursts.</summary>
public class Job18Tests
{
	[Fact]
	public void ATurretThatLeftTheFightFiresAgainWhenItComesBack()
	{
		Foes.ToLevelWith("Turret");
		AIObject turret = Foes.AI("Turret");
		Foes.Put(new Vector3(10, 0, -4), Vector3.right);
		Foes.Watch();
		Assert.True(Foes.Until(() => Foes.HitsBy(turret.gameObject).Count > 0, 4));
		Assert.Equal(AIState.hostile, turret.state);

		// The turret spends a second in idle before the second watch begins, so a later hit has to
		// come after its return to hostile.
		turret.AttemptStateSwitch(AIState.idle);
		Play.Run("wait 1");
		Foes.Watch();
		turret.AttemptStateSwitch(AIState.hostile);
		Assert.True(Foes.Until(() => Foes.HitsBy(turret.gameObject).Count > 0, 3));
	}

	[Fact]
	public void ATurretHitTwiceInQuickSuccessionFiresAgain()
	{
		Foes.ToLevelWith("Turret");
		AIObject turret = Foes.AI("Turret");
		Foes.Put(new Vector3(10, 0, -4), Vector3.right);
		Foes.Watch();
		Assert.True(Foes.Until(() => Foes.HitsBy(turret.gameObject).Count > 0, 4));

		CharacterStatus status = turret.GetComponent<CharacterStatus>();
		status.Damage(1, WeaponType.firearm, Foes.Holmes);
		// Three frames apart, the second hit lands while the turret is still reacting to the
		// first.
		Play.Run("frames 3");
		status.Damage(1, WeaponType.firearm, Foes.Holmes);
		Play.Run("wait 1");
		Foes.Watch();
		Assert.True(Foes.Until(() => Foes.HitsBy(turret.gameObject).Count > 0, 3));
	}
}
