/*
 * Holds a maximum range and a map-centre offset and has no behaviour of its own.
 */
using UnityEngine;

public class MaxRangeBlocker : MonoBehaviour {
	
	public float maxRange = 1000f;
	public Vector3 mapCenterOffset = Vector3.zero;
}
