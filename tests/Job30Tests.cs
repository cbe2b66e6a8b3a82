/*
 * Checks distance-based culling in the level: the park plants fade out by their distance from the
 * camera, and the statue swaps between its high and low meshes at about 12 units. Each test
 * reaches the level, moves the hero with WalkUntil until a condition holds, waits out any fades
 * and then reads renderer states.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 30: level of detail and vegetation culling.</summary>
public class Job30Tests
{
	static bool Shown(string name)
	{
		// GameObject.Find returns null for a missing object, so a missing name fails with a
		// NullReferenceException rather than an assertion.
		return GameObject.Find(name).GetComponent<Renderer>().enabled;
	}

	static Renderer[] Plants()
	{
		// The plants are found by name as Plant1 to Plant4, so indexes 0 and 1 are the near row
		// and indexes 2 and 3 are the back row.
		return Enumerable.Range(1, 4).Select(i => GameObject.Find("Plant" + i).GetComponent<Renderer>()).ToArray();
	}

	[Fact]
	public void InTheParkThePlantsFarFromTheCameraFadeAndLeavingItHidesThemAll()
	{
		Extras.Ready();
		Assert.All(Plants(), r => Assert.True(r.enabled));

		// Into the park: the plants far from the camera (the back row) fade out, the near ones stay.
		Extras.WalkUntil("Horizontal -1", () => Extras.Pos(Level.holmes).x < -4f);
		// The wait lets the fades finish before the enabled flags are read.
		Play.Run("wait 3");
		Renderer[] plants = Plants();
		Assert.True(plants[0].enabled && plants[1].enabled);
		Assert.False(plants[2].enabled || plants[3].enabled);

		// Back out of it: all fade out.
		Extras.WalkUntil("Horizontal 1", () => Extras.Pos(Level.holmes).x > 0f);
		Play.Run("wait 2");
		Assert.All(Plants(), r => Assert.False(r.enabled));
		// Alpha 0 shows the fade ran to its end, not just that the renderer was switched off.
		Assert.All(Plants(), r => Assert.Equal(0f, r.material.color.a));
	}

	[Fact]
	public void TheStatueNearTheCameraAsTheLevelStartsShowsOnlyItsHighDetail()
	{
		Play.Start();
		Play.Run("frames 60");
		Play.Click(Play.Drawn("Play").rect);
		Play.Click(GUI.record.First(d => d.texture == "level_london").rect);
		Rect play = Play.Drawn("Play").rect;
		// GUI y counts from the top and click y from the bottom: a rect at y 100, height 40, on a
		// 600-pixel screen is clicked at 600 - 120 = 480.
		Play.Run("click " + (play.x + play.width / 2) + " " + (Screen.height - (play.y + play.height / 2)));
		// The loop steps at most 300 frames, so a level that never loads fails at the distance
		// check below.
		for (int i = 0; i < 300 && GameObject.Find("LODStatue") == null; i++)
			Host.Step();
		Play.Run("frames 2");

		Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("LODStatue").transform.position) < 12f);
		Assert.True(Shown("HighMesh"));
		Assert.False(Shown("LowMesh"));
	}

	[Fact]
	public void WalkingAwaySwapsTheStatueToLowDetailAndComingBackToHigh()
	{
		Extras.Ready();
		Assert.True(Shown("HighMesh"));
		Assert.False(Shown("LowMesh"));
		// The walk stops on the first frame the high mesh goes off, so the distance check below
		// tests the point of the swap.
		Extras.WalkUntil("Horizontal -1", () => !Shown("HighMesh"));
		Assert.True(Shown("LowMesh"));
		// The camera is over 12 units from the statue.
		Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("LODStatue").transform.position) >= 12f);

		Extras.WalkUntil("Horizontal 1", () => Shown("HighMesh"));
		Assert.True(Shown("HighMesh"));
		Assert.False(Shown("LowMesh"));
	}
}
