using UnityEngine;

/// <summary>
/// Holds the follow camera tuning for one car; VehicleManager copies it to CamSmoothFollow.
/// </summary>
public class CarCameras : MonoBehaviour
{
	public float viewDistance = 9;
	public float viewHeight = 4;
	public float targetHeightRatio = 0.5f;
	public float topCameraOffset = 25;
}
