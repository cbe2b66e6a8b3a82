/*
 * Covers the cannon barrage and the CyclicPrefabSpawner pool. The barrage test walks Holmes into
 * the trigger, then collects the endPos of every live CannonBall each frame until his health
 * drops. The pool test caps a prefab at three copies, reuses them in turn, and checks that
 * reloading the scene brings a new spawner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 13: the cannon barrage.</summary>
public class Job13Tests
{
	[Fact]
	public void SteppingIntoTheTriggerBringsDownBallsThatHurtTheHeroAndLeaveScorchMarks()
	{
		Extras.Ready();
		ShootCannon cannon = (ShootCannon)Object.FindObjectOfType(typeof(ShootCannon));
		CharacterStatus holmes = Level.holmes.GetComponent<CharacterStatus>();
		Assert.False(cannon.isActivated);

		Extras.WalkUntil("Horizontal 1", () => cannon.isActivated);
		Assert.True(cannon.isActivated);
		float health = holmes.health;
		var landings = new List<Vector3>();
		// Polls at most 240 frames and stops on the first frame health falls. A ball alive for
		// several frames is recorded each time, which the height check does not mind.
		for (int i = 0; i < 240 && holmes.health >= health; i++)
		{
			Play.Run("frames 1");
			foreach (CannonBall ball in Object.FindObjectsOfType(typeof(CannonBall)))
				landings.Add(ball.endPos);
		}
		Assert.True(holmes.health < health);
		// The balls come down on the ground's surface.
		Assert.NotEmpty(landings);
		Assert.All(landings, p => Assert.Equal(0f, p.y, 2));
		Assert.Contains(Object.FindObjectsOfType(typeof(GameObject)), g => g.name.StartsWith("CannonScorch") && ((GameObject)g).activeInHierarchy);
	}

	[Fact]
	public void ThePoolKeepsAtMostItsMaximumAndANewSceneGetsItsOwnSpawner()
	{
		Play.ToLevel();
		GameObject mark = new GameObject("Mark");
		Host.MakePrefab(mark);
		CyclicPrefabSpawner spawner = CyclicPrefabSpawner.instance;
		spawner.SetMaximum(mark, 3);
		var spawned = new List<GameObject>();
		// Spawned at x = 0, 1, 2 and 3. With the cap of 3, the fourth spawn reuses the first copy
		// and moves it to x = 3.
		for (int i = 0; i < 4; i++)
			spawned.Add(spawner.SpawnPrefab(mark, Vector3.right * i, Quaternion.identity));
		// The fourth is the first, moved.
		Assert.Equal(3, spawned.Distinct().Count());
		Assert.Same(spawned[0], spawned[3]);
		Assert.Equal(Vector3.right * 3, spawned[3].transform.position);
		// A copy handed back is hidden and handed out next.
		spawner.Destroy(spawned[1]);
		Assert.False(spawned[1].active);
		Assert.Same(spawned[1], spawner.SpawnPrefab(mark, Vector3.zero, Quaternion.identity));

		Application.LoadLevel(Application.loadedLevelName);
		// These frames let the reload finish before the new instance is read.
		Play.Run("frames 5");
		Assert.NotNull(CyclicPrefabSpawner.instance);
		Assert.NotSame(spawner, CyclicPrefabSpawner.instance);
		GameObject scorch = new GameObject("Scorch");
		Host.MakePrefab(scorch);
		Assert.NotNull(CyclicPrefabSpawner.instance.SpawnPrefab(scorch, Vector3.zero, Quaternion.identity));
	}
}
