/*
 * Per-level settings that VehicleManager applies to a spawned plane and to the parking area.
 */
using UnityEngine;

public class PlaneLevelSetup : MonoBehaviour {
	public float planeStarThrotle;
	
	public ParkingArea.ParkingAreaTypes parkingAreaType;
	
	public float fuelTime = 60f;
}
