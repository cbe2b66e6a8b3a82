/*
 * Checks the wave sequence through the Course helpers. The first wave spawns two enemies and
 * raises a solid wave wall. Killing them finishes that wave and starts the second, which spawns
 * one enemy, and the wall then switches off. The third wave starts two seconds after the second
 * ends, a hero behind the start runs the first wave a second time, and spawned enemies stand low
 * on the flat ground.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job24Tests
{
	[Fact]
	public void KillingAWaveCompletesItStartsTheNextAndOpensTheWall()
	{
		Course.Play();
		Wave street = Level.waveManager.waves[0], square = Level.waveManager.waves[1];
		Course.Until(() => street.state == Wave.State.Running);
		// Spawned counts only the living enemies under the WaveManager, so two here means both
		// street spawns are alive.
		Assert.Equal(2, Course.Spawned().Count);
		Assert.True(Level.waveWall.activated);
		Assert.False(Level.waveWall.GetComponent<Collider>().isTrigger);

		Course.Kill(Course.Spawned());
		Course.Until(() => square.state == Wave.State.Running);
		// A finished wave waits to restart rather than ending for good.
		Assert.Equal(Wave.State.WaitingToRestart, street.state);
		Assert.Single(Course.Spawned());
		Assert.True(GameObject.Find("Crate 1") != null);
		// The wall goes within three seconds after the next wave has begun.
		Course.Until(() => !Level.waveWall.gameObject.active, 3f);
		Assert.False(Level.waveWall.gameObject.active);

		// Each start message appears exactly once, so neither wave started twice.
		Assert.Single(Play.log, "Wave 1 of 3 started");
		Assert.Single(Play.log, "Wave 2 of 3 started");
	}

	[Fact]
	public void TheThirdWaveComesTwoSecondsAfterTheSecondIsDone()
	{
		Course.Play();
		Wave square = Level.waveManager.waves[1], yard = Level.waveManager.waves[2];
		Course.Kill(Course.Spawned());
		Course.Until(() => square.state == Wave.State.Running);
		Course.Kill(Course.Spawned());
		Course.Until(() => square.state == Wave.State.WaitingToRestart);

		// At 1.8 seconds after the second wave ends the third still waits, and at 2.2 it runs,
		// which brackets the two-second delay.
		Play.Run("wait 1.8");
		Assert.Equal(Wave.State.WaitingToStart, yard.state);
		Play.Run("wait 0.4");
		Assert.Equal(Wave.State.Running, yard.state);
		Assert.Null(GameObject.Find("Crate 1"));
	}

	[Fact]
	public void AHeroBehindTheStartBringsTheFirstWaveAgain()
	{
		Course.Play();
		Wave street = Level.waveManager.waves[0];
		Course.Kill(Course.Spawned());
		Course.Until(() => street.state == Wave.State.WaitingToRestart);

		Level.holmes.transform.position = GameObject.Find("Back to the start").transform.position - Vector3.up;
		Course.Until(() => street.state == Wave.State.Running, 1f);
		// Wave one shows two start messages: its first run and this restart.
		Assert.Equal(2, Play.log.Count(l => l == "Wave 1 of 3 started"));
	}

	[Fact]
	public void SpawnsStandOnTheTerrainBelowThem()
	{
		Course.ToLevel();
		Course.Until(() => Level.waveManager.waves[0].state == Wave.State.Running);

		// The terrain rises only at its far corner, beyond the walls.
		Assert.Equal(2, Course.Spawned().Count);
		Assert.All(Course.Spawned(), ai => Assert.True(ai.transform.position.y < 1f, ai.transform.position.ToString()));
	}
}
