using UnityEngine;
using Xunit;

/// <summary>Job 15: melee enemies close in on the hero and strike him with their fists.</summary>
public class Job15Tests
{
	[Fact]
	public void AMeleeEnemyRunsUpToTheHeroAndItsFistsLowerHisHealth()
	{
		Foes.ToLevelWith("Sleeper");
		GameObject sleeper = Foes.Get("Sleeper");
		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		Foes.Watch();

		Assert.True(Foes.Until(() => Foes.HitsBy(sleeper).Count > 0, 4));
		Assert.Equal(WeaponType.melee, Foes.HitsBy(sleeper)[0].weaponType);
		Assert.True(Vector3.Distance(sleeper.transform.position, Foes.Holmes.transform.position) < 2);
	}

	[Fact]
	public void AMeleeEnemyBackInTheFightFollowsItsTargetChangingMidApproach()
	{
		Foes.ToLevelWith("Sleeper");
		AIObject sleeper = Foes.AI("Sleeper");
		Foes.Put(new Vector3(-12, 0, -18), Vector3.left);
		Assert.True(Foes.Until(() => sleeper.state == AIState.hostile, 1));
		sleeper.AttemptStateSwitch(AIState.idle);
		sleeper.AttemptStateSwitch(AIState.hostile);

		// Handed Watson, north of it, it sets out for him; its target then turns back to Holmes,
		// whom it sees, and the approach must follow.
		GameObject watson = Play.Hero(false);
		watson.transform.position = new Vector3(-18, 0, -10);
		sleeper.AcquireTarget(watson.GetComponent<PlayerEyesAndRange>(), false);
		Play.Run("wait 0.6");
		Assert.Same(Foes.Holmes.GetComponent<Player>(), sleeper.targetNavigator);
		Assert.Same(sleeper.targetNavigator, sleeper.navigation.targetNavigator);
	}
}
