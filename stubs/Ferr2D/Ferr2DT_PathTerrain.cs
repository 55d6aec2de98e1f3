// Stand-in for the Ferr2D terrain plug-in's Ferr2DT_PathTerrain (plug-in absent here): Build gives the path a solid collider.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
	// Adds (once) a collider that follows the Ferr2D_Path of this object.
	public void Build(bool aFullBuild = true)
	{
		Ferr2DT_TerrainCollider col = GetComponent<Ferr2DT_TerrainCollider>();
		if (col == null)
		{
			col = gameObject.AddComponent<Ferr2DT_TerrainCollider>();
		}
		col.m_Path = GetComponent<Ferr2D_Path>();
	}
}

// The ground under the path: the polyline through the vertices (sorted by x) on top, filled down to 1 unit below
// the lowest vertex. Ray casts follow the polyline; boxes touching it see the highest top over their width.
public class Ferr2DT_TerrainCollider : Collider2D
{
	const float Depth = 1f;
	internal Ferr2D_Path m_Path;

	List<Vector2> Top()
	{
		List<Vector2> top = new List<Vector2>();
		if (m_Path != null)
		{
			foreach (Vector2 v in m_Path.pathVerts)
			{
				top.Add(transform.TransformPoint(v));
			}
			top.Sort((a, b) => a.x.CompareTo(b.x));
		}
		return top;
	}

	static float SurfaceAt(List<Vector2> top, float x)
	{
		for (int i = 1; i < top.Count; i++)
		{
			if (x <= top[i].x)
			{
				Vector2 a = top[i - 1], b = top[i];
				return b.x > a.x ? a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x) : Math.Max(a.y, b.y);
			}
		}
		return top[top.Count - 1].y;
	}

	internal override bool ShapedTop
	{
		get { return true; }
	}

	internal override bool GetBox(float fromX, float toX, out Vector2 min, out Vector2 max)
	{
		List<Vector2> top = Top();
		min = max = new Vector2(0f, 0f);
		if (top.Count < 2)
		{
			return false;
		}
		float lowest = float.PositiveInfinity;
		foreach (Vector2 v in top)
		{
			lowest = Math.Min(lowest, v.y);
		}
		float x0 = Math.Max(fromX, top[0].x), x1 = Math.Min(toX, top[top.Count - 1].x);
		float high = float.NegativeInfinity;
		if (x0 <= x1)
		{
			high = Math.Max(SurfaceAt(top, x0), SurfaceAt(top, x1));
			foreach (Vector2 v in top)
			{
				if (v.x > x0 && v.x < x1)
				{
					high = Math.Max(high, v.y);
				}
			}
		}
		else
		{
			high = SurfaceAt(top, x1 < top[0].x ? top[0].x : top[top.Count - 1].x);
		}
		min = new Vector2(top[0].x, lowest - Depth);
		max = new Vector2(top[top.Count - 1].x, high);
		return true;
	}

	internal override void Outline(List<Vector2> points)
	{
		List<Vector2> top = Top();
		if (top.Count < 2)
		{
			return;
		}
		float lowest = float.PositiveInfinity;
		foreach (Vector2 v in top)
		{
			lowest = Math.Min(lowest, v.y);
		}
		points.AddRange(top);
		points.Add(new Vector2(top[top.Count - 1].x, lowest - Depth));
		points.Add(new Vector2(top[0].x, lowest - Depth));
	}
}
