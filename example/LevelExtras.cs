using UnityEngine;

public static partial class Level
{
	static void Extras(GameObject level, bool london)
	{
	}
}
