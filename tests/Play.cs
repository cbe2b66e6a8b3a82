using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh and plays them through its typed commands.</summary>
public static class Play
{
	public static readonly List<string> log = new List<string>();

	public static void Start()
	{
		log.Clear();
		MainGUI.screenMode = MainGUI.GUIScreenMode.main;
		Scenes.Start(null);
		Host.log = line => log.Add(line);
	}

	/// <summary>
	/// Starts the game and clicks through the menus into " Lv1 - London" (or the Forest), runs frames
	/// until PlayerToggling has handed control to the first hero (at most 5 seconds), skips the
	/// level's opening with Return until the hero has control and the game phase runs, and runs one
	/// second more for the camera to settle behind the hero. A given built runs once the level is
	/// built, before its objects start.
	/// </summary>
	public static void ToLevel(bool london = true, System.Action built = null)
	{
		Start();
		Run("frames 60");
		Click(Drawn("Play").rect);
		Click(GUI.record.First(d => d.texture == (london ? "level_london" : "level_woods")).rect);
		Click(Drawn("Play").rect);
		for (int i = 0; i < 150 && Hero(true) == null; i++)
			Host.Step();
		if (built != null)
			built();
		for (int i = 0; i < 150 && (Toggling() == null || Toggling().activePlayer == null); i++)
			Host.Step();
		for (int i = 0; i < 100 && !Ready(); i++)
			Run("key Return down", "key Return up");
		Run("wait 1");
	}

	/// <summary>
	/// For tests of the heroes alone, after ToLevel: switches off what spawns enemies (waves, spawn
	/// managers, roadblocks, cannons), lets every enemy die and removes it, then runs two seconds for
	/// any hit the heroes took and the companion's lowering of its weapon to play out.
	/// </summary>
	public static void Quiet()
	{
		foreach (System.Type t in new[] { typeof(WaveManager), typeof(SpawnManager), typeof(RoadblockManager), typeof(ShootCannon), typeof(CyclicPrefabSpawner) })
			foreach (Component c in Object.FindObjectsOfType(t))
				c.gameObject.active = false;
		foreach (AIObject ai in Object.FindObjectsOfType(typeof(AIObject)))
		{
			ai.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
			Object.Destroy(ai.gameObject);
		}
		Run("wait 2");
	}

	static bool Ready()
	{
		PlayerControl active = Toggling() != null ? Toggling().activePlayer : null;
		GamePhase game = Hierarchy.GetComponentWithTag<GamePhase>();
		return active != null && active.allowControl.allowed && (game == null || game.active);
	}

	/// <summary>Holmes (true) or Watson (false) in the level, or null before it is built.</summary>
	public static GameObject Hero(bool holmes)
	{
		return GameObject.Find(holmes ? "Holmes" : "Watson");
	}

	public static PlayerToggling Toggling()
	{
		return Hierarchy.GetComponentWithTag<PlayerToggling>();
	}

	/// <summary>Runs typed commands, one a line, and returns what they print.</summary>
	public static string Run(params string[] commands)
	{
		return string.Concat(commands.Select(Program.Run));
	}

	/// <summary>Clicks the middle of a drawn GUI rect (GUI coordinates, top-left origin).</summary>
	public static string Click(Rect r)
	{
		return Run("click " + (r.x + r.width / 2) + " " + (Screen.height - (r.y + r.height / 2)), "wait 1");
	}

	public static GUIDraw Drawn(string text)
	{
		return GUI.record.First(d => d.text == text);
	}
}
