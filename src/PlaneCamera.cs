using UnityEngine;

/// <summary>
/// Holds the follow camera tuning for one plane.
/// </summary>
public class PlaneCamera : MonoBehaviour
{
	public float distance = 25;
	public float height = 7;
	public float heightRatio = 0.5f;
}
