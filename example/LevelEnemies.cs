using UnityEngine;

public static partial class Level
{
	static void Enemies(GameObject level, bool london)
	{
	}
}
