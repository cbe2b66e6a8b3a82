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
