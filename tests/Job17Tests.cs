using UnityEngine;
using Xunit;

/// <summary>Job 17: snipers take cover behind obstacles and shoot from there.</summary>
public class Job17Tests
{
	[Fact]
	public void ASniperRunsToACoverSpotBehindTheCrateAndShootsTheHero()
	{
		Foes.ToLevelWith("Sniper");
		AIHostileSniperMovement sniper = Foes.Get("Sniper").GetComponent<AIHostileSniperMovement>();
		Foes.Put(new Vector3(7, 0, -7), Vector3.back);
		Foes.Watch();

		Assert.True(Foes.Until(() => sniper.currentSpot != null, 1));
		Assert.True(sniper.currentSpot.reserved);
		Assert.Same(Level.obstacle.transform, sniper.currentSpot.transform.parent);
		Assert.True(Foes.Until(() => Foes.HitsBy(sniper.gameObject).Count > 0, 5));
		Assert.True(Vector3.Distance(sniper.transform.position, sniper.currentSpot.position) < 1);
	}

	[Fact]
	public void ASniperLeavingTheFightFreesItsCoverSpotAndStopsShooting()
	{
		Foes.ToLevelWith("Sniper");
		AIObject ai = Foes.AI("Sniper");
		AIHostileSniperMovement sniper = ai.GetComponent<AIHostileSniperMovement>();
		Foes.Put(new Vector3(7, 0, -7), Vector3.back);
		Assert.True(Foes.Until(() => sniper.currentSpot != null, 1));

		// Asleep (as when the heroes leave its range), so it neither sees nor fights.
		ai.AttemptStateSwitch(AIState.asleep);
		Assert.DoesNotContain(Level.obstacle.GetComponentsInChildren<CoverSpot>(), s => s.reserved);
		Foes.Watch();
		Play.Run("wait 3");
		// (Watson's shots may rouse it again; then it fights as it should.)
		Assert.DoesNotContain(Foes.StatesWhenHitting(ai.gameObject), state => state != AIState.hostile);
	}

	[Fact]
	public void ASniperWhoseHeroComesRoundItsCoverDropsAndFreesTheSpot()
	{
		Foes.ToLevelWith("Sniper");
		AIHostileSniperMovement sniper = Foes.Get("Sniper").GetComponent<AIHostileSniperMovement>();
		Foes.Put(new Vector3(7, 0, -7), Vector3.back);
		Assert.True(Foes.Until(() => sniper.currentSpot != null && Vector3.Distance(sniper.transform.position, sniper.currentSpot.position) < 1, 3));

		// Holmes on the sniper's side of the crate, close by: the cover is no good any more.
		Foes.Put(sniper.currentSpot.position + new Vector3(0, 0, -4), Vector3.forward);
		Assert.True(Foes.Until(() => sniper.currentSpot == null, 2));
		Assert.DoesNotContain(Level.obstacle.GetComponentsInChildren<CoverSpot>(), s => s.reserved);
	}
}
