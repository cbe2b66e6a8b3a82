/*
 * Checks the flock's separation. Two squad members sent to one waypoint from a tenth of a unit
 * apart end up more than one unit apart. A hand-built two-member flock pushes its members only
 * when they are closer than their influence. The second test drives that flock directly, with
 * DoUpdate and then one frame, and reads the positions after each step.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 22: a flock keeps its members apart.</summary>
public class Job22Tests
{
	[Fact]
	public void TwoMembersOfTheSquadGoingTheSameWayArePushedApart()
	{
		Foes.ToLevelWith("Thug", "Brute");
		Foes.Put(new Vector3(-18, 0, 15));
		GameObject thug = Foes.Get("Thug"), brute = Foes.Get("Brute");
		// The squad's flock comes from the FlockCreator on the Squad object, and both enemies must
		// be members of it.
		Flock flock = GameObject.Find("Squad").GetComponent<FlockCreator>().flock;
		Assert.Contains(thug.GetComponent<AINavigation>(), flock.members);
		Assert.Contains(brute.GetComponent<AINavigation>(), flock.members);

		thug.transform.position = new Vector3(4, 0, -14);
		brute.transform.position = new Vector3(4.1f, 0, -14);
		Navigator goal = SimpleWaypoint.Create(new Vector3(4, 0, -4));
		Host.Step();
		thug.GetComponent<AIMovement>().SetWaypoint(goal, AIMoveType.run);
		brute.GetComponent<AIMovement>().SetWaypoint(goal, AIMoveType.run);
		Play.Run("wait 1");

		Assert.True(Vector3.Distance(thug.transform.position, brute.transform.position) > 1);
	}

	[Fact]
	public void MembersPushEachOtherOnlyWithinTheirInfluence()
	{
		Foes.ToLevelWith("Thug", "Brute");
		Foes.Put(new Vector3(-18, 0, 15));
		AINavigation thug = Foes.Get("Thug").GetComponent<AINavigation>();
		AINavigation brute = Foes.Get("Brute").GetComponent<AINavigation>();
		Flock pair = new Flock();
		pair.members.Add(thug);
		pair.members.Add(brute);
		thug.SetSpeeds(1, 1);
		brute.SetSpeeds(1, 1);

		// 4 apart with an influence of 2.5: no push.
		thug.position = new Vector3(0, 0, -12);
		brute.position = new Vector3(4, 0, -12);
		pair.DoUpdate();
		Host.Step();
		// Four units apart is beyond the 2.5 influence, so the thug stays exactly where it was
		// put.
		Assert.Equal(new Vector3(0, 0, -12), thug.position);

		// 1 apart: each is pushed away from the other.
		brute.position = new Vector3(1, 0, -12);
		pair.DoUpdate();
		Host.Step();
		// The thug starts at x 0 and the brute at x 1. The thug moves to negative x and the brute
		// beyond 1, so each moves away from the other.
		Assert.True(thug.position.x < 0);
		Assert.True(brute.position.x > 1);
	}
}
