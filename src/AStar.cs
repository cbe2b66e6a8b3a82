/*
 * Finds a path between two nodes with A*. The open list is re-sorted after each expansion by an
 * OpenSorter that reads the same f_score dictionary, so open[0] is always the cheapest known node,
 * and came_from records each node's best predecessor. When the goal reaches the front of the list,
 * ReconstructPath walks came_from back to the start. The lists and dictionaries are instance
 * fields that GetPath clears at the start of each call, so one instance holds one search at a
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AStar
{
	List<AStarNode> closed;
	List<AStarNode> open;
	Dictionary<AStarNode, AStarNode> came_from;
	Dictionary<AStarNode, float> g_score;
	Dictionary<AStarNode, float> h_score;
	Dictionary<AStarNode, float> f_score;

	public AStar()
	{
		closed     = new List<AStarNode>();
		open       = new List<AStarNode>();
		came_from  = new Dictionary<AStarNode, AStarNode>();
		g_score    = new Dictionary<AStarNode, float>();
		h_score    = new Dictionary<AStarNode, float>();
		f_score    = new Dictionary<AStarNode, float>();
	}

	public List<AStarNode> GetPath(AStarNode start, AStarNode goal, AStarTraveller traveller)
	{
		if (start == null
			|| goal == null)
			return null;

		closed.Clear();
		open.Clear();
		open.Add(start);

		came_from.Clear();

		g_score.Clear();
		h_score.Clear();
		f_score.Clear();

		g_score.Add(start, 0);
		h_score.Add(start, start.EstimatedDistanceTo(goal));
		f_score.Add(start, h_score[start]);

		// The sorter keeps a reference to f_score, not a copy, so scores written in the loop below
		// are seen by open.Sort.
		OpenSorter sort = new OpenSorter(f_score);

		AStarNode x;
		AStarNode p = null;

		while (open.Count > 0)
		{
			x = open[0];
			if (x == goal)
				return ReconstructPath(new List<AStarNode>(), came_from, goal);

			open.Remove(x);
			closed.Add(x);

			// p is the node x was reached from; it stays null while expanding start. Its
			// neighbours skip p and it is passed to DistanceTo.
			if (x != start)
				p = came_from[x];

			foreach (AStarNode y in x.neighbours)
			{
				if (p == y
					|| closed.Contains(y)
					|| !x.CanMoveTo(y, traveller))
					continue;

				float tent_g = g_score[x] + x.DistanceTo(y, p, traveller);
				bool is_better = true;

				// A newly found node always counts as an improvement; a node already open is
				// updated only when the new cost is strictly lower.
				if (!open.Contains(y))
					open.Add(y);
				else
					if (tent_g >= g_score[y]) is_better = false;

				if (is_better)
				{
					came_from[y] = x;
					g_score[y] = tent_g;
					h_score[y] = y.EstimatedDistanceTo(goal);
					f_score[y] = g_score[y] + h_score[y];
				}
			}
			open.Sort(sort);
		}
		// no path possible
		return null;
	}
	/// <summary>
	/// Recurses to the start before adding anything, so the list runs start to goal: with came_from
	/// {B:A, C:B} and current C, the result is [A, B, C].
	/// </summary>
	public static List<AStarNode> ReconstructPath(List<AStarNode> path, Dictionary<AStarNode, AStarNode> came_from, AStarNode current_node)
	{
		if (came_from.ContainsKey(current_node))
			ReconstructPath(path, came_from, came_from[current_node]);
		path.Add(current_node);
		return path;
	}
}
