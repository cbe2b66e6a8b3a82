using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 21: the walk mesh, A* paths around blocked polygons, navigators followed from polygon to polygon.</summary>
public class Job21Tests
{
	/// <summary>
	/// A walk mesh of 3 x 3 welded quads of 10 x 10, centred on (10 i, 0, 10 j), grown from the
	/// first with the mesh's own tools as an editor would.
	/// </summary>
	internal static NavigationMesh Grid(out NavigationPolygon[,] cells)
	{
		Host.Reset();
		NavigationMesh mesh = new GameObject("Grid").AddComponent<NavigationMesh>();
		cells = new NavigationPolygon[3, 3];
		mesh.AddPolygon();
		cells[0, 0] = mesh.selected;
		for (int i = 0; i < 3; i++)
		{
			if (i > 0)
			{
				mesh.AddPolygon(cells[i - 1, 0], Facing(cells[i - 1, 0], Vector3.right));
				cells[i, 0] = mesh.selected;
			}
			for (int j = 1; j < 3; j++)
			{
				mesh.AddPolygon(cells[i, j - 1], Facing(cells[i, j - 1], Vector3.forward));
				cells[i, j] = mesh.selected;
				if (i > 0)
					NavigationPolygon.Weld(Facing(cells[i, j], -Vector3.right), Facing(cells[i - 1, j], Vector3.right));
			}
		}
		foreach (NavigationPolygon p in mesh.polygons)
			p.Initialize();
		return mesh;
	}

	/// <summary>The edge of p on the side dir points to.</summary>
	static PolygonEdge Facing(NavigationPolygon p, Vector3 dir)
	{
		return Enumerable.Range(0, p.privateEdges.Count).Select(p.GetEdge)
			.OrderByDescending(e => Vector3.Dot((e.from.position + e.to.position) / 2 - p.editorPosition, dir)).First();
	}

	static NavigatorBase Walker(Vector3 at)
	{
		NavigatorBase n = new GameObject("Walker").AddComponent<NavigatorBase>();
		n.transform.position = at;
		NavigationMesh.RegisterNavigator(n);
		return n;
	}

	[Fact]
	public void NoPathLeadsIntoTheBlockedStripUntilAHeroWalksThroughTheGate()
	{
		Foes.ToLevelWith("Sleeper");
		Foes.Put(new Vector3(-18, 0, 15));
		AIObject sleeper = Foes.AI("Sleeper");
		Vector3 start = sleeper.transform.position;
		NavigatorBase spot = Walker(new Vector3(4, 0, -22));
		sleeper.movement.SetWaypoint(spot, AIMoveType.run);
		Play.Run("wait 0.5");
		Assert.True(sleeper.navigation.destinationBlocked);
		Assert.Equal(start, sleeper.transform.position);

		// The gate's trigger unblocks the strip; the walkers hear of it a second later.
		Foes.Put(GameObject.Find("Gate").transform.position - Vector3.up);
		Play.Run("wait 1.2");
		sleeper.movement.SetWaypoint(spot, AIMoveType.run);
		Play.Run("wait 1");
		Assert.False(sleeper.navigation.destinationBlocked);
		Assert.True(Vector3.Distance(sleeper.transform.position, spot.position) < Vector3.Distance(start, spot.position) - 3);
	}

	/// <summary>In the level with the thug its only enemy and the heroes far off in the north-west: the thug put at from and sent running to a waypoint at to.</summary>
	static GameObject ThugRunning(Vector3 from, Vector3 to, out Navigator goal)
	{
		Foes.ToLevelWith("Thug");
		Foes.Put(new Vector3(-18, 0, 15));
		GameObject thug = Foes.Get("Thug");
		thug.transform.position = from;
		goal = SimpleWaypoint.Create(to);
		Host.Step();
		thug.GetComponent<AIMovement>().SetWaypoint(goal, AIMoveType.run);
		return thug;
	}

	[Fact]
	public void AnEnemyWalksAroundTheCrateByItsFaces()
	{
		Navigator goal;
		GameObject thug = ThugRunning(new Vector3(10, 0, -11), new Vector3(10, 0, -4), out goal);
		Bounds crate = Level.obstacle.GetComponent<Collider>().bounds;
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Vector3 p = thug.transform.position;
			Assert.False(crate.Contains(new Vector3(p.x, crate.center.y, p.z)), "inside the crate at " + p);
		}
		Assert.True(Vector3.Distance(thug.transform.position, goal.position) < 1.5f);
	}

	[Fact]
	public void WeldedQuadsAreNeighboursAndAPathGoesAroundABlockedPolygon()
	{
		NavigationPolygon[,] c;
		Grid(out c);
		NavigatorBase walker = Walker(new Vector3(0, 0, 0));
		Assert.Same(c[0, 0], walker.currentPolygon);
		Assert.Equal(2, c[0, 0].neighbours.Count);
		Assert.Equal(4, c[1, 1].neighbours.Count);

		List<AStarNode> straight = new AStar().GetPath(c[0, 0], c[2, 0], walker);
		Assert.Equal(new AStarNode[] { c[0, 0], c[1, 0], c[2, 0] }, straight);

		BlockNavMeshPolygon block = new GameObject("Block").AddComponent<BlockNavMeshPolygon>();
		block.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		Assert.Equal(3, c[1, 0].blockLayers);

		List<AStarNode> around = new AStar().GetPath(c[0, 0], c[2, 0], walker);
		Assert.Equal(new AStarNode[] { c[0, 0], c[0, 1], c[1, 1], c[2, 1], c[2, 0] }, around);

		// A traveller whose layers miss the block's goes straight through.
		walker.travelLayers = 4;
		Assert.Equal(3, new AStar().GetPath(c[0, 0], c[2, 0], walker).Count);
	}

	[Fact]
	public void TheMeshFollowsEveryNavigatorThatCrossesIntoAnotherPolygonInTheSameFrame()
	{
		NavigationPolygon[,] c;
		Grid(out c);
		NavigatorBase a = Walker(new Vector3(0, 0, 0));
		NavigatorBase b = Walker(new Vector3(1, 0, 1));
		a.position = new Vector3(20, 0, 20);
		b.position = new Vector3(10, 0, 0);
		Host.Step();

		Assert.Same(c[2, 2], a.currentPolygon);
		Assert.Same(c[1, 0], b.currentPolygon);
	}

	[Fact]
	public void AMeshSwitchedOffAndOnAgainTakesNavigatorsAgain()
	{
		NavigationPolygon[,] c;
		NavigationMesh mesh = Grid(out c);
		mesh.enabled = false;
		Host.Step();
		mesh.enabled = true;
		Host.Step();

		Assert.Same(c[0, 0], Walker(new Vector3(0, 0, 0)).currentPolygon);
	}

	[Fact]
	public void AStillEnemyPlaysNoRunWhileTheGameIsPaused()
	{
		Foes.ToLevelWith("Sleeper");
		Animation anim = Foes.Get("Sleeper").GetComponentInChildren<Animation>();
		Play.Run("key Escape down", "key Escape up", "frames 2");
		Assert.Equal(0f, Time.timeScale);
		Assert.False(anim.IsPlaying("run"));
	}

	[Fact]
	public void AnEnemyBrieflyOffTheMeshStillFindsItsPath()
	{
		Foes.ToLevelWith("Thug");
		Foes.Put(new Vector3(-18, 0, 15));
		GameObject thug = Foes.Get("Thug");
		Vector3 start = thug.transform.position;
		Navigator goal = SimpleWaypoint.Create(new Vector3(4, 0, -12));
		thug.transform.position = new Vector3(200, 0, 200);
		Host.Step();
		thug.GetComponent<AIMovement>().SetWaypoint(goal, AIMoveType.run);
		Host.Step();
		thug.transform.position = start;
		Play.Run("wait 2");
		Assert.True(Vector3.Distance(thug.transform.position, goal.position) < 1.5f);
	}

	[Fact]
	public void AnEnemyRoundingTheHedgeKeepsOutOfTheBlockedStrip()
	{
		// West along the strip's edge to the hedge's south end: only the way round its north end
		// stays on the open mesh.
		Navigator goal;
		GameObject thug = ThugRunning(new Vector3(0, 0, -19.8f), new Vector3(-10, 0, -19.8f), out goal);
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Assert.True(thug.transform.position.z > -20, "in the blocked strip at " + thug.transform.position);
		}
	}
}
