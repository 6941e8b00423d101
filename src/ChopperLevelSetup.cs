/*
 * Holds a parking area type set per level in the inspector.
 */
using UnityEngine;

public class ChopperLevelSetup : MonoBehaviour {
	public ParkingArea.ParkingAreaTypes parkingAreaType;
}
