/*
 * Models a road grid of intersections, each listing its neighbours by direction, and builds a
 * sampled curve for each neighbour link flagged as a bend. Awake gathers every Intersection in the
 * scene and stores one spline per bend pair under an id both ends share. Callers then find the
 * nearest intersection, pick random onward moves that avoid turning back and hear of bends through
 * a callback. They can also read a bend's middle point or get the two intersections around a
 * player.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class IntersectionSetup
{
	public IntersectionDirections direction;
	public Intersection intersection;
	public bool bend;
	/// <summary>
	/// Zero means unassigned; CreateBends gives both ends of a bend the same id from 1 upward, and
	/// only the end that built it gets bendStart true.
	/// </summary>
	public int bendId;
	public bool bendStart;

	public enum IntersectionDirections {top, left, right, bottom}
}

public class Intersection : MonoBehaviour
{
	public List<IntersectionSetup> setup;

	public Vector3 position {
		get {
			return new Vector3(transform.position.x, 0, transform.position.z);
		}
	}
}

public class IntersectionsController : SingletonBehaviour<IntersectionsController> {

	public Intersection[] intersections;
	/// <summary>
	/// Keys run 1, 2, 3 without gaps, which OnDrawGizmos relies on.
	/// </summary>
	public Dictionary<int, List<Vector3>> bends = new Dictionary<int, List<Vector3>>();
	
	public delegate void OnBend(int bendId, bool start);
	public bool reverseBendSetup;

	void Awake ()
	{
		intersections = FindObjectsOfType(typeof(Intersection)) as Intersection[];
		CreateBends();
	}

	void CreateBends()
	{
		int bendId = 1;
		foreach (Intersection i in intersections) {
			foreach (IntersectionSetup set in i.setup) {
				// A non-zero id means the other end already built this bend, so each pair is built
				// once.
				if(set.bend && set.bendId == 0)
				{
					Vector3 pos1 = i.position;
					Vector3 pos2 = set.intersection.position;

					Vector3 dirPos = new Vector3((pos1.x + pos2.x) / 2, 0, (pos1.z + pos2.z) / 2);
					Vector3 pos;

					// The corner takes one coordinate from each end, chosen by the link direction
					// and reverseBendSetup; pos1 (0,0,0), pos2 (20,0,10) and direction top,
					// unreversed, give (20,0,0).
					if(reverseBendSetup)
					{
						if(set.direction == IntersectionSetup.IntersectionDirections.left || set.direction == IntersectionSetup.IntersectionDirections.right)
						{
							pos.z = pos1.z;
							pos.x = pos2.x;
						}
						else
						{
							pos.x = pos1.x;
							pos.z = pos2.z;
						}
					}
					else
					{
						if(set.direction == IntersectionSetup.IntersectionDirections.top || set.direction == IntersectionSetup.IntersectionDirections.bottom)
						{
							pos.z = pos1.z;
							pos.x = pos2.x;
						}
						else
						{
							pos.x = pos1.x;
							pos.z = pos2.z;
						}
					}

					pos.y = 0;

					// The control point moves 7 units from the corner toward the midpoint of the
					// ends; in the example (10,0,5) gives about (13.7,0,3.1).
					dirPos = new Ray(pos, dirPos - pos).GetPoint(7);

					bends.Add(bendId, BendsGenerator.CalculateCatmullRom(new Vector3[]{pos1, dirPos, pos2}, 2));

					set.bendId = bendId;
					set.bendStart = true;

					// The partner's entry pointing back gets the same id; First throws if it has
					// none.
					set.intersection.setup.Where(s => s.intersection == i).First().bendId = bendId;

					bendId++;
				}
			}
		}
	}

	public Intersection NearestIntersection(Vector3 from)
	{
		Intersection nearest = null;
		// This is a linear scan in which ties keep the earlier entry, and an empty array returns
		// null.
		float nearestDistance = float.PositiveInfinity;
		for (int i = 0; i < intersections.Length; i++) {
			float distance = Vector3.Distance(from, intersections[i].position);
			if(distance < nearestDistance) 
			{
				nearest = intersections[i];
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	public Vector3? GetBendMiddlePoint(List<IntersectionSetup> from, Intersection to)
	{
		foreach(IntersectionSetup intersection in from)
		{
			if(intersection.intersection == to && intersection.bend)
			{
				// Three input points with slices 2 give 7 samples, so index 3 is exactly the
				// control point built in CreateBends.
				return bends[intersection.bendId][bends[intersection.bendId].Count / 2];
			}
		}
		return null;
	}

	public Intersection NextRandomIntersection(Intersection from, Intersection current, OnBend OnBend)
	{
		Intersection[] intersections;

		if(from != null)
		{
			// The arrival side is excluded so the move never turns back; if no entry points to
			// from, FirstOrDefault yields top, the enum's first value.
			IntersectionSetup.IntersectionDirections arrivalDirection = current.setup.Where(i => i.intersection == from).Select(i => i.direction).FirstOrDefault();

			intersections = current.setup.Where(i => i.direction != arrivalDirection && i.intersection != null && i.intersection.gameObject.activeInHierarchy).Select(i => i.intersection).ToArray();
		}
		else
		{
			intersections = current.setup.Where(i => i.intersection != null && i.intersection.gameObject.activeInHierarchy).Select(i => i.intersection).ToArray();
		}

		// Random.Range with ints excludes the upper bound, and at least one candidate is needed or
		// the index fails.
		Intersection nextIntersection = intersections[Random.Range(0, intersections.Length)];

		IntersectionSetup setup = null;
		foreach (IntersectionSetup inter in nextIntersection.setup) {
			if(inter.intersection == current){
				setup = inter;
				break;
			}
		}

		if(setup == null)
		{
			Debug.LogWarning("Wrong setup:  from: " + current.transform.name  + " to: " + nextIntersection.transform.name);
		}
		else if(setup.bend) 
		{
			// The bend is reported from the next intersection's entry for current, so start is
			// true only when that end built it; the callback must be non-null here.
			OnBend(setup.bendId, setup.bendStart);
		}

		return nextIntersection;
	}

	public List<Intersection> PlayerPosition(Transform playerPosition)
	{
		Intersection nearestIntersection = NearestIntersection(playerPosition.position);

		// Vector3.Angle returns 0 to 180, so the bands split on 45 and 135; exactly 180 matches no
		// branch and the list comes back empty.
		float angle = Vector3.Angle(nearestIntersection.transform.forward, playerPosition.forward);
		// front is true when the nearest intersection lies at most 90 degrees off the player's
		// heading.
		bool front = Vector3.Angle(playerPosition.forward, nearestIntersection.transform.position - playerPosition.position) <= 90;
		List<Intersection> twoNearestIntersections = new List<Intersection>(2);

		if(angle < 45 && angle > -45)
		{
			// When the nearest intersection is ahead it comes first and the neighbour second;
			// otherwise the order is reversed.
			if(front)
			{
				twoNearestIntersections.Add(nearestIntersection);
				twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.right).Select(a => a.intersection).First());
			}
			else
			{
				twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.left).Select(a => a.intersection).First());
				twoNearestIntersections.Add(nearestIntersection);
			}
		}
		else if(angle >= 45 && angle < 135)
		{
			if(Vector3.Angle(playerPosition.forward, nearestIntersection.transform.right) <= 90)
			{
				if(front)
				{
					twoNearestIntersections.Add(nearestIntersection);
					twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.bottom).Select(a => a.intersection).First());
				}
				else
				{
					twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.top).Select(a => a.intersection).First());
					twoNearestIntersections.Add(nearestIntersection);
				}
			}
			else
			{
				if(front)
				{
					twoNearestIntersections.Add(nearestIntersection);
					twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.top).Select(a => a.intersection).First());
				}
				else
				{
					twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.bottom).Select(a => a.intersection).First());
					twoNearestIntersections.Add(nearestIntersection);
				}
			}
		}
		else if(angle >= 135 && angle < 180)
		{
			if(front)
			{
				twoNearestIntersections.Add(nearestIntersection);
				twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.left).Select(a => a.intersection).First());
			}
			else
			{
				twoNearestIntersections.Add(nearestIntersection.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.right).Select(a => a.intersection).First());
				twoNearestIntersections.Add(nearestIntersection);
			}
		}

		return twoNearestIntersections;
	}

	void OnDrawGizmos()
	{
		if(bends.Count > 0)
		{
			Gizmos.color = Color.green;
			for(int c = 1; c <= bends.Count; c++) 
			{
				foreach(Vector3 v in bends[c])
					Gizmos.DrawWireSphere(v, .5f);
			}
		}
	}
}
