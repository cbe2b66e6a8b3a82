using UnityEngine;

public static partial class Level
{
	static void Combat(GameObject level, bool london)
	{
	}
}
