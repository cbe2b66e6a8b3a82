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
}
