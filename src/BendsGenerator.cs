/*
 * Samples a Catmull-Rom spline through the given points and joins each segment's samples into one
 * list; fewer than two points gives an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BendsGenerator {

	public delegate Vector3 ToVector3<T>(T v);

	static Vector3 Identity(Vector3 v)
	{
		return v;
	}

	public static List<Vector3> CalculateCatmullRom(Vector3[] points, int slices)
	{
		return NewCatmullRom(points, Identity, slices);
	}

	static List<Vector3> NewCatmullRom<T>(IList<T> nodes, ToVector3<T> toVector3, int slices)
	{
		var result = new List<Vector3>();
		
		if(nodes.Count >= 2)
		{
			int last = nodes.Count - 1;
			
			for(int current = 0; current < last; ++current)
			{
				// Neighbours missing at either end are clamped to the segment's own start or end.
				int previous = current == 0 ? current : current - 1;
				int start = current;
				int end = current == last ? current : current + 1;
				int next = end == last ? end : end + 1;
				int max = slices + 1;
				// Later segments start at i = 1 because i = 0 repeats the previous segment's last
				// point; 3 nodes with slices 2 give 4 + 3 = 7 points.
				int min = current == 0 ? 0 : 1;
				
				for(int i = min; i <= max; ++i)
				{
					result.Add((CatmullRom(toVector3(nodes[previous]), toVector3(nodes[start]), toVector3(nodes[end]), toVector3(nodes[next]), i, max)));
				}
			}
		}
		
		return result;
	}

	static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration)
	{
		// t runs from 0 to 1; the weights give exactly start at 0 and exactly end at 1.
		float percentComplete = elapsedTime / duration;
		float percentCompleteSquared = percentComplete * percentComplete;
		float percentCompleteCubed = percentCompleteSquared * percentComplete;
		
		return previous * (-0.5f * percentCompleteCubed + percentCompleteSquared - 0.5f * percentComplete) +
			start * ( 1.5f * percentCompleteCubed + -2.5f * percentCompleteSquared + 1.0f) +
				end * (-1.5f * percentCompleteCubed + 2.0f * percentCompleteSquared + 0.5f * percentComplete) +
				next * ( 0.5f * percentCompleteCubed - 0.5f * percentCompleteSquared);
	}

}
