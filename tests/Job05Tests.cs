/*
 * Plays the hero's movement through scripted axis, button and wait steps after Play.ToLevel and
 * Play.Quiet. It then checks position, grounding and the animation name that Playing picks. The
 * jump test also steps Host one frame at a time to follow the arc's height.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 5: moving the hero (PlayerControl, CharacterInputPlayer, ActionAxis, Character, CharacterMovementAnimation, CharacterAnimationSets, TorsoControl).</summary>
public class Job05Tests
{
	/// <summary>
	/// The Animation's states are sorted by weight, highest first, and First returns the first
	/// enabled one. It throws if no state is enabled.
	/// </summary>
	static string Playing(GameObject hero)
	{
		return hero.GetComponent<Animation>().Cast<AnimationState>().OrderByDescending(s => s.weight).First(s => s.enabled).name;
	}

	[Fact]
	public void TheHeroRunsAlongTheCameraJumpsLandsAndTurnsWithTheMouse()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject holmes = Play.Hero(true);
		Vector3 start = holmes.transform.position;

		Play.Run("axis Vertical 1", "wait 1");
		// Forward input moves along +z here. After the quarter turn of the camera below, the same
		// input moves along +x instead.
		Assert.True(holmes.transform.position.z - start.z > 4f);
		Assert.Equal("run", Playing(holmes));
		Play.Run("axis Vertical 0", "axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "wait 0.5");
		Assert.True(holmes.transform.position.x - start.x > 2f);
		Assert.Equal("idle", Playing(holmes));

		Play.Run("button Jump down", "button Jump up", "wait 0.4");
		Assert.True(holmes.transform.position.y > 0.4f);
		Assert.False(holmes.GetComponent<CharacterController>().isGrounded);
		Assert.Equal("jump_up", Playing(holmes));
		Play.Run("wait 0.4");
		Assert.Equal("jump_down", Playing(holmes));
		Play.Run("wait 0.6");
		Assert.True(holmes.GetComponent<CharacterController>().isGrounded);
		Assert.InRange(holmes.transform.position.y, -0.05f, 0.05f);
		Assert.Equal("idle", Playing(holmes));

		// A quarter turn of the camera to the right: forward is now +x.
		Play.Run("axis Mouse X 1", "wait 0.25", "axis Mouse X 0");
		Assert.True(Vector3.Angle(Camera.main.transform.forward, Vector3.right) < 25f);
		Vector3 before = holmes.transform.position;
		Play.Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
		Vector3 moved = holmes.transform.position - before;
		// The move is compared with ActionAxis.forward after FlattenY, within 1 degree, and the
		// body's facing with the move, within 20 degrees.
		Assert.True(Vector3.Angle(moved, Hierarchy.GetComponentWithTag<ActionAxis>().forward.FlattenY()) < 1f);
		Assert.True(Vector3.Angle(holmes.transform.forward, moved) < 20f);
	}

	[Fact]
	public void AnAnimationForTheCurrentModeComesBeforeTheWildcard()
	{
		Play.ToLevel();
		CharacterAnimationSets sets = Play.Hero(true).GetComponent<CharacterAnimationSets>();
		CharacterAnimationSets.AnimationEntry block = sets.animations.First(e => e.animationName == "block");
		// The block entry keeps its first per-mode entry and gains a second one for the current
		// mode. GetName must pick block_hit from that second entry.
		block.animationsPerMode = new[] { block.animationsPerMode[0], new CharacterAnimationSets.AnimationForMode { mode = sets.currentMode, name = "block_hit" } };

		Assert.Equal("block_hit", sets.GetName("block"));
	}

	[Fact]
	public void ASlowMoveWalksAndAFullOneRuns()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject holmes = Play.Hero(true);

		Play.Run("axis Vertical 0.2", "wait 0.5");
		Assert.Equal("walk", Playing(holmes));
		Play.Run("axis Vertical 1", "wait 0.5");
		Assert.Equal("run", Playing(holmes));
	}

	[Fact]
	public void WithInputOffTheHeroNeitherMovesNorJumps()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject holmes = Play.Hero(true);
		PlayerControl control = holmes.GetComponent<PlayerControl>();
		Vector3 start = holmes.transform.position;

		// allowInput.Off and On take the control itself as argument. While off, neither axis nor
		// Jump may move the hero 0.01 from the start.
		control.allowInput.Off(control);
		Play.Run("axis Vertical 1", "button Jump down", "button Jump up", "wait 0.5", "axis Vertical 0");
		Assert.True(Vector3.Distance(start, holmes.transform.position) < 0.01f);

		control.allowInput.On(control);
		Play.Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
		Assert.True(holmes.transform.position.z - start.z > 2f);
	}

	[Fact]
	public void AJumpIsNotTakenAgainInTheAir()
	{
		Play.ToLevel();
		Play.Quiet();
		GameObject holmes = Play.Hero(true);

		Play.Run("button Jump down", "button Jump up", "wait 0.4");
		Assert.True(holmes.transform.position.y > 0.4f);
		Play.Run("button Jump down", "button Jump up");
		// A second jump in the air would carry the hero on up to about 1.5.
		float peak = holmes.transform.position.y;
		// Stepping 45 single frames catches the top of the arc. A peak of at most 1 shows the
		// second press was ignored, and by the end the hero has landed.
		for (int i = 0; i < 45; i++)
		{
			Host.Step();
			peak = Mathf.Max(peak, holmes.transform.position.y);
		}
		Assert.InRange(peak, 0.4f, 1f);
		Assert.True(holmes.GetComponent<CharacterController>().isGrounded);
		Assert.InRange(holmes.transform.position.y, -0.05f, 0.05f);
	}

	[Fact]
	public void TheCameraTiltIsHeldBetweenItsLimits()
	{
		Play.ToLevel();
		Play.Quiet();
		ActionAxis axis = Hierarchy.GetComponentWithTag<ActionAxis>();

		Play.Run("axis Mouse Y -1", "wait 1", "axis Mouse Y 0");
		// A full second of Mouse Y input drives the tilt to its limit: 60 for negative input, -30
		// for positive. The third argument is the precision in decimal places.
		Assert.Equal(60f, axis.verticalAngle, 1);
		Play.Run("axis Mouse Y 1", "wait 1", "axis Mouse Y 0");
		Assert.Equal(-30f, axis.verticalAngle, 1);
	}
}
