/*
 * Checks the roadblock. After the intro, its segment is shown, solid and on the BuildingLighting
 * layer, and its spawn group calls in guards within two units of itself. Destroying each set of
 * guards brings the next, first two and then one, until the roadblock reports that it is finished.
 * A second Spawn call adds nobody.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job25Tests
{
	/// <summary>
	/// The spawn group is looked up again on each use.
	/// </summary>
	static RoadblockSpawnGroup group { get { return Level.roadblock.GetComponentInChildren<RoadblockSpawnGroup>(); } }

	[Fact]
	public void TheIntroRaisesTheRoadblockAndCallsInItsSetsWaveAfterWave()
	{
		Course.ToLevel();
		Course.Until(() => group.spawned.Count == 2);
		Assert.True(Level.roadBlockSegment.GetComponent<Renderer>().enabled);
		Assert.False(Level.roadBlockSegment.GetComponent<Collider>().isTrigger);
		Assert.Equal(LayerMask.NameToLayer("BuildingLighting"), Level.roadBlockSegment.gameObject.layer);
		Assert.All(group.spawned, go => Assert.True(Vector3.Distance(go.transform.position, group.transform.position) < 2f));

		// The next wave comes once the guards of this one are gone.
		Play.Run("wait 1");
		Assert.Equal(2, group.spawned.Count);
		group.spawned.ForEach(Object.Destroy);
		// Once the first two guards are destroyed, the next set is a single guard.
		Course.Until(() => group.spawned.Count == 1, 3f);
		Assert.Equal(1, group.spawned.Count);
		Assert.False(Level.roadblock.isFinished);

		group.spawned.ForEach(Object.Destroy);
		Course.Until(() => Level.roadblock.isFinished, 3f);
		Assert.True(Level.roadblock.isFinished);
	}

	[Fact]
	public void SpawnCalledAgainSpawnsNothingMore()
	{
		Course.ToLevel();
		Course.Until(() => group.spawned.Count == 2);
		// Called again after the first set is in, Spawn must not add any guards.
		Level.roadblock.Spawn();
		Play.Run("wait 1");
		Assert.Equal(2, group.spawned.Count);
	}
}
