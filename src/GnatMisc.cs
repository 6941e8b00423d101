using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GnatMisc {
	public static System.Random random = new System.Random();

	// Like _random.Next(), but never returns a specific value (excluding).
	public static int NextExcluding(this System.Random rand, int maxValue, int excluding) {
		int rand2;
		// Loops until the value differs. With maxValue 1 and excluding 0, it never ends.
		do {
			rand2 = rand.Next(maxValue);
		} while(rand2 == excluding);
		return rand2;
	}

	// Like _random.Next(), but never returns specific values (excluding).
	public static int NextExcluding(this System.Random rand, int maxValue, IEnumerable<int> excluding) {
		// Draws from the range shrunk by the excluded count, then steps past each excluded value
		// at or below it, lowest first. With maxValue 5 and excluding {1,2}, draws of 0, 1 and 2
		// become 0, 3 and 4.
		int rand2 = rand.Next(maxValue - excluding.Count());
		foreach(int excluded in excluding.OrderBy(e => e))
			if(excluded <= rand2)
				++rand2;
		return rand2;
	}

	// Returns a collection containing the elements of some source collection in random order.
	// Shuffle a list like this: myList = RandomPermutation(myList).ToList();
	public static IEnumerable<T> RandomPermutation<T>(IEnumerable<T> sequence) {
		T[] retArray = sequence.ToArray();
		for (int i = 0; i < retArray.Length - 1; i += 1) {
			// Swapping with this or a later slot makes every order equally likely.
			int swapIndex = random.Next(i, retArray.Length);
			T temp = retArray[i];
			retArray[i] = retArray[swapIndex];
			retArray[swapIndex] = temp;
		}
		return retArray;
	}
	
	// Returns a random value from an Enum.
	public static T RandomEnumValue<T>() {
		var values = Enum.GetValues(typeof(T));
		int random = GnatMisc.random.Next(values.Length);
		return (T)values.GetValue(random);
	}
	

	// MORE MATH

	// Wraps around.
	public static int mod( int x, int m) {
		// C# % keeps the dividend's sign, so mod(-1, 5) turns -1 into 4.
		int r = x%m;
		return r<0 ? r+m : r;
	}
	public static float mod( float x, float m) {
		float r = x%m;
		return r<0 ? r+m : r;
	}


	// Returns this Vector3 projected onto a plane.
	public static Vector3 ProjectOntoPlane(this Vector3 vec, Vector3 planeNormal) {
		// planeNormal must be unit length, or the result is not on the plane.
		return vec - Vector3.Dot(vec, planeNormal)*planeNormal;
	}
	// Returns this Vector3 projected onto another Vector3.
	public static Vector3 Project(this Vector3 vec, Vector3 targetVec) {
		return Vector3.Project(vec, targetVec);
	}
	
	public static float DistanceFromLine(Vector3 lineStartPoint, Vector3 lineEndPoint, Vector3 myPosition) {
		// With a unit direction, the cross product's length is the perpendicular distance to the
		// infinite line.
		return Vector3.Cross( (lineEndPoint-lineStartPoint).normalized, myPosition-lineStartPoint ).magnitude;
	}
	
	// Returns 1 if targetDir is to the right of fwd, -1 if to the left, 0 if aligned.
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if (dir > 0.0) {
			return 1.0f;
		} else if (dir < 0.0) {
			return -1.0f;
		} else {
			return 0.0f;
		}
	}
	
}
