/*
 * Keeps an ordered list of 2D points built from integer coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointCollection
{
	public List<Vector2> points;
	
	public PointCollection()
	{
		points = new List<Vector2>();
	}
	
	public void Add(int x, int y)
	{
		points.Add(new Vector2(x, y));
	}
}
