/*
 * Plain tunable distances and offsets, with no behaviour of its own.
 */
using UnityEngine;

public class ChopperCamera : MonoBehaviour
{
	public float distance = 17;
	public float height = 8;
	public float heightRatio = 0.5f;
	public float topCameraOffset = 30;
}
