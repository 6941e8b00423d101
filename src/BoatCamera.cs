using UnityEngine;

/// <summary>
/// Holds the follow camera tuning for one boat.
/// </summary>
public class BoatCamera : MonoBehaviour
{
	public float distance = 15;
	public float height = 6;
	public float heightRatio = 0.5f;
	public float topCameraOffset = 30;
}
