using UnityEngine;

public static partial class Level
{
	static void Phases(GameObject level, bool london)
	{
	}
}
