using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Into London with the intro skipped and only the extras' own enemy left; shared by the extras' tests.</summary>
static class Extras
{
	public static PlayerControl Ready()
	{
		Play.ToLevel();
		// As Play.Quiet, but the Holmes-vision suspect stays.
		foreach (System.Type t in new[] { typeof(WaveManager), typeof(SpawnManager), typeof(RoadblockManager) })
			foreach (MonoBehaviour m in Object.FindObjectsOfType(t))
				m.enabled = false;
		foreach (AIObject ai in Object.FindObjectsOfType(typeof(AIObject)))
			if (ai.gameObject != Level.suspect)
			{
				ai.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
				Object.Destroy(ai.gameObject);
			}
		Play.Run("wait 2");
		PlayerControl holmes = Level.holmes.GetComponent<PlayerControl>();
		for (int i = 0; i < 90 && !holmes.allowMovement; i++)
			Play.Run("frames 1");
		Assert.True(holmes.allowMovement, "held by " + Blockers(holmes.allowMovement));
		return holmes;
	}

	static string Blockers(AllowToggle t)
	{
		var f = typeof(AllowToggle).GetField("blockers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		var m = typeof(AllowToggle).GetField("masters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		string r = t.debugName + ":" + string.Join(",", ((System.Collections.IEnumerable)f.GetValue(t)).Cast<object>());
		foreach (AllowToggle x in (System.Collections.IEnumerable)m.GetValue(t)) r += " [" + Blockers(x) + "]";
		return r;
	}

	/// <summary>Holds the axes until the condition holds (at most frames), then lets go.</summary>
	public static void WalkUntil(string axes, System.Func<bool> done, int frames = 150)
	{
		foreach (string axis in axes.Split(','))
			Play.Run("axis " + axis.Trim());
		for (int i = 0; i < frames && !done(); i++)
			Play.Run("frames 1");
		Play.Run("axis Horizontal 0", "axis Vertical 0");
	}

	public static Vector3 Pos(GameObject go) { return go.transform.position; }
}

/// <summary>Job 11: the ladder and the jump point.</summary>
public class Job11Tests
{
	[Fact]
	public void HolmesClimbsTheLadderAndWatsonLeapsTheJumpPoint()
	{
		PlayerControl holmes = Extras.Ready();
		PlayerControl watson = Level.watson.GetComponent<PlayerControl>();
		Ladder ladder = Object.FindObjectOfType(typeof(Ladder)) as Ladder;
		bool holmesJumped = false, watsonJumped = false;
		System.Func<bool, bool> watch = done => {
			holmesJumped |= holmes.inFakeJump;
			watsonJumped |= watson.inFakeJump;
			return done;
		};

		// West to the foot of the ladder; Watson follows over the jump point.
		Extras.WalkUntil("Horizontal -1", () => watch(ladder.busy));
		Assert.False(holmes.allowControl);
		Play.Run("frames 5");
		Assert.Equal(-15.6f, Extras.Pos(Level.holmes).x, 1);

		// The climb loop plays in full all the way up.
		AnimationState climb = Level.holmes.GetComponent<Animation>()["Climbing"];
		float climbWeight = 1f;
		Extras.WalkUntil("Vertical 1", () => {
			if (ladder.busy && Extras.Pos(Level.holmes).y > 0.5f && Extras.Pos(Level.holmes).y < 3.5f)
				climbWeight = climb.enabled ? Mathf.Min(climbWeight, climb.weight) : 0f;
			return watch(!ladder.busy && holmes.allowControl);
		});
		Assert.Equal(1f, climbWeight);
		Assert.Equal(4f, Extras.Pos(Level.holmes).y, 1);
		Assert.True(Extras.Pos(Level.holmes).x < -17.5f);

		for (int i = 0; i < 60 && watch(watson.inFakeJump || Extras.Pos(Level.watson).x > -11.5f); i++)
			Play.Run("frames 1");
		Assert.False(holmesJumped);
		Assert.True(watsonJumped);
		// Landed past the gap with control back.
		Assert.True(Extras.Pos(Level.watson).x < -11.5f);
		Assert.False(watson.inFakeJump);
		Assert.True(watson.allowControl);

		// On across the platform, Holmes stops at the west wall, which stands higher than he can climb.
		Extras.WalkUntil("Vertical 1", () => false, 45);
		Assert.True(Extras.Pos(Level.holmes).x > -24.5f);
	}

	[Fact]
	public void PushingUpWhileEnteringAtTheTopClimbsDownToTheFoot()
	{
		PlayerControl holmes = Extras.Ready();
		Ladder ladder = Object.FindObjectOfType(typeof(Ladder)) as Ladder;
		// On the platform, Holmes walks forward and right to its edge and the top of the ladder.
		Level.holmes.transform.position = new Vector3(-19f, 4f, -2f);
		Play.Run("frames 2");
		Play.Run("axis Horizontal 1", "axis Vertical 1");
		for (int i = 0; i < 60 && !ladder.busy; i++)
			Play.Run("frames 1");
		Assert.True(ladder.busy);

		// Still pushing up, he climbs down: the ladder ignores up until it is let go.
		Extras.WalkUntil("Horizontal 0", () => Extras.Pos(Level.holmes).y < 2f, 60);
		Assert.True(Extras.Pos(Level.holmes).y < 2f);
		Assert.True(ladder.busy);
		Extras.WalkUntil("Vertical -1", () => !ladder.busy && holmes.allowControl, 90);
		Assert.Equal(0f, Extras.Pos(Level.holmes).y, 1);
		Assert.True(Extras.Pos(Level.holmes).x > -15f);
		// Still pushing down, he stays off the ladder.
		Extras.WalkUntil("Vertical -1", () => ladder.busy, 30);
		Assert.False(ladder.busy);
	}
}
