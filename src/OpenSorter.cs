using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders A* nodes by their current f score, lowest first; a node missing from the shared
/// dictionary makes the lookup throw.
/// </summary>
internal class OpenSorter : IComparer<AStarNode>
{
	Dictionary<AStarNode, float> f_score;

	public OpenSorter(Dictionary<AStarNode, float> f)
	{
		f_score = f;
	}

	public int Compare(AStarNode x, AStarNode y)
	{
		if (x != null && y != null)
			return f_score[x].CompareTo(f_score[y]);
		return 0;
	}
}
