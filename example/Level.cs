using UnityEngine;

/// <summary>The level scene: ground, walk mesh, the heroes, cameras and HUD; the other parts add to it.</summary>
public static partial class Level
{
	public static void Build(GameObject level, bool london)
	{
		Combat(level, london);
		Enemies(level, london);
		Phases(level, london);
		Extras(level, london);
	}
}
