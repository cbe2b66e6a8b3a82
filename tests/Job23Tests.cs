using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's course as the example joins it; shared by the tests of phases, waves, roadblocks, areas, pause and results.</summary>
static class Course
{
	public static PlayerControl holmes { get { return Level.holmes.GetComponent<PlayerControl>(); } }

	/// <summary>
	/// Through the menus into a level, up to the start of its opening (intro or cannon intro); the
	/// heroes are made immortal so that the enemies cannot end a test with a respawn.
	/// </summary>
	public static void ToLevel(bool london = true)
	{
		global::Play.Start();
		global::Play.Run("frames 60");
		global::Play.Click(global::Play.Drawn("Play").rect);
		global::Play.Click(GUI.record.First(d => d.texture == (london ? "level_london" : "level_woods")).rect);
		global::Play.Click(global::Play.Drawn("Play").rect);
		for (int i = 0; i < 150 && (Level.holmes == null || global::Play.Toggling() == null || global::Play.Toggling().activePlayer == null); i++)
			Host.Step();
		Level.holmes.GetComponent<CharacterStatus>().immortal = true;
		Level.watson.GetComponent<CharacterStatus>().immortal = true;
	}

	/// <summary>Into a level, the intro skipped with its skip key (Return) until the heroes have control.</summary>
	public static void Play(bool london = true)
	{
		ToLevel(london);
		for (int i = 0; i < 100 && !holmes.allowControl; i++)
			global::Play.Run("key Return down", "key Return up");
		Assert.True(holmes.allowControl);
	}

	/// <summary>The enemies a wave has spawned (they are placed under the WaveManager).</summary>
	public static List<AIObject> Spawned()
	{
		return Level.waveManager.GetComponentsInChildren<AIObject>().Where(a => a.state != AIState.dead).ToList();
	}

	public static void Kill(IEnumerable<AIObject> enemies)
	{
		foreach (AIObject ai in enemies.ToList())
			ai.GetComponent<CharacterStatus>().Damage(1000f, Level.holmes);
	}

	/// <summary>Runs frames until the condition holds (at most the given game seconds).</summary>
	public static void Until(System.Func<bool> condition, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++)
			Host.Step();
	}
}

public class Job23Tests
{
	[Fact]
	public void TheIntroPanLocksControlThenTheGameRunsAndTheLastWaveEndsInTheRunAndTheResults()
	{
		Course.ToLevel();
		Assert.True(Level.introPhase.running);
		Assert.False(Course.holmes.allowControl);
		Assert.False(GameObject.FindWithTag("HUDCam").GetComponent<Camera>().enabled);
		Assert.DoesNotContain(GUI.record, d => d.texture == "portrait_holmes");
		// A pause during the pan leaves the heroes' movement animation running.
		Play.Run("key Escape down", "key Escape up", "frames 5", "key Escape down", "key Escape up");
		Assert.DoesNotContain(Play.log, l => l.StartsWith("[exception]"));

		Course.Until(() => Level.introPhase.completed);
		Assert.True(Course.holmes.allowControl);
		Assert.True(Level.gamePhase.running);
		Assert.True(GameObject.FindWithTag("HUDCam").GetComponent<Camera>().enabled);
		Assert.Contains(GUI.record, d => d.texture == "portrait_holmes");
		Play.Run("axis Vertical 1", "wait 0.5");
		Assert.Equal(CharacterMovementAnimation.MovementType.run, Level.holmes.GetComponent<CharacterMovementAnimation>().movementType);
		Play.Run("axis Vertical 0");

		foreach (Wave wave in Level.waveManager.waves)
		{
			Course.Until(() => wave.state == Wave.State.Running);
			Assert.True(Level.gamePhase.running);
			Course.Kill(Course.Spawned());
		}
		Course.Until(() => Level.levelCompletePhase.running);
		Assert.False(Course.holmes.allowControl);
		Course.Until(() => Level.showResultsPhase.running, 6f);
		Play.Run("wait 1");
		Assert.Contains(GUI.record, d => d.text == "Level completed");
	}

	[Fact]
	public void TheForestOpensWithTheCannonIntro()
	{
		Course.ToLevel(false);
		Assert.Null(Level.introPhase);
		Assert.True(Level.cannonIntroPhase.running);
		Assert.False(Course.holmes.allowControl);

		Course.Until(() => Level.cannonIntroPhase.completed);
		Assert.True(Level.gamePhase.running);
		Assert.True(Course.holmes.allowControl);
	}

	[Fact]
	public void HoldingQAndLEndsTheGamePhase()
	{
		Course.Play();
		Play.Run("key Q down", "key L down", "frames 2", "key Q up", "key L up");
		Assert.Contains("Ending game", Play.log);
		Course.Until(() => Level.levelCompletePhase.running, 3f);
		Assert.True(Level.gamePhase.completed);
	}

	[Fact]
	public void ThePlayerAtTheExitStartsTheRunButTheCompanionDoesNot()
	{
		Course.Play();
		Transform exit = GameObject.Find("Exit").transform;
		Level.watson.transform.position = exit.position - Vector3.up;
		Play.Run("frames 3");
		Assert.False(Level.levelCompletePhase.running);

		Level.holmes.transform.position = exit.position - Vector3.up;
		Play.Run("frames 3");
		Assert.True(Level.levelCompletePhase.running);
		Assert.False(Level.gamePhase.running);
	}
}
