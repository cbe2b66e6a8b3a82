/*
 * Sorts polygons nearest first by squared distance from their playerPosition to a fixed point,
 * which gives the same order without a square root; nulls compare equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NavPolySorter : IComparer<NavigationPolygon>
{
	Vector3 position;

	public NavPolySorter(Vector3 pos)
	{
		position = pos;
	}

	public int Compare(NavigationPolygon x, NavigationPolygon y)
	{
		if (x != null && y != null)
		{
			float ax = Vector3.SqrMagnitude(x.playerPosition - position);
			float ay = Vector3.SqrMagnitude(y.playerPosition - position);
			return ax.CompareTo(ay);
		}
		return 0;
	}
}
